/*
 * Runs a two-page level picker. Start loads styles and textures, fixes the landscape orientation
 * and records the screen size in w and h. It also marks level 1 unlocked in PlayerPrefs. Each
 * OnGUI pass draws the frame and logo in the menuPos group, then calls MapMenu. MapMenu draws
 * page-switch arrows, twelve level tiles for the current Page and a back button. Each tile reads
 * its "LockedLevel<n>" key: a nonzero value shows a numbered button that loads that build index,
 * and anything else shows a locked image. Escape in Update steps back a page or leaves for the
 * main menu.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LevelsMenuScript : MonoBehaviour
{
    public GUISkin newSkin;

    public Texture2D MenuBackgroundTexture;


    public Rect levelFramePos;

    public Rect menuPos;


    public Texture2D levelslogo;
    public Rect levelslogoPos;
    public Texture2D levelFrame;

    public GUITexture gui_Texture;
    private float w;
    private float h;

    public GUIStyle buttonStyle;
    public GUIStyle backButtonStyle;
    public GUIStyle backgroundTexture;
    public Texture StarTexture;
    public Texture StarActiveTexture;
    public Texture LevelLockedTexture;
    public Texture LoadingLevelTexture;
    private AsyncOperation asyncOperation;
    private bool isLoadingLevel;
    public int Page;
    public GUIStyle NextStyle;
    public GUIStyle BackStyle;
    public GUIStyle labels;


    public LevelsMenuScript() {
        Page = 1;
    }

    public virtual void  Start()
    {
        backButtonStyle.normal.background = (Texture2D)Resources.Load("back");
        backButtonStyle.hover.background = (Texture2D)Resources.Load("backHover");
        backButtonStyle.active.background = (Texture2D)Resources.Load("backHover");
        backgroundTexture.normal.background = (Texture2D)Resources.Load("unlocked_off");
        backgroundTexture.hover.background = (Texture2D)Resources.Load("unlocked-on");
        backgroundTexture.active.background = (Texture2D)Resources.Load("unlocked-on");
        LoadingLevelTexture = (Texture)Resources.Load("loading");
        LevelLockedTexture = (Texture)Resources.Load("locked");
        levelFrame = (Texture2D)Resources.Load("level_frame");
        levelslogo = (Texture2D)Resources.Load("levels");
        StarTexture = (Texture)Resources.Load("off-stars");
        StarActiveTexture = (Texture)Resources.Load("on-stars");
        labels.normal.textColor = Color.yellow;
        labels.fontSize = GetFontSize(15);
        labels.alignment = TextAnchor.MiddleCenter;
        labels.font = (Font)Resources.Load("28 Days Later_0");
        menuPos = new Rect(0.03f * Screen.width, 0.015f * Screen.height, 0.95f * Screen.width, Screen.height);
        levelFramePos = new Rect(0, 0.05f * menuPos.height, menuPos.width, 0.54f * menuPos.width);
        levelslogoPos = new Rect(0.35f * menuPos.width, 0.85f * menuPos.height, 0.28f * menuPos.width, 0.08f * menuPos.width);

        // w and h are read after the orientation change so that later layout uses landscape
        // sizes.
        Screen.orientation = ScreenOrientation.Landscape;
        w = Screen.width;
        h = Screen.height;
        PlayerPrefs.SetInt("LockedLevel1", 1);//unlock 1st level by default
        PlayerPrefs.Save();
    }

    public virtual void  Update()
    {
        //----------------- If Back Key is pressed--------------------------------------------------------
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // These are two separate ifs. Page 2 drops to page 1 without also leaving the scene,
            // because the Page == 1 check has already run.
            if (Page == 1) {
                Debug.Log("MEnuuuuu");
                Application.LoadLevel("MainMenu");
            }
            if (Page == 2) {
                Debug.Log("levellllll");
                Page = 1;
            }
        }
    }

    public virtual void  MapMenu()
    {

        // The inset is reset on every GUI pass, so the texture follows the current screen size.
        gui_Texture.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);


        // The left button, drawn with NextStyle, sets page 1; the right button, drawn with
        // BackStyle, sets page 2. Each page clears the backgrounds of the arrow that leads to
        // itself. That arrow stays clickable but just re-sets the current page.
        if (GUI.Button(new Rect(0.077f * Screen.width, 0.78f * Screen.height, 0.08f * Screen.width, 0.08f * Screen.width), string.Empty, NextStyle)) {
            Page = 1;
        }

        if (GUI.Button(new Rect(0.87f * Screen.width, 0.78f * Screen.height, 0.08f * Screen.width, 0.08f * Screen.width), string.Empty, BackStyle)) {
            Page = 2;
        }
        if (Page == 1)
        {
            createLevelItem(1, 0.13f, 0.17f);
            createLevelItem(2, 0.33f, 0.17f);
            createLevelItem(3, 0.53f, 0.17f);
            createLevelItem(4, 0.73f, 0.17f);

		
            createLevelItem(5, 0.13f, 0.38f);
            createLevelItem(6, 0.33f, 0.38f);
            createLevelItem(7, 0.53f, 0.38f);
            createLevelItem(8, 0.73f, 0.38f);
		
            createLevelItem(9, 0.13f, 0.59f);
            createLevelItem(10, 0.33f, 0.59f);
            createLevelItem(11, 0.53f, 0.59f);
            createLevelItem(12, 0.73f, 0.59f);
		
			
            // These are reassigned on every GUI pass. The styles show their new images from the
            // next pass onward, after a page change.
            NextStyle.normal.background = null;
            NextStyle.hover.background = null;
            NextStyle.active.background = null;
            BackStyle.normal.background = (Texture2D)Resources.Load("nextOn");
            BackStyle.hover.background = (Texture2D)Resources.Load("nextOff");
            BackStyle.active.background = (Texture2D)Resources.Load("nextOff");
        }
        else if (Page == 2)
        {
            createLevelItem(13, 0.13f, 0.17f);
            createLevelItem(14, 0.33f, 0.17f);
            createLevelItem(15, 0.53f, 0.17f);
            createLevelItem(16, 0.73f, 0.17f);
		
            createLevelItem(17, 0.13f, 0.38f);
            createLevelItem(18, 0.33f, 0.38f);
            createLevelItem(19, 0.53f, 0.38f);
            createLevelItem(20, 0.73f, 0.38f);
			
            createLevelItem(21, 0.13f, 0.59f);
            createLevelItem(22, 0.33f, 0.59f);
            createLevelItem(23, 0.53f, 0.59f);
            createLevelItem(24, 0.73f, 0.59f);

			
            NextStyle.normal.background = (Texture2D)Resources.Load("arrow");
            NextStyle.hover.background = (Texture2D)Resources.Load("arrowHover");
            NextStyle.active.background = (Texture2D)Resources.Load("arrowHover");
            BackStyle.normal.background = null;
            BackStyle.hover.background = null;
            BackStyle.active.background = null;
        }

        // This button uses w and h from Start, whereas the arrows above read Screen.width and
        // Screen.height live.
        if (GUI.Button(new Rect(0.045f * w, 0.085f * h, 0.18f * w, 0.07f * h), string.Empty, backButtonStyle))
        {

            Application.LoadLevel("MainMenu");
            print("back in level");

        }
	
	
    }


    public virtual void  createLevelItem(int level, float x, float y)
    {
        // Tile origin and size are fractions of the size recorded in Start. With w=1280 and h=720,
        // level 6 at (0.33, 0.38) sits at (422.4, 273.6) and is 217.6x144.
        LTRect levelitemRect = new LTRect(x * w, y * h, 0.17f * w, 0.2f * h);
        bool levelUnlocked;

        // A key that was never set reads as 0, so every level except the one marked in Start
        // starts locked.
        if (PlayerPrefs.GetInt("LockedLevel" + level) == 0)
            levelUnlocked = false;
        else
            levelUnlocked = true;

        // Rects inside the group are relative to the tile, so (0,0) is the tile's top-left corner.
        GUI.BeginGroup(levelitemRect.rect);
        //The Buttons that reveal the levels must be only activated if it's respective number is achieved.
        if (levelUnlocked) {
            Rect reveal = new Rect(0, 0, 0.16f * w, 0.2f * h);

            int j = (int)reveal.width;
            int k = (int)reveal.height;
            if (GUI.Button(reveal, string.Empty, backgroundTexture)) {
                print("level start here");
                isLoadingLevel = true;
                // This loads by build index, so level n must be scene n in the build list.
                // isLoadingLevel makes OnGUI draw the loading texture.
                Application.LoadLevel(level);
            }


            // x = 0.5j - 0.2j = 0.3j with width 0.4j, so the number is centred horizontally. With
            // j=204 and k=144, the label spans x 61.2 to 142.8 and starts at y 64.8.
            GUI.Label(new Rect(j * 0.5f - 0.4f * j * 0.5f, k * 0.45f, 0.4f * j, 0.4f * k), string.Empty + level, labels);
        }
        else// IF THE LEVEL is LOCKED.
        {
            // buttonStyle is shared, and every locked tile sets the same locked texture on it
            // before drawing. Clicking does nothing.
            buttonStyle.normal.background = (Texture2D)LevelLockedTexture;
            if (GUI.Button(new Rect(0, 0, 0.16f * w, 0.2f * h), string.Empty, buttonStyle)) {}

        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Loads the level in the background. After each frame it finds the object named "ProgressBar"
    /// and writes the load progress, 0 to 1, into its material's "_Progress" float.
    /// </summary>
    public virtual IEnumerator  startLevel(int level)
    {

        // Start an asynchronous operation to load the level
        asyncOperation = Application.LoadLevelAsync(level);
        while (!asyncOperation.isDone) {
            yield return null;
            GameObject progressBar = GameObject.Find("ProgressBar");
            progressBar.GetComponent<Renderer>().material.SetFloat("_Progress", asyncOperation.progress);
        }
		
    }

    public virtual void  OnGUI()
    {
        GUI.BeginGroup(menuPos);

        GUI.DrawTexture(levelFramePos, levelFrame);
        GUI.DrawTexture(levelslogoPos, levelslogo);
        GUI.EndGroup();
		
        // The skin is assigned before MapMenu, so the arrows, tiles and labels draw with it.
        GUI.skin = newSkin;
        if (isLoadingLevel)
        GUI.DrawTexture(new Rect(0.65f * w, 0.89f * h, 0.2f * w, 0.09f * h), LoadingLevelTexture);

        MapMenu();
    }

    public virtual int GetFontSize( int Ratio ) {
        // Integer division scales text to the shorter screen side. A 1280x720 screen with ratio 15
        // gives 720 / 15 = 48.
        return Mathf.Min(Screen.width, Screen.height) / Ratio;
    }
}
