/*
 * Runs the main menu while animating a demo car behind it. Start records the screen size, finds
 * the object named "Car" and sets the About window rects. Every frame, Update reapplies steering
 * and motor torque to the front wheels and starts moveCar. moveCar reverses the car once it is one
 * unit past its starting z and brakes it for two seconds. About once a second, Update blinks six
 * indicator lights. OnGUI draws a column of buttons and, while showAbout is set, a full-screen
 * About window on top.
 */
using System.Collections;
using UnityEngine;
using System;

[System.Serializable]
public class Menu_main : MonoBehaviour
{
    public GUISkin newSkin;

    public Texture2D backgroundTexture;
    public float w;
    public float h;
    public GUIStyle PlayButtonStyle;
    public GUIStyle AboutButtonStyle;
    public GUIStyle MoreAppsButtonStyle;
    public GUIStyle RateButtonStyle;
    public GUIStyle ExitButtonStyle;
    public GameObject FerrariCar;
    public WheelCollider FrontLeftWheel;
    public WheelCollider FrontRightWheel;
    public WheelCollider BackLeftWheel;
    public WheelCollider BackRightWheel;
    public float carStartPosition;
    public double lastTimeCar;
    public int carDirection;
    public int carSteerAngle;
    public int countMoves;
    public double lastTimeLight;
    public int intensity;

    /// <summary>
    /// carDirection is used directly as motor torque, and its sign picks which end of the run
    /// moveCar watches. The steering alternates between +15 and -15, and intensity is the current
    /// light level.
    /// </summary>
    public Menu_main() {
        carDirection = -2;
        carSteerAngle = 15;
        countMoves = 1;
        intensity = 6;
    }

    public virtual void  Start()
    {
        Screen.orientation = ScreenOrientation.Landscape;
        w = Screen.width;
        h = Screen.height;

        FerrariCar = GameObject.Find("Car");
        carStartPosition = FerrariCar.transform.position.z;
        AboutWindowRect = new LTRect(0, 0, w, h);
        MoreAppsButtonRect = new LTRect(0.6f * w, 0.77f * h, 0.3f * w, 0.1f * h);
        BackButtonRect = new LTRect(0.03f * w, 0.928f * h, 0.07f * w, 0.05f * h);
    }

    public virtual void  Update()
    {
        // The interval counts from the last toggle, so each on or off state lasts about one
        // second.
        if (Time.time - lastTimeLight >= 1) {
            animCarLights();
        }

        // These are set every frame, so any steering that moveCar zeroes is restored on the next
        // Update.
        FrontLeftWheel.steerAngle = carSteerAngle;
        FrontRightWheel.steerAngle = carSteerAngle;
        FrontLeftWheel.motorTorque = carDirection;
        FrontRightWheel.motorTorque = carDirection;

        // A new coroutine starts each frame. Most return at once because the car is inside its
        // one-unit range. The one that sees the limit flips carDirection before yielding, so later
        // copies stop matching.
        StartCoroutine(moveCar());
    }

    public virtual void  animCarLights()
    {
        // Only 6 and 0 toggle; any other value would stay as it is.
        if (intensity == 6) {
            intensity = 0;
        }
        else if (intensity == 0) {
            intensity = 6;
        }

        // The six lights are looked up by name under the car's "Indicators" child on every blink.
        Transform LeftIndicator = FerrariCar.transform.Find("Indicators").transform.Find("LeftIndicator");
        Transform RightIndicator = FerrariCar.transform.Find("Indicators").transform.Find("RightIndicator");
        Transform BackLeftIndicator = FerrariCar.transform.Find("Indicators").transform.Find("BackLeftIndicator");
        Transform BackRightIndicator = FerrariCar.transform.Find("Indicators").transform.Find("BackRightIndicator");
        Transform LeftSideIndicator = FerrariCar.transform.Find("Indicators").transform.Find("LeftSideIndicator");
        Transform RightSideIndicator = FerrariCar.transform.Find("Indicators").transform.Find("RightSideIndicator");

        LeftIndicator.GetComponent<Light>().intensity = intensity;
        RightIndicator.GetComponent<Light>().intensity = intensity;
        BackLeftIndicator.GetComponent<Light>().intensity = intensity;
        BackRightIndicator.GetComponent<Light>().intensity = intensity;
        LeftSideIndicator.GetComponent<Light>().intensity = intensity;
        RightSideIndicator.GetComponent<Light>().intensity = intensity;

        lastTimeLight = Time.time;
    }

