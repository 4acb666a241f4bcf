/*
 * Drives a touch-controlled car through a timed level and draws its immediate-mode GUI, including
 * the pause, crash, time-over and level-complete dialogs. Start loads textures, sets the level's
 * time limit and lays out every rectangle as a fraction of the screen size held in w and h. Each
 * frame, Update turns the xAxis and yAxis inputs into wheel-collider torque and steering, tracks
 * touches and eases the steering wheel back to centre. OnGUI runs showGUI, which advances
 * elapsedTime only while play is live, flags a time-out and picks which dialog to show from the
 * isCrashed, levelCompleted, timeOver and isPaused flags. ShowDialog slides the dialog group in
 * once each time a dialog appears, using LeanTween. On success it chains AnimateStar to reveal up
 * to three stars according to the seconds left.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Car_Script:MonoBehaviour
{
	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;
	public WheelCollider BackLeftWheel;
	public WheelCollider BackRightWheel;
	/// <summary>
	/// Indexed by CurrentGear. The same ratio divides motor torque and multiplies wheel rpm into
	/// EngineRPM, so a larger ratio gives less torque per unit of input and a higher engine rpm.
	/// </summary>
	public float[] GearRatio;
	private int CurrentGear;
	public float EngineTorque;
	private float MaxEngineRPM;
	private float MinEngineRPM;
	private float EngineRPM;
	public AudioClip CarAccelerationClip;
	public AudioClip CrashClip;
	/// <summary>
	/// Seconds left on the clock when the level was completed. AnimateStar compares it to 10, 30
	/// and 50 to decide how many stars to reveal.
	/// </summary>
	private int score;
	private bool isCrashed;
	private bool levelCompleted;
	private bool timeOver;
	public GUIStyle crashButtonsGUI;
	private bool isPaused;
	/// <summary>
	/// Public and static, and nothing in this class sets it. While it is true, Update steers from
	/// touchPosition; otherwise the wheel drifts back to zero.
	/// </summary>
	[NonSerialized]
	public static bool isSteering;
	public Rect steeringArea;
	[NonSerialized]
	public static Rect movementBtnsRect;
	public Rect btnForwardRect;
	public Rect btnBackwardRect;
	public Rect btnBrakeRect;
	public Rect tglbtnParkingRect;
	public GUIStyle tglbtnStyle;
	private Texture ForwardButtonNormalText;
	private Texture ForwardButtonActiveText;
	private Texture BrakeButtonNormalText;
	private Texture BrakeButtonActiveText;
	private Texture ParkingToggleBtn;
	private Texture ReverseToggleBtn;
	public bool ForwardButtonPressed;
	public bool BackwardButtonPressed;
	public bool BrakeButtonPressed;
	public bool isParkingGear;
	/// <summary>
	/// Steering-wheel angle in degrees that showGUI uses to rotate the wheel texture.
	/// SetWheelRotation keeps it equal to wheelAngle.
	/// </summary>
	public float rotAngle;
	public Texture2D steeringTexture;
	private Vector2 size;
	public Vector2 pos;
	/// <summary>
	/// Square screen area of the steering-wheel texture, rebuilt by UpdateSettings on each GUI
	/// pass; pivot is its centre.
	/// </summary>
	[NonSerialized]
	public static Rect rect;
	public Vector2 pivot;
	/// <summary>
	/// Inputs read by Update. yAxis scales motor torque and is cleared after each use. xAxis is set
	/// from the wheel angle by SetWheelRotation, and 15 times xAxis gives the steer angle in
	/// degrees.
	/// </summary>
	public float yAxis;
	public float xAxis;
	public GUIStyle textStyle;
	/// <summary>
	/// Whole seconds since level load plus one. It advances only while the car is not crashed, the
	/// level is not completed and the game is not paused.
	/// </summary>
	private int elapsedTime;
	/// <summary>
	/// Allowed seconds for the level. Start picks it from the level index, and each resume adds the
	/// paused span to it, so pausing does not use up time.
	/// </summary>
	private double timeDuration;
	/// <summary>
	/// trackers holds the live TouchTracker objects and trackerLookup maps a touch fingerId to its
	/// tracker; BeginTracking and EndTracking keep the two in step.
	/// </summary>
	public ArrayList trackers;
	public Hashtable trackerLookup;
	/// <summary>
	/// True while driving. The first dialog pass clears it so the slide-in tween starts once, and
	/// showGUI sets it again on every in-play pass.
	/// </summary>
	private bool firstStart;
	private float animationTime;
	public Texture2D Star;
	public Texture2D StarActive;
	public Texture2D DialogTexture;
	public Texture2D TitleTexture;
	public Texture2D LevelFailedTexture;
	public Texture2D LevelPausedTexture;
	private float w;
	private float h;
	/// <summary>
	/// Star1Rect to Star3Rect are the resting places of the stars. The Active rects start large and
	/// toward the lower left, and AnimateStar tweens them onto the resting rects.
	/// </summary>
	private LTRect Star1Rect;
	private LTRect Star2Rect;
	private LTRect Star3Rect;
	private LTRect Star1ActiveRect;
	private LTRect Star2ActiveRect;
	private LTRect Star3ActiveRect;
	private LTRect DialogBoxRect;
	private LTRect DialogBoxFRect;
	private LTRect DialogBoxPRect;
	private LTRect LevelsMenuRect;
	private LTRect LevelsMenuFRect;
	private LTRect LevelsMenuPRect;
	private LTRect RestartLevelRect;
	private LTRect NextLevelRect;
	private LTRect NextLevelPRect;
	private LTRect NextLevelFRect;
	private LTRect ResumeRect;
	private LTRect ResumePRect;
	/// <summary>
	/// Group that holds all dialog content. It starts at 0.8 of the screen width and is tweened to
	/// the origin, so every dialog slides in from the right.
	/// </summary>
	private LTRect GroupRect;
	private LTRect CameraRect;
	private LTRect PausedRect;
	public GUIStyle LevelsButtonStyle;
	public GUIStyle RestartButtonStyle;
	public GUIStyle ResumeButtonStyle;
	public GUIStyle NextButtonStyle;
	public GUIStyle CameraButtonStyle;
	public GUIStyle PausedButtonStyle;
	public Texture2D NormalViewTex;
	public Texture2D BirdViewTex;
	public Texture2D HudViewTex;
	/// <summary>
	/// Static flag. ShowDialog and the non-normal camera views raise it; resuming and returning to
	/// the normal view clear it. Nothing in this class reads it.
	/// </summary>
	[NonSerialized]
	public static bool CameraViewChanged;
	private eCameraAngles cameraCurrentView;
	/// <summary>
	/// Etimer is the seconds left as displayed. timer holds elapsedTime at the moment of pausing so
	/// the pause length can be added to timeDuration on resume.
	/// </summary>
	public int Etimer;
	public int timer;
	private GameObject BrakeIndicators;
	/// <summary>
	/// Steering-wheel limit in degrees. With the default 500, SetWheelRotation gives xAxis 4 and a
	/// steer angle of 60 degrees.
	/// </summary>
	public float maximumAngle;
	public Vector2 deltaPivot;
	/// <summary>
	/// wheelFreeSpeed is the return-to-centre rate in degrees per second. wheelTempAngle holds the
	/// previous frame's touch angle so only the change is applied.
	/// </summary>
	public float wheelFreeSpeed;
	public float wheelAngle;
	public Vector2 wheelCenter;
	public float wheelTempAngle;
	public Vector2 touchPosition;
	public bool Pause;
	public GUITexture Chances;
	public Texture three;
	public Texture two;
	public Texture one;
	public Texture zero;
	/// <summary>
	/// Remaining counted hits on red blocks. Each counted hit swaps the Chances texture, and
	/// reaching zero sets isCrashed; lastTime is when the last hit was counted.
	/// </summary>
	public int TotalChance;
	public float lastTime;
	public bool isDeathAds;
	public Texture timeBar;
	public GUITexture TimeTexture;
	public GUIText Timee;
	public GUITexture level;
	public GUIText level_No;

	public virtual void  Awake ()
	{
		elapsedTime = (int)Time.time;
		w = Screen.width;
		h = Screen.height;
	}
	public virtual void  Start ()
	{
		// Only the stored values 1 and 0 change the listener's pause state; any other value leaves
		// it as it is.
		if (PlayerPrefs.GetInt("sound")==1) {
			AudioListener.pause=false;
		}else if (PlayerPrefs.GetInt("sound")==0) {
			AudioListener.pause=true;
		}
		int LevelNo = Application.loadedLevel;
		// Level indices 1 to 24 get their own limit in seconds. Any other index, including 0,
		// keeps the 90 set in the constructor.
		if(LevelNo==1)
			timeDuration=40;
		else if(LevelNo==2)
			timeDuration=40;
		else if(LevelNo==3)
			timeDuration=40;
		else if(LevelNo==4)
			timeDuration=40;
		else if(LevelNo==5)
			timeDuration=40;
		else if(LevelNo==6)
			timeDuration=40;
		else if(LevelNo==7)
			timeDuration=40;
		else if(LevelNo==8)
			timeDuration=40;
		else if(LevelNo==9)
			timeDuration=40;
		else if(LevelNo==10)
			timeDuration=40;
		else if(LevelNo==11)
			timeDuration=40;
		else if(LevelNo==12)
			timeDuration=40;
		else if(LevelNo==13)
			timeDuration=40;
		else if(LevelNo==14)
			timeDuration=40;
		else if(LevelNo==15)
			timeDuration=30;
		else if(LevelNo==16)
			timeDuration=30;
		else if(LevelNo==17)
			timeDuration=30;
		else if(LevelNo==18)
			timeDuration=30;
		else if(LevelNo==19)
			timeDuration=30;
		else if(LevelNo==20)
			timeDuration=60;
		else if(LevelNo == 21)
			timeDuration=40;
		else if(LevelNo == 22)
			timeDuration=104;
		else if(LevelNo == 23)
			timeDuration=90;
		else if(LevelNo == 24)
			timeDuration=100;

		// TotalChance is set to 3 further down, so this check only sees the serialized inspector
		// value.
		if (TotalChance == 3) {
			Chances.texture = three;
		}

		// Resets all outcome flags and the static CameraViewChanged, so a reloaded level starts in
		// play with the normal camera.
		firstStart = true;
		isCrashed = false;
		levelCompleted = false;
		timeOver = false; 
		isPaused = false;
		CameraViewChanged = false;
		
		cameraCurrentView = eCameraAngles.Normal;

		// Button looks come from Resources by name. Resources.Load returns null for a missing
		// name, which leaves that state without a background.
		NextButtonStyle.normal.background = (Texture2D)Resources.Load ("next2");
		NextButtonStyle.hover.background = (Texture2D)Resources.Load ("nextHover2");
		NextButtonStyle.active.background = (Texture2D)Resources.Load ("NextHover2");
		
		RestartButtonStyle.normal.background = (Texture2D)Resources.Load ("restart");
		RestartButtonStyle.hover.background = (Texture2D)Resources.Load ("restartHover");
		RestartButtonStyle.active.background = (Texture2D)Resources.Load ("restartHover");
		
		ResumeButtonStyle.normal.background = (Texture2D)Resources.Load ("resume");
		ResumeButtonStyle.hover.background = (Texture2D)Resources.Load ("ResumeHover");
		ResumeButtonStyle.active.background = (Texture2D)Resources.Load ("ResumeHover");
		
		LevelsButtonStyle.normal.background = (Texture2D)Resources.Load ("home");
		LevelsButtonStyle.hover.background = (Texture2D)Resources.Load ("homeHover");
		LevelsButtonStyle.active.background = (Texture2D)Resources.Load ("homeHover");

		PausedButtonStyle.normal.background = (Texture2D)Resources.Load ("Pause");
		PausedButtonStyle.hover.background = (Texture2D)Resources.Load ("PauseHover");
		PausedButtonStyle.active.background = (Texture2D)Resources.Load ("PauseHover");

		TitleTexture = (Texture2D)Resources.Load ("levelComp");
		LevelFailedTexture = (Texture2D)Resources.Load ("levelFail");
		LevelPausedTexture = (Texture2D)Resources.Load ("pauseBoard");

		ParkingToggleBtn = (Texture) Resources.Load ("forward");
		ReverseToggleBtn = (Texture) Resources.Load ("reverse");

		BrakeButtonNormalText = (Texture)Resources.Load ("brakes");
		BrakeButtonActiveText = (Texture)Resources.Load ("brakeshover");
		ForwardButtonNormalText = (Texture)Resources.Load ("accelerat");
		ForwardButtonActiveText = (Texture)Resources.Load ("acceleratHover");
	
		steeringTexture = (Texture2D)Resources.Load("Steering");
		
		
		CameraButtonStyle.normal.background = (Texture2D)Resources.Load ("backview");
		NormalViewTex=(Texture2D)Resources.Load ("backView");
		BirdViewTex=(Texture2D)Resources.Load ("topView");
		HudViewTex=(Texture2D)Resources.Load ("steerView");
		
		
		// GameObject.Find returns null when no active object has that name. showGUI toggles this
		// object on every in-play pass, so the scene needs it.
		BrakeIndicators = GameObject.Find ("BackLights");
		
		// The start-engine sound plays at once, and two seconds later the car's own source starts
		// the acceleration clip. Update then bends that clip's pitch with engine rpm.
		GameObject StartEngineAudioSource = GameObject.Find ("StartEngineAudioSource");
		StartEngineAudioSource.GetComponent<AudioSource> ().Play ();
		GetComponent<AudioSource> ().clip = CarAccelerationClip;
		GetComponent<AudioSource> ().PlayDelayed (2);
		CrashClip = (AudioClip)Resources.Load ("Crash");
		// Places the camera at the car and aligns it with the car. It is then turned 180 degrees
		// about its vertical axis and pitched 21.8 degrees, and moved 10 units along the car's
		// forward axis and 4 up, so it faces back toward the car.
		transform.Find ("Main Camera").transform.position = transform.position;
		transform.Find ("Main Camera").transform.rotation = Quaternion.identity;
		transform.Find ("Main Camera").transform.rotation = transform.rotation;
		transform.Find ("Main Camera").transform.Rotate (new Vector3 (21.801410f, 180, 0));
		transform.Find ("Main Camera").transform.position = transform.Find ("Main Camera").transform.position + transform.forward * 10 + transform.up * 4;
		transform.Find ("MirrorCamera").gameObject.SetActive (false);
		// Scaling the projection by -1 on x flips the mirror camera's image left to right. The
		// camera stays off until the Hud view.
		Matrix4x4 mirrorCameraMatrix = transform.Find ("MirrorCamera").GetComponent<Camera> ().projectionMatrix;
		mirrorCameraMatrix *= Matrix4x4.Scale (new Vector3 (-1, 1, 1));
		transform.Find ("MirrorCamera").GetComponent<Camera> ().projectionMatrix = mirrorCameraMatrix;
		// Sets the centre of mass height to 0.2 in local space, keeping its x and z.
		GetComponent<Rigidbody> ().centerOfMass = new Vector3 (GetComponent<Rigidbody> ().centerOfMass.x, 0.2f, GetComponent<Rigidbody> ().centerOfMass.z);
		
		// UpdateSettings needs w and h, which Awake has already set.
		UpdateSettings ();
		
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		// Width and height are read again after the orientation is forced to landscape, and all
		// layout below is built from these values.
		w = Screen.width;
		h = Screen.height;

		timeBar =(Texture)Resources.Load("time");
		TimeTexture.texture =timeBar;
		// Pixel inset of the clock background near the top right. On a 1280 by 720 screen it
		// starts at (992, 633.6) and is 153.6 by 64.8.
		TimeTexture.pixelInset = new Rect(w*0.775f , h*0.88f , w*.12f ,h*0.09f );
		Timee.transform.position = new Vector3(0.83f,0.92f,1);
		Timee.font = (Font)Resources.Load("francen");
		Timee.fontSize=GetFontSize(20);
		
		// Star sizes use the width for both sides, so the stars stay square on any aspect ratio.
		Star1Rect = new LTRect(0.38f * w, 0.285f * h, 0.06f * w, 0.06f * w);
		Star2Rect = new LTRect(0.48f * w, 0.3f * h, 0.06f * w, 0.06f * w);
		Star3Rect = new LTRect(0.58f * w, 0.285f * h, 0.06f * w, 0.06f * w);
		
		Star1ActiveRect = new LTRect(-0.4f * w, 0.99f * h, 0.9f * w, 0.9f * w);
		Star2ActiveRect = new LTRect(-0.4f * w, 0.99f * h, 0.9f * w, 0.9f * w);
		Star3ActiveRect = new LTRect(-0.4f * w, 0.99f * h, 0.9f * w, 0.9f * w);
		
		CameraRect = new LTRect(0.9f * w, 0.01f * h, 0.09f * w, 0.09f * w);
		PausedRect = new LTRect(0, 0.015f * h, 0.08f * w, 0.08f * w);
		
		// The steering area is 400 pixels wide whatever the screen width.
		steeringArea = new Rect(0 , 0 , 400, h);
		
		movementBtnsRect = new Rect(0.6f * w , 0.35f * h , 0.4f * w , 0.7f * h);
		
		btnForwardRect = new Rect(0.88f * w,0.75f * h, .1f * w, .22f * h);
		btnBrakeRect = new Rect(0.735f * w,0.82f * h, .125f * w, .15f * h);
		btnBackwardRect  = new Rect(0.67f * w,0.88f * h, .1f * w, .1f *h);
		tglbtnParkingRect  = new Rect(0.89f * w,0.25f *h, 0.08f * w, 0.25f*w);
		
		GroupRect = new LTRect(0.8f * w, 0, w, h);
		
		// Each dialog board is centred: x is half the screen width minus half the board width. A
		// 0.5w board therefore starts at 0.25w, which is 320 on a 1280-wide screen.
		DialogBoxRect = new LTRect(0.5f * w - 0.5f * (0.5f * w), 0.5f * h - 0.5f * (0.8f * h), 0.5f * w, 0.8f * h);
		DialogBoxPRect = new LTRect(0.5f * w - 0.5f * (0.5f * w), 0.5f * h - 0.5f * (0.7f * h), 0.5f * w, 0.7f * h);
		DialogBoxFRect = new LTRect(0.5f * w - 0.5f * (0.5f * w), 0.5f * h - 0.5f * (0.55f * h), 0.5f * w, 0.55f * h);
		
		// Buttons are 0.33w wide and centred the same way. Their y positions differ per dialog so
		// each set sits on its own board.
		NextLevelRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.44f * h, 0.33f * w, 0.07f * w);
		RestartLevelRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.59f * h, 0.33f * w, 0.07f * w);
		LevelsMenuRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.74f * h, 0.33f * w, 0.07f * w);
		ResumeRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.59f * h, 0.33f * w, 0.07f * w);
		
		NextLevelFRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.38f * h, 0.33f * w, 0.07f * w);
		LevelsMenuFRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.55f * h, 0.33f * w, 0.07f * w);
		
		NextLevelPRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.35f * h, 0.33f * w, 0.07f * w);
		ResumePRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.5f * h, 0.33f * w, 0.07f * w);
		LevelsMenuPRect = new LTRect(0.5f * w - 0.5f * (0.33f * w), 0.65f * h, 0.33f * w, 0.07f * w);
		
		deltaPivot = Vector2.zero;
		// wheelCenter copies pivot once here. Later UpdateSettings calls recompute pivot from the
		// same w and h, so the two stay equal.
		wheelCenter = pivot;

		//Chances
		three = Resources.Load("three") as Texture;
		two = Resources.Load("two") as Texture;
		one = Resources.Load("one") as Texture;
		zero = Resources.Load("zero") as Texture;

		// Chances shows three lives again, and lastTime starts the 1.5-second hit window at level
		// start.
		Chances.pixelInset = new Rect(Screen.width*0.4f, Screen.height*0.89f , Screen.width*0.225f , Screen.height*0.06f );
		Chances.texture = three;
		TotalChance = 3;
		lastTime = Time.time;

		//Level
		level.pixelInset = new Rect(Screen.width*0.08f, Screen.height*0.88f , Screen.width*0.155f , Screen.height*0.09f );
		// The level label sits near the top left, matching the clock's height and font size.
		level_No.transform.position = new Vector3(0.155f,0.92f,1);
		level_No.font = (Font)Resources.Load("francen");
		level_No.fontSize=GetFontSize(20);
	}
	public virtual void  Update ()
	{
		// -1 is SleepTimeout.NeverSleep, which keeps the screen on while the level runs.
		Screen.sleepTimeout = -1;
		// Drag rises with speed: at 25 units per second it is 0.1.
		GetComponent<Rigidbody> ().drag = GetComponent<Rigidbody> ().velocity.magnitude / 250f;
		// Engine rpm is the mean of the rear wheels' rpm times the current gear's ratio. Rear
		// wheels at 400 rpm with ratio 2 give an EngineRPM of 800.
		EngineRPM = (BackRightWheel.rpm + BackLeftWheel.rpm) / 2 * GearRatio [CurrentGear];
		ShiftGears ();
		// Pitch is 1 plus twenty times the fraction of maximum rpm, capped at 2. At 75 rpm of a
		// 3000 maximum the pitch is 1.5, and any rpm from 150 up hits the cap.
		GetComponent<AudioSource> ().pitch = Mathf.Abs (EngineRPM / MaxEngineRPM * 20) + 1;
		if (GetComponent<AudioSource> ().pitch > 2)
			GetComponent<AudioSource> ().pitch = 2;
		// Only the front wheels are driven. Torque scales with yAxis, so it is zero unless yAxis
		// was written since the previous frame.
		FrontLeftWheel.motorTorque = EngineTorque / GearRatio [CurrentGear] * yAxis;
		FrontRightWheel.motorTorque = EngineTorque / GearRatio [CurrentGear] * yAxis;
		FrontLeftWheel.steerAngle = 15 * xAxis;
		FrontRightWheel.steerAngle = 15 * xAxis;
		// Clearing yAxis makes throttle last one frame, so it has to be written again every frame
		// to keep driving.
		yAxis = 0;
		// Brakes are released on every frame, so brake torque set before this point does not
		// survive the frame.
		FrontLeftWheel.brakeTorque = 0;
		FrontRightWheel.brakeTorque = 0;
		BackLeftWheel.brakeTorque = 0;
		BackRightWheel.brakeTorque = 0;
		
		// Update and clean trackers
		foreach(TouchTracker t in trackers)
		{
			// Clean runs on every tracker before this frame's touches are applied.
			t.Clean();
		}
		
		
		// Iterate on all new touches and record them to our dict.
		foreach(Touch touch in Input.touches)
		{
			
			// The Hashtable returns null both for an unknown fingerId and for one cleared by
			// EndTracking, so either case starts a new tracker.
			TouchTracker tracker = (TouchTracker)trackerLookup[touch.fingerId];
			
			//If we find a known tracker for this touch ID
			if(tracker != null)
				tracker.Update(touch);
			else // Otherwise we create a new one and track it.
				tracker = BeginTracking(touch);
			
			// If this is the last frame of this finger's existence, we stop tracking it.
			if(touch.phase == TouchPhase.Ended)
				EndTracking(tracker);
				
		}
		
		// Trackers not marked dirty after this frame's touches are ended. They are gathered first
		// because removing from an ArrayList while enumerating it throws.
		ArrayList trackersToKill = new ArrayList();
		foreach(TouchTracker t in trackers)
		{
			if(!t.isDirty)
				trackersToKill.Add(t);
		}
		
		foreach(TouchTracker tracker in trackersToKill)
		{
			EndTracking(tracker);
		}
		
		
		
		// Escape toggles pause. Pausing records elapsedTime in timer and sleeps the rigidbody;
		// resuming adds the time since then to timeDuration. Paused at 13 and resumed 20.5 seconds
		// after load adds 7.5, turning 40 into 47.5.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			isPaused = !isPaused;
			if(isPaused)
			{
				timer = elapsedTime;		
				transform.GetComponent<Rigidbody>().Sleep();
			}
			else
			{
				CameraViewChanged = false;
				timeDuration += Time.timeSinceLevelLoad - timer;
			}
		}

		// Vector2.Angle is unsigned, from 0 to 180, so the side of the touch relative to
		// wheelCenter picks the sign. A touch on the right moving from 30 to 50 degrees lowers
		// wheelAngle by 20.
		if(isSteering)
		{
			// We send in the coordinates of touchPosition in GUI coordinates, so we need to flip the constant in wheelCenter, because it's being calculated in Graph coordinates.
			touchPosition = new Vector2(touchPosition.x, Screen.height - touchPosition.y);
			
			// Calculate the angle made by the vertical axis and the current touch vector
			float currentTouchAngle = Vector2.Angle(Vector2.up, touchPosition - wheelCenter);
			//To reduce repeats and weirdness, use a minimum range for angle estimation.
			if(Vector2.Distance(touchPosition, wheelCenter) > 20)
			{	
				//The angle of the touch corresponds to the second half of the circle
				if(touchPosition.x > wheelCenter.x)
				{
					wheelAngle = wheelAngle - (currentTouchAngle - wheelTempAngle);
				}
				else
				{
					wheelAngle = wheelAngle + (currentTouchAngle - wheelTempAngle);
				}
			}
			
			// Clamp to maximum bounds defined in the inspector
			if(wheelAngle > maximumAngle)
				wheelAngle = maximumAngle;
			else if (wheelAngle < -maximumAngle)
				wheelAngle = -maximumAngle;
			
			// Set the rotation for the actual wheel game object
			SetWheelRotation(wheelAngle);		
			
			// The touch angle is stored even when the touch is within 20 pixels of the centre, so
			// the next frame measures change from here rather than from an older angle.
			wheelTempAngle = currentTouchAngle;
		}
		else if(!Mathf.Approximately(0, wheelAngle))
		{
			// Must slow the wheel down until it reaches zero, depending on how fast it spins and how the user has defined the slowdown rate.
			float wheelChange = wheelFreeSpeed * Time.deltaTime;
			// At 300 degrees per second and a 1/60-second frame the wheel moves 5 degrees toward
			// zero. When the remaining angle is smaller than that step it snaps to zero instead of
			// overshooting.
			if(Mathf.Abs(wheelChange) > Mathf.Abs(wheelAngle))
			{
				// Close to zero, just set it to zero and stop spinning.
				wheelAngle = 0;
			}
			else
			{
				// Still spinning, reduce the angle gradually.
				if(wheelAngle > 0)
				wheelAngle = wheelAngle - wheelChange;
			else
				wheelAngle = wheelAngle + wheelChange;
			}
			
			SetWheelRotation(wheelAngle);
		}
	}
	
	/// <summary>
	/// Dividing by 125 maps the wheel angle to xAxis: 250 degrees gives 2, which Update turns into
	/// a 30-degree steer angle.
	/// </summary>
	public virtual void  SetWheelRotation (float angle)
	{
		rotAngle = angle;
		xAxis = angle / 125;
	}

	public virtual void  OnCollisionEnter (Collision contact)
	{
		// Hits on an object named RedBlock count only once per 1.5 seconds, so several contacts in
		// a row cost one chance. Starting from 3, the third counted hit sets isCrashed.
		if (contact.gameObject.name == "RedBlock") {
			if (Time.time - lastTime >= 1.5f) {
				TotalChance--;
				lastTime = Time.time;
				if (TotalChance == 2) {
					Chances.texture = two;
				} else if (TotalChance == 1) {
					Chances.texture = one;
				} else if (TotalChance == 0) {
					isCrashed = true;
					Chances.texture = zero;
					if (isDeathAds) {
						isDeathAds = false;
					}
				}
			}
		}
		
		// Touching an object named win completes the level; showGUI then records the score.
		if (contact.gameObject.name == "win") {
			levelCompleted = true;
		}
	}
	/// <summary>
	/// Above MaxEngineRPM it scans from the first gear up for the first whose front-right wheel rpm
	/// times ratio is below the maximum. Below MinEngineRPM it scans from the last gear down for
	/// the first above the minimum. If none qualifies, the current gear stays. With ratios 3, 2 and
	/// 1 at 1200 wheel rpm, 3600 is too high and 2400 fits, so gear index 1 is chosen.
	/// </summary>
	public virtual void  ShiftGears ()
	{
		int AppropriateGear;
		if (EngineRPM >= MaxEngineRPM) {
			AppropriateGear = CurrentGear;
			for (int i = 0; i < GearRatio.Length; i++) {
				if ((FrontRightWheel.rpm * GearRatio [i]) < MaxEngineRPM) {
					AppropriateGear = i;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
		if (EngineRPM <= MinEngineRPM) {
			AppropriateGear = CurrentGear;
			for (int j = GearRatio.Length - 1; j >= 0; j--) {
				if ((FrontRightWheel.rpm * GearRatio [j]) > MinEngineRPM) {
					AppropriateGear = j;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
	}
	
	/// <summary>
	/// The steering wheel square is a quarter of the screen width on each side, near the left edge,
	/// and pivot is its centre. On 1280 by 720 the rect starts at (25.6, 388.8) and is 320 wide,
	/// with the pivot at (185.6, 548.8).
	/// </summary>
	public virtual void  UpdateSettings ()
	{
		pos = new Vector2 (150, h - 150);
		rect = new Rect (0.02f * w, 0.54f * h, 0.25f * w, 0.25f * w);
		pivot = new Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
	}
	
	public virtual void  OnGUI ()
	{
		// showGUI uses Etimer before this pass computes it, so the clock text lags the count by
		// one GUI pass.
		showGUI ();
		// The displayed seconds are the allowed duration minus the elapsed count. With a duration
		// of 40 and elapsedTime 13, the timer shows "00:27".
		Etimer = (int)(timeDuration - elapsedTime);
	}
	
	/// <summary>
	/// Called from OnGUI on every pass while its dialog is up, since immediate-mode GUI draws and
	/// tests buttons on each call. firstStart stops its tweens from restarting.
	/// </summary>
	public virtual void  ShowDialog (eDialogs dialog)
	{
		CameraViewChanged = true;
		if (dialog == eDialogs.Success) {
			
			GUI.BeginGroup (GroupRect.rect);
			GUI.DrawTexture (DialogBoxRect.rect, TitleTexture);
			
			// Each button loads a scene: the main menu by name, the same level again by name, or
			// the next build index.
			if (GUI.Button (LevelsMenuRect.rect, string.Empty, LevelsButtonStyle)) {
				print("level complt home here");
				Application.LoadLevel ("MainMenu");
			}
			
			if (GUI.Button (RestartLevelRect.rect, string.Empty, RestartButtonStyle))
				Application.LoadLevel (Application.loadedLevelName);
			
			if (GUI.Button (NextLevelRect.rect, string.Empty, NextButtonStyle))
				Application.LoadLevel (Application.loadedLevel + 1);
			
			// All three active stars are drawn on every pass, and AnimateStar moves and scales
			// them into place.
			GUI.DrawTexture (Star1ActiveRect.rect, StarActive);
			GUI.DrawTexture (Star2ActiveRect.rect, StarActive);
			GUI.DrawTexture (Star3ActiveRect.rect, StarActive);
			
			GUI.EndGroup ();
		
			// firstStart is true while driving, so the slide-in tween starts once for each dialog
			// that appears.
			if (firstStart) {
				firstStart = false;
				// The group slides to the origin over one second with an overshooting ease, then
				// AnimateStar(1) starts the star chain.
				LeanTween.move (GroupRect, Vector2.zero, 1f, new object[]{"ease", LeanTweenType.easeOutBack, "onComplete", new Action<int>(AnimateStar), "onCompleteParam", 1});
			
			// Zero-duration tweens snap each active star to its start position. The 0.45w offset
			// centres its 0.9w-wide image on a point at 0.25w, 0.44w or 0.63w across and 0.4h
			// down.
			LeanTween.alpha (Star1ActiveRect, 0, 0, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.move (Star1ActiveRect, new Vector2 (0.25f * w - 0.45f * w, 0.4f * h - 0.45f * w), 0, new object[]{"ease", LeanTweenType.easeOutQuad});
			
			LeanTween.alpha (Star2ActiveRect, 0, 0, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.move (Star2ActiveRect, new Vector2 (0.44f * w - 0.45f * w, 0.4f * h - 0.45f * w), 0, new object[]{"ease", LeanTweenType.easeOutQuad});
			
			LeanTween.alpha (Star3ActiveRect, 0, 0, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.move (Star3ActiveRect, new Vector2 (0.63f * w - 0.45f * w, 0.4f * h - 0.45f * w), 0, new object[]{"ease", LeanTweenType.easeOutQuad});
			}
			
			// Restores full opacity in GUI.color after the success dialog.
			var guiColor = GUI.color;
			guiColor.a = 1;
			GUI.color = guiColor;
		} else if (dialog == eDialogs.Crashed) {
			
			GUI.BeginGroup (GroupRect.rect);
			// Crash and time-over share the failed board with two buttons: the main menu, and a
			// restart drawn in NextLevelFRect with the restart style.
			GUI.DrawTexture (DialogBoxFRect.rect, LevelFailedTexture);
			
			if (GUI.Button (LevelsMenuFRect.rect, string.Empty, LevelsButtonStyle))
				Application.LoadLevel ("MainMenu");
			
			if (GUI.Button (NextLevelFRect.rect, string.Empty, RestartButtonStyle))
				Application.LoadLevel (Application.loadedLevelName);
			
			GUI.EndGroup ();
			
			if (firstStart) {
				firstStart = false;
				// The failure dialogs also call AnimateStar(1) when the slide ends, and it reveals
				// a star only if score has reached 10.
				LeanTween.move (GroupRect, Vector2.zero, 1f, new object[]{"ease", LeanTweenType.easeOutBack, "onComplete", new Action<int>(AnimateStar), "onCompleteParam", 1});
			}
		} else if (dialog == eDialogs.TimeOver) {
			
			GUI.BeginGroup (GroupRect.rect);
			GUI.DrawTexture (DialogBoxFRect.rect, LevelFailedTexture);
			
			if (GUI.Button (LevelsMenuFRect.rect, string.Empty, LevelsButtonStyle))
				Application.LoadLevel ("MainMenu");
			
			if (GUI.Button (NextLevelFRect.rect, string.Empty, RestartButtonStyle))
				Application.LoadLevel (Application.loadedLevelName);
			
			GUI.EndGroup ();
					
			if (firstStart) {
				firstStart = false;
				LeanTween.move (GroupRect, Vector2.zero, 1f, new object[]{"ease", LeanTweenType.easeOutBack, "onComplete", new Action<int>(AnimateStar), "onCompleteParam", 1});
			}
		} else if (dialog == eDialogs.Paused) {
			
			GUI.BeginGroup (GroupRect.rect);
			GUI.DrawTexture (DialogBoxPRect.rect, LevelPausedTexture);
			
			if (GUI.Button (LevelsMenuPRect.rect, string.Empty, LevelsButtonStyle))
				Application.LoadLevel ("MainMenu");
			
			// On the pause board, the button in NextLevelPRect resumes, doing the same as Escape
			// in Update; the one in ResumePRect restarts the level.
			if (GUI.Button (NextLevelPRect.rect, string.Empty, ResumeButtonStyle)) {
				isPaused = false;
				CameraViewChanged = false;
				timeDuration += Time.timeSinceLevelLoad - timer;
			}
			
			if (GUI.Button (ResumePRect.rect, string.Empty, RestartButtonStyle))
				Application.LoadLevel (Application.loadedLevelName);
			
			GUI.EndGroup ();
			
			if (firstStart) {
				firstStart = false;
				LeanTween.move (GroupRect, Vector2.zero, 1f, new object[]{"ease", LeanTweenType.easeOutBack, "onComplete", new Action<int>(AnimateStar), "onCompleteParam", 1});
			}
		}
	}
	
	/// <summary>
	/// Each call advances the view from Normal to BirdView to Hud and back to Normal. Over a full
	/// cycle the pitch changes of -21.8, +90, -80 and +11.8 degrees sum to zero, and the mirror
	/// camera is on only in Hud.
	/// </summary>
	public virtual void  setCameraView ()
	{
		if (cameraCurrentView == eCameraAngles.Normal) {
			CameraViewChanged = true;
			
			CameraButtonStyle.normal.background = BirdViewTex;
			// All moves are local and applied in order, so swapping a rotate and a translate
			// changes where the camera ends up.
			transform.Find ("Main Camera").transform.Rotate (new Vector3 (-21.801410f, 0, 0));
			transform.Find ("Main Camera").transform.Translate (new Vector3 (0, 15, 10));
			transform.Find ("Main Camera").transform.Rotate (new Vector3 (90, 0, 0));
			
			cameraCurrentView = eCameraAngles.BirdView;
		} else if (cameraCurrentView == eCameraAngles.BirdView) {
			
			CameraButtonStyle.normal.background = HudViewTex;
			transform.Find ("Main Camera").transform.Rotate (new Vector3 (-80, 0, 0));
			transform.Find ("Main Camera").transform.Translate (new Vector3 (0, -15, 5.4f));
			cameraCurrentView = eCameraAngles.Hud;
			
			transform.Find ("MirrorCamera").gameObject.SetActive (true);
		} else if (cameraCurrentView == eCameraAngles.Hud) {
			
			CameraButtonStyle.normal.background = NormalViewTex;
			
			// This undoes the BirdView and Hud moves, so the camera is back at its Normal pose.
			transform.Find ("Main Camera").transform.Translate (new Vector3 (0, -1.508598f, -12.643355f));
			transform.Find ("Main Camera").transform.Rotate (new Vector3 (11.801410f, 0, 0));
			cameraCurrentView = eCameraAngles.Normal;
			CameraViewChanged = false;
			
			transform.Find ("MirrorCamera").gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Each step fades in, shrinks and moves one active star onto its resting rect over
	/// animationTime, 0.4 seconds, and the move's completion calls the next step. Steps 1 to 3 need
	/// 10, 30 and 50 seconds left, so 27 seconds left shows one star and the chain stops at step 2.
	/// </summary>
	public virtual void  AnimateStar (int anim)
	{
		if (anim == 1 && score >= 10) {
			LeanTween.alpha (Star1ActiveRect, 1, animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.scale (Star1ActiveRect, new Vector2 (Star1Rect.rect.width, Star1Rect.rect.height), animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.move (Star1ActiveRect, new Vector2 (Star1Rect.rect.x - 1, Star1Rect.rect.y - 2.2f), animationTime, new object[]{"ease", LeanTweenType.easeOutQuad, "onComplete", new Action<int>(AnimateStar), "onCompleteParam", 2});
		} else if (anim == 2 && score >= 30) {
			LeanTween.alpha (Star2ActiveRect, 1, animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.scale (Star2ActiveRect, new Vector2 (Star2Rect.rect.width, Star2Rect.rect.height), animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.move (Star2ActiveRect, new Vector2 (Star2Rect.rect.x - 1, Star2Rect.rect.y - 2.2f), animationTime, new object[]{"ease", LeanTweenType.easeOutQuad, "onComplete", new Action<int>(AnimateStar), "onCompleteParam", 3});
		} else if (anim == 3 && score >= 50) {
			LeanTween.alpha (Star3ActiveRect, 1, animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.scale (Star3ActiveRect, new Vector2 (Star3Rect.rect.width, Star3Rect.rect.height), animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
			LeanTween.move (Star3ActiveRect, new Vector2 (Star3Rect.rect.x - 1, Star3Rect.rect.y - 2.2f), animationTime, new object[]{"ease", LeanTweenType.easeOutQuad});
		}
	}
	
	/// <summary>
	/// Runs on every GUI pass. It handles the pause and camera buttons, advances the clock and
	/// picks a dialog, and while in play it draws the driving controls.
	/// </summary>
	public virtual void  showGUI ()
	{
		// The pause button sleeps the rigidbody here, and the pause branch below keeps calling
		// Sleep on each pass.
		if (GUI.Button (PausedRect.rect, string.Empty, PausedButtonStyle)) {
			isPaused = true;
			timer = elapsedTime;
			
			transform.GetComponent<Rigidbody>().Sleep();
		}
		if (GUI.Button (CameraRect.rect, string.Empty, CameraButtonStyle))
			setCameraView ();
		
		// A Time.timeSinceLevelLoad of 12.4 gives an elapsedTime of 13.
		if (!isCrashed && !levelCompleted && !isPaused)
			elapsedTime = (int)(Time.timeSinceLevelLoad+1);
		
		// Once elapsedTime reaches timeDuration, timeOver is set and nothing here clears it, so
		// the clock text stops updating.
		if(elapsedTime < timeDuration)
		{
			Timee.text=(Etimer/60).ToString("00")+":"+(Etimer%60).ToString("00");
		}
		else
		{
			timeOver=true;
			if (isDeathAds) {
				isDeathAds = false;
			}	
		}
		
		if(timeOver && !isCrashed && !levelCompleted)
		{
			transform.GetComponent<Rigidbody>().Sleep();
			ShowDialog(eDialogs.TimeOver);
		}
		
		
		
		if(isCrashed && !timeOver && !levelCompleted)
		{	
			transform.GetComponent<Rigidbody>().Sleep();
			ShowDialog(eDialogs.Crashed);
		}
		
		if(isPaused && !timeOver && !levelCompleted && !isCrashed)
		{		
			transform.GetComponent<Rigidbody>().Sleep();
			ShowDialog(eDialogs.Paused);
		}
		
		// The three terms reduce to levelCompleted together with a crash, a time-out or no pause.
		// Completion therefore wins over a crash or time-out, but an open pause board with neither
		// holds it back.
		if((levelCompleted && !isCrashed && !timeOver && !isPaused)|| (levelCompleted && isCrashed)||(levelCompleted && timeOver))
		{	
			transform.GetComponent<Rigidbody>().Sleep();
			// Score is the seconds left: 40 minus 13 gives 27. On every pass while this dialog
			// shows, it is saved under the scene name and the next level is unlocked under
			// "LockedLevel" plus the next build index.
			score = (int)(timeDuration - elapsedTime);	
			PlayerPrefs.SetInt (Application.loadedLevelName,score);
			PlayerPrefs.SetInt ("LockedLevel" + (Application.loadedLevel + 1), 1);
			PlayerPrefs.Save ();
			
			ShowDialog(eDialogs.Success);
		}
		
		// Recomputes the steering rect and pivot before the wheel is drawn.
		UpdateSettings();
		// Driving controls are drawn only in play, and this pass re-arms firstStart for the next
		// dialog.
		if (!levelCompleted && !isCrashed && !timeOver && !isPaused) {
			firstStart = true;
			
			if (ForwardButtonPressed)
				GUI.DrawTexture (btnForwardRect, ForwardButtonActiveText);
			else
				GUI.DrawTexture (btnForwardRect, ForwardButtonNormalText);

			// The BackLights object follows the brake button state.
			if (BrakeButtonPressed) {
				BrakeIndicators.SetActive(true);
				GUI.DrawTexture (btnBrakeRect, BrakeButtonActiveText);
			}
			else {
				BrakeIndicators.SetActive(false);
				GUI.DrawTexture (btnBrakeRect, BrakeButtonNormalText);
			}


			// isParkingGear only chooses the toggle image; both branches set the gear index to 0.
			if (isParkingGear) {
				CurrentGear = 0;
				GUI.DrawTexture (tglbtnParkingRect, ParkingToggleBtn);
			}
			else {
                CurrentGear = 0;
                GUI.DrawTexture (tglbtnParkingRect, ReverseToggleBtn);
			}
			
			// RotateAroundPivot changes GUI.matrix, so the wheel texture drawn next is turned by
			// rotAngle degrees about its centre.
			GUIUtility.RotateAroundPivot(rotAngle,pivot);
			Matrix4x4 matrixBackup = GUI.matrix;
			GUI.DrawTexture (rect, steeringTexture);
			GUI.matrix = matrixBackup;
		}
	}

	/// <summary>
	/// Registers the tracker in both the list and the lookup so Update can find it by fingerId. It
	/// also writes a log entry at error level.
	/// </summary>
	public virtual TouchTracker BeginTracking(Touch touch)
	{
		TouchTracker tracker = new TouchTracker(touch, transform);
		trackers.Add(tracker);
		trackerLookup[touch.fingerId] = tracker;

		Debug.LogError("BeginTrack");
		return tracker;
	}

	/// <summary>
	/// The lookup entry is set to null rather than removed, and lookups treat null like an unknown
	/// finger.
	/// </summary>
	public virtual void EndTracking (TouchTracker tracker)
	{
		tracker.End ();
		trackers.Remove (tracker);
		trackerLookup[tracker.fingerId] = null;
	}

	/// <summary>
	/// Integer division of the shorter screen side: 720 divided by 20 gives 36.
	/// </summary>
	public virtual int GetFontSize(int Ratio)
	{
		return Mathf.Min(Screen.width,Screen.height)/Ratio;
	}

	/// <summary>
	/// Sets defaults before serialized inspector values are applied. timeDuration's 90 is what any
	/// level outside Start's table keeps.
	/// </summary>
	public Car_Script ()
	{
		EngineTorque = 800f;
		MaxEngineRPM = 3000f;
		MinEngineRPM = 1000f;
		isParkingGear = true;
		size = new Vector2 (280,280);
		timeDuration = 90;
		trackers = new ArrayList();
		trackerLookup = new Hashtable();
		firstStart = true;
		animationTime = 0.4f;
		cameraCurrentView = eCameraAngles.Normal;
		maximumAngle = 500f;
		deltaPivot = Vector2.zero;
		wheelFreeSpeed = 300f;
		isDeathAds=true;
	}
}
