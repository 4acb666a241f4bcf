/*
 * Draws a level-select screen with immediate-mode GUI. Start loads the textures from Resources and
 * sizes every rect from the screen at that moment. OnGUI paints the full-screen background, then
 * opens a group at menuPos, so every later rect is relative to the group's corner. Inside it,
 * drawLevel places twenty buttons. Unlocked buttons load the scene named after their number;
 * locked ones do nothing when clicked.
 */
using UnityEngine;

[System.Serializable]
public class LevelSelection : MonoBehaviour
{


    public Texture2D levelFrame;
    public Texture2D levelslogo;

    public Texture2D backgroundScreen;

    public GUIStyle unlockStyle;
    public GUIStyle locked;

    public Rect backgroundScreenPos;
    public Rect levelslogoPos;
    public Rect levelFramePos;

    public Rect menuPos;



    public virtual void  Start()
    {


        levelFrame = (Texture2D)Resources.Load("level_frame");
        levelslogo = (Texture2D)Resources.Load("levels");
        backgroundScreen = (Texture2D)Resources.Load("level-bg");
        unlockStyle.normal.background = (Texture2D)Resources.Load("unlocked");
        unlockStyle.hover.background = (Texture2D)Resources.Load("unlocked-on");
        unlockStyle.active.background = (Texture2D)Resources.Load("unlocked-on");
        locked.normal.background = (Texture2D)Resources.Load("locked");



        backgroundScreenPos = new Rect(0, 0, Screen.width, Screen.height);

        // The menu is inset 3% from the left and 1.5% from the top. Its height is the full screen
        // height, so its bottom edge runs slightly past the screen.
        menuPos = new Rect(0.03f * Screen.width, 0.015f * Screen.height, 0.95f * Screen.width, Screen.height);
        // The frame's height is taken from its own width (0.58 of it), so the frame keeps its
        // aspect on any screen. For example, a 1000-px-wide screen gives a 950x551 frame.
        levelFramePos = new Rect(0, 0, menuPos.width, 0.58f * menuPos.width);
        levelslogoPos = new Rect(0.4f * menuPos.width, 0.92f * menuPos.height, 0.18f * menuPos.width, 0.04f * menuPos.width);
    }

    public virtual void  Update()
    {
    }

    public virtual void  OnGUI()
    {
        GUI.DrawTexture(backgroundScreenPos, backgroundScreen);
        GUI.BeginGroup(menuPos);
        GUI.DrawTexture(levelFramePos, levelFrame);
        GUI.DrawTexture(levelslogoPos, levelslogo);

        // Rows of nine buttons step 0.1 of the menu width apart. The third row holds only levels
        // 19 and 20.
        drawLevel(1, 0.06f, 0.1f);
        drawLevel(2, 0.16f, 0.1f);
        drawLevel(3, 0.26f, 0.1f);
        drawLevel(4, 0.36f, 0.1f);
        drawLevel(5, 0.46f, 0.1f);
        drawLevel(6, 0.56f, 0.1f);
        drawLevel(7, 0.66f, 0.1f);
        drawLevel(8, 0.76f, 0.1f);
        drawLevel(9, 0.86f, 0.1f);

        drawLevel(10, 0.06f, 0.23f);
        drawLevel(11, 0.16f, 0.23f);
        drawLevel(12, 0.26f, 0.23f);
        drawLevel(13, 0.36f, 0.23f);
        drawLevel(14, 0.46f, 0.23f);
        drawLevel(15, 0.56f, 0.23f);
        drawLevel(16, 0.66f, 0.23f);
        drawLevel(17, 0.76f, 0.23f);
        drawLevel(18, 0.86f, 0.23f);

        drawLevel(19, 0.06f, 0.36f);
        drawLevel(20, 0.16f, 0.36f);

        GUI.EndGroup();
    }

    public virtual void  drawLevel(int level, float x, float y)
    {
        // Width and height both scale with menu width, keeping buttons square-ish. On a 1000x600
        // screen, menuPos is 950x600, so level 10 at (0.06, 0.23) lands at (57, 138) with size
        // 95x76.
        Rect Lpos = new Rect(x * menuPos.width, y * menuPos.height, 0.1f * menuPos.width, 0.08f * menuPos.width);

        bool levelLocked;
        // Level 1 and every level whose "LockedLevel<n>" key is set get the unlocked style.
        if (level == 1 || PlayerPrefs.GetInt("LockedLevel" + level) != 0)
            levelLocked = false;
        else
            levelLocked = true;
        if (!levelLocked)
        {
            // The scene is chosen by name, the level number as text, so level 7 loads the scene
            // named "7".
            if (GUI.Button(Lpos, string.Empty, unlockStyle))
                Application.LoadLevel(string.Empty + level);
        }
        else
        {
            if (GUI.Button(Lpos, string.Empty, locked))
            {
            }
        }
    }
}