    public virtual IEnumerator moveCar()
    {
        // countMoves starts at 1. The first reversal raises it to 2 with no steering change. The
        // second raises it to 3, which resets it to 1 and flips the steering between 15 and -15,
        // so the turn direction changes every two reversals.
        if (carDirection == -2) {
            if (FerrariCar.transform.position.z <= carStartPosition - 1) {
                carDirection = 2;

                countMoves++;

                if (countMoves > 2) {
                    FrontLeftWheel.steerAngle = 0;
                    FrontRightWheel.steerAngle = 0;

                    countMoves = 1;

                    if (carSteerAngle == 15) {
                        carSteerAngle = -15;
                    }
                    else {
                        carSteerAngle = 15;
                    }
                }

                // After two seconds the brakes are released and the per-frame motor torque drives
                // the car the other way.
                FrontLeftWheel.brakeTorque = 1000;
                FrontRightWheel.brakeTorque = 1000;
                BackLeftWheel.brakeTorque = 1000;
                BackRightWheel.brakeTorque = 1000;

                yield return new WaitForSeconds(2);
                FrontLeftWheel.brakeTorque = 0;
                FrontRightWheel.brakeTorque = 0;
                BackLeftWheel.brakeTorque = 0;
                BackRightWheel.brakeTorque = 0;
				
                yield break;
            }
        }

        if (carDirection == 2) {
            if (FerrariCar.transform.position.z >= carStartPosition + 1) {
                carDirection = -2;

                countMoves++;

                if (countMoves > 2) {
                    FrontLeftWheel.steerAngle = 0;
                    FrontRightWheel.steerAngle = 0;

                    countMoves = 1;

                    if (carSteerAngle == 15) {
                        carSteerAngle = -15;
                    }
                    else {
                        carSteerAngle = 15;
                    }
                }

                FrontLeftWheel.brakeTorque = 1000;
                FrontRightWheel.brakeTorque = 1000;
                BackLeftWheel.brakeTorque = 1000;
                BackRightWheel.brakeTorque = 1000;

                yield return new WaitForSeconds(2);
                FrontLeftWheel.brakeTorque = 0;
                FrontRightWheel.brakeTorque = 0;
                BackLeftWheel.brakeTorque = 0;
                BackRightWheel.brakeTorque = 0;
            }
        }
    }

    public virtual void  DrawMainMenu()
    {
        // Buttons are stacked at 70% of the width, 0.15 of the height apart, using the size
        // recorded in Start.
        if (GUI.Button(new Rect(0.7f * w, 0.1f * h, 0.2f * w, 0.1f * h), string.Empty, PlayButtonStyle)) {
            // Play opens the level selection scene.
            Application.LoadLevel("LevelsMenu");
        }
		
        if (GUI.Button(new Rect(0.7f * w, 0.25f * h, 0.2f * w, 0.1f * h), string.Empty, AboutButtonStyle)) {
            showAbout = true;
        }

        if (GUI.Button(new Rect(0.7f * w, 0.4f * h, 0.2f * w, 0.1f * h), string.Empty, RateButtonStyle)) {
            //Suggesting to the User to rate the Application
            Application.OpenURL("market://details?id=com.raltevogames.real.mania.parking.hd");
        }
		
        if (GUI.Button(new Rect(0.7f * w, 0.55f * h, 0.2f * w, 0.1f * h), string.Empty, MoreAppsButtonStyle)) {
            //To show more Applications made b the Company.
            Application.OpenURL("https://play.google.com/store/apps/developer?id=RalteVo+Games");
        }
		
        if (GUI.Button(new Rect(0.7f * w, 0.7f * h, 0.2f * w, 0.1f * h), string.Empty, ExitButtonStyle)) {
            //Quit the application
            Application.Quit();
            
        }
    }
	
	
	
    public virtual void  OnGUI()
    {
        // The main menu is drawn before the About window, so the window paints over it.
        GUI.skin = newSkin;
        DrawMainMenu();
		
        if (showAbout) {
            ShowAboutWindow();
        }
    }
	
    public GUIStyle MoreAppsBtnStyle;		             //Style of the MoreApps Button
    public GUIStyle BackButtonStyle;
    private LTRect AboutWindowRect;
    private LTRect MoreAppsButtonRect;                   //Rect of the MoreApps button that appears only inside AboutWindow
    private LTRect BackButtonRect;
	
    public virtual void  ShowAboutWindow()
    {
        // The group starts at (0,0), so the rects inside it equal screen coordinates, and the
        // texture fills the whole window.
        GUI.BeginGroup(AboutWindowRect.rect);
        GUI.DrawTexture(AboutWindowRect.rect, AboutTexture);
        if (GUI.Button(MoreAppsButtonRect.rect, string.Empty, MoreAppsBtnStyle))
            Application.OpenURL("https://play.google.com/store/apps/developer?id=raltevo+games");
        if (GUI.Button(BackButtonRect.rect, string.Empty, BackButtonStyle)) {
            showAbout = false;
        }
        GUI.EndGroup();
    }

    public Texture2D AboutTexture;
    private bool showAbout;
}
