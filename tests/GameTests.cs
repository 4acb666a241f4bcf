/*
 * Tests that play the game through the player's text commands and check what the engine drew,
 * printed, stored or loaded. Play resets saved prefs and touches, starts the player, loads a scene
 * and runs commands. Run sends each command to Player.Run in turn. The other helpers read objects
 * by name, look up drawn items, or gather one component type from every object. The tests share
 * static engine state and swap the console writer, so the assembly attribute stops them from
 * running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static System.FormattableString;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job of the game, played through the player's scenes, its frame loop and its typed input.
public class GameTests
{
	/// <summary>
	/// Collects console output: the store test reads its OpenURL lines and the animation test
	/// checks that no exception text was printed. A second Play in the same test appends to the
	/// same writer.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	// A new run with no saved progress and no finger down, at the scene given.
	void Play(string scene, params string[] commands)
	{
		// Redirected before the player starts, so that output from startup is captured too.
		Console.SetOut(output);
		// Cleared on every Play, so progress won on one run, or in an earlier test, is not carried
		// into the next one.
		Engine.prefs.Clear();
		Engine.fingers.Clear();
		Player.Start();
		Run("load " + scene);
		Run(commands);
	}

	static void Run(params string[] commands)
	{
		foreach (string command in commands)
			Player.Run(command);
	}

	/// <summary>
	/// Finds the first object with that name, so the name must be unique in the loaded scene for
	/// the test to read the right component.
	/// </summary>
	static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

	static bool Shows(string name) => Engine.drawn.Any(d => d.name == name);

	/// <summary>
	/// Keeps the order of Engine.objects and drops the objects that lack the component, so index 0
	/// is the first object that has one.
	/// </summary>
	static T[] All<T>() where T : Component => Engine.objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

	[Fact]
	public void AboutOpensTheAboutWindowAndItsBackButtonClosesIt()
	{
		Play("MainMenu", "frames");
		// The main menu draws five buttons, and the about window adds two more while it is open.
		Assert.Equal(5, Engine.drawn.Count(d => d.what == "button"));
		Run("click 1000 210");
		Assert.Equal(7, Engine.drawn.Count(d => d.what == "button"));
		Run("click 80 680");
		Assert.Equal(5, Engine.drawn.Count(d => d.what == "button"));
	}

	[Fact]
	public void RateAndMoreAppsOpenTheirStorePagesAndExitQuits()
	{
		Play("MainMenu", "click 1000 320", "click 1000 430", "click 1000 210", "click 900 590", "click 1000 530");
		// Three URLs are expected from the five clicks: the first is a store details page and the
		// other two are the developer page.
		string[] urls = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL ")).ToArray();
		Assert.Equal(3, urls.Length);
		Assert.StartsWith("OpenURL market://details?id=", urls[0]);
		Assert.All(urls.Skip(1), url => Assert.StartsWith("OpenURL https://play.google.com/store/apps/developer?id=", url));
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PlayOpensTheLevelSelection()
	{
		Play("MainMenu", "click 1000 100");
		Assert.Equal(25, Application.loadedLevel);
	}

	[Fact]
	public void TheDemoCarsIndicatorsBlinkOnceASecond()
	{
		Play("MainMenu");
		var lights = All<Light>();
		var values = new List<float>();
		// Over 160 frames every light must match the first one, and the first light must take only
		// the values 0 and 6.
		for (int frame = 0; frame < 160; frame++)
		{
			Run("frames");
			Assert.All(lights, light => Assert.Equal(lights[0].intensity, light.intensity));
			values.Add(lights[0].intensity);
		}
		Assert.Equal(new[] { 0f, 6f }, values.Distinct().Order());
		var changes = Enumerable.Range(1, values.Count - 1).Where(i => values[i] != values[i - 1]).ToList();
		Assert.Equal(3, changes.Count);
		// Three changes give two gaps, and each gap multiplied by Engine.step must come to between
		// 1 and 1.05 seconds.
		Assert.All(changes.Zip(changes.Skip(1), (a, b) => b - a), frames => Assert.InRange(frames * Engine.step, 1, 1.05f));
	}

	[Fact]
	public void TheDemoCarTurnsAroundAtEachEndOfItsRun()
	{
		// Placing the car at z = -1 makes the first wheel drive forward with torque 2 and steer 15
		// while every wheel brakes. After 2 seconds the brakes are released. At z = 1 both signs
		// are reversed.
		Play("MainMenu", "move Car 0 0 -1", "frames 2");
		var wheels = All<WheelCollider>();
		Assert.Equal(2, wheels[0].motorTorque);
		Assert.Equal(15, wheels[0].steerAngle);
		Assert.All(wheels, wheel => Assert.Equal(1000, wheel.brakeTorque));
		Run("wait 2");
		Assert.All(wheels, wheel => Assert.Equal(0, wheel.brakeTorque));
		Run("move Car 0 0 1", "frames 2");
		Assert.Equal(-2, wheels[0].motorTorque);
		Assert.Equal(-15, wheels[0].steerAngle);
	}

	[Fact]
	public void MenuItemsTurnRedUnderThePointerAndPlayOrQuit()
	{
		Play("MainMenu", "send Play OnMouseEnter");
		var material = Get<Renderer>("Play").material;
		Assert.Equal(Color.red, material.color);
		Run("send Play OnMouseExit");
		Assert.Equal(Color.white, material.color);
		Run("send Play OnMouseDown", "frames");
		Assert.Equal(1, Application.loadedLevel);
		Run("load MainMenu", "send Quit OnMouseDown");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void TheLevelsMenuOpensUnlockedLevelsTurnsItsPagesAndGoesBack()
	{
		// Clicking at (500, 190) does not leave the scene, so the level index stays 25. The arrow
		// at (1160, 610) turns to the second page and the one at (140, 610) turns back. On the
		// second page Escape returns to the first page, and on the first page it goes to the main
		// menu.
		Play("LevelsMenu", "frames", "click 500 190");
		Assert.Equal(25, Application.loadedLevel);
		Run("click 1160 610");
		Assert.True(Shows("arrow"));
		Assert.False(Shows("1"));
		Run("click 140 610");
		Assert.True(Shows("1"));
		Assert.False(Shows("arrow"));
		Run("click 1160 610", "key Escape");
		Assert.True(Shows("1"));
		Run("key Escape");
		Assert.Equal(0, Application.loadedLevel);
		Run("load LevelsMenu", "click 100 80");
		Assert.Equal(0, Application.loadedLevel);
		Run("load LevelsMenu", "click 250 190");
		Assert.True(Shows("loading"));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void StartLevelLoadsTheLevelAndShowsItsProgress()
	{
		Play("LevelsMenu");
		var material = Get<Renderer>("ProgressBar").material;
		var menu = Get<LevelsMenuScript>("LevelsMenu");
		// The coroutine is started directly, without a click. After five frames level 3 is loaded
		// and the bar's _Progress is between 0.1 and 1.
		menu.StartCoroutine(menu.startLevel(3));
		Run("frames 5");
		Assert.Equal(3, Application.loadedLevel);
		Assert.InRange(material.floats["_Progress"], 0.1f, 1);
	}

	[Fact]
	public void ALoopingLevelAnimationShowsItsFramesInTurnAtItsFPS()
	{
		Play("LevelsMenu");
		var renderer = Get<Renderer>("LevelAnimation");
		var shown = new List<string>();
		for (int frame = 0; frame < 50; frame++)
		{
			Run("frames");
			// A name is recorded only when it differs from the last one recorded, so the list
			// holds the order of changes rather than one entry per frame.
			if (renderer.material.mainTexture?.name is string name && name != shown.LastOrDefault())
				shown.Add(name);
		}
		Assert.Equal(new[] { "frame1", "frame2", "frame3", "frame1", "frame2", "frame3", "frame1", "frame2", "frame3", "frame1" }, shown);
	}

	[Fact]
	public void ANonLoopingLevelAnimationStopsOnItsLastFrame()
	{
		Play("LevelsMenu");
		var animation = Get<LevelAnimation>("LevelAnimation");
		animation.Loop = false;
		Run("wait 1");
		Assert.Same(animation.frames.Last(), Get<Renderer>("LevelAnimation").material.mainTexture);
		// The animation has run past its last frame, and it must have kept that frame without
		// throwing.
		Assert.DoesNotContain("Exception", output.ToString());
	}

	[Fact]
	public void LevelSelectionOpensTheLevelsThatWereWon()
	{
		Play("1", "send Car OnCollisionEnter win", "frames", "load LevelSelection", "frames");
		var levels = Engine.drawn.Where(d => d.what == "button").ToArray();
		Assert.Equal(new[] { "unlocked", "unlocked", "locked" }, levels.Take(3).Select(d => d.name));
		// Clicking 10 pixels inside the second button opens level 2. Invariant keeps the
		// coordinates free of culture-specific decimal commas.
		Run(Invariant($"click {levels[1].rect.x + 10} {levels[1].rect.y + 10}"));
		Assert.Equal("2", Application.loadedLevelName);
	}

	[Fact]
	public void ALevelStartsWithItsOwnTimeLimitAndThreeChances()
	{
		Play("1", "wait 4.5");
		Assert.Equal("00:35", Get<GUIText>("Timer").text);
		Assert.Equal("three", Get<GUITexture>("Chances").texture.name);
		Play("22", "wait 4.5");
		Assert.Equal("01:39", Get<GUIText>("Timer").text);
	}

	[Fact]
	public void ThePedalsDriveAndBrakeAndTheWheelSteers()
	{
		Play("1", "touch 1 1190 100", "frames 2");
		var wheels = All<WheelCollider>();
		Assert.True(wheels[0].motorTorque > 0);
		Run("touch 2 1190 380", "frames", "release 2", "frames 2");
		Assert.True(wheels[0].motorTorque < 0);
		// Finger 1 drives at (1190, 100) and finger 2 reverses at (1190, 380). Finger 3 at (1020,
		// 80) brakes every wheel and turns on the back lights.
		Run("release 1", "touch 3 1020 80", "frames 2");
		Assert.All(wheels, wheel => Assert.Equal(1000, wheel.brakeTorque));
		Assert.True(Engine.objects.Find(o => o.name == "BackLights").activeSelf);
		Run("release 3");
		// Round the wheel's centre clockwise, twice: the wheel turns until its maximum angle.
		for (int degrees = 5; degrees <= 725; degrees += 10)
		{
			double radians = degrees * Math.PI / 180;
			// Points lie 100 pixels from (185.6, 171.2). The angle runs from 5 to 725 degrees in
			// steps of 10, which gives 73 touches and two full turns.
			Run(Invariant($"touch 4 {185.6 + 100 * Math.Sin(radians)} {171.2 + 100 * Math.Cos(radians)}"), "frames");
		}
		Run("frames 2");
		// The expected angle is 15 * maximumAngle / 125. For example, a maximumAngle of 125 gives
		// a steer angle of 15.
		Assert.Equal(15 * Get<Car_Script>("Car").maximumAngle / 125, wheels[0].steerAngle);
		Run("release 4", "wait 2");
		Assert.Equal(0, wheels[0].steerAngle);
	}

	[Fact]
	public void AtHighWheelRpmTheGearChangesAndThePitchStaysAtTwoOrBelow()
	{
		Play("1", "touch 1 1190 100", "rpm 1000", "frames 2");
		float ratio = Get<Car_Script>("Car").EngineTorque / All<WheelCollider>()[0].motorTorque;
		// The ratio is the engine torque divided by the wheel torque. The second condition is the
		// tighter one, because at 1000 rpm it requires a ratio below 3.
		Assert.True(ratio < 4.31f && 1000 * ratio < 3000, "gear ratio " + ratio);
		Assert.InRange(Get<AudioSource>("Car").pitch, 1, 2);
	}

	[Fact]
	public void RedBlocksCostAChanceEachAndTheThirdFailsTheLevel()
	{
		// Two hits in a row cost only one chance, and later hits 1.6 seconds apart each cost one.
		// The third lost chance fails the level.
		Play("1", "wait 2", "send Car OnCollisionEnter RedBlock", "send Car OnCollisionEnter RedBlock");
		var chances = Get<GUITexture>("Chances");
		Assert.Equal("two", chances.texture.name);
		Run("wait 1.6", "send Car OnCollisionEnter RedBlock");
		Assert.Equal("one", chances.texture.name);
		Run("wait 1.6", "send Car OnCollisionEnter RedBlock", "wait 1.1");
		Assert.Equal("zero", chances.texture.name);
		Assert.True(Shows("levelFail"));
		Run("click 630 318");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("three", Get<GUITexture>("Chances").texture.name);
	}

	[Fact]
	public void WinningSavesTheTimeLeftOpensTheNextLevelAndShowsStarsForTheScore()
	{
		// Counts the stars drawn fully opaque and narrower than 100 pixels.
		int Stars() => Engine.drawn.Count(d => d.name == "on-stars" && d.alpha == 1 && d.rect.width < 100);
		Play("22", "wait 0.5", "send Car OnCollisionEnter win", "wait 2.5");
		Assert.True(Shows("levelComp"));
		// Level 22 shows 01:39 after 4.5 seconds. A win after 0.5 seconds leaves 103, and that is
		// saved under the level's name.
		Assert.Equal(103, Engine.prefs["22"]);
		Assert.Equal(1, Engine.prefs["LockedLevel23"]);
		Assert.Equal(3, Stars());
		Run("click 630 360");
		Assert.Equal(23, Application.loadedLevel);
		// A pause that was resumed before the win leaves the stars to hide and animate as well.
		Play("22", "click 50 60", "wait 1.5", "click 630 290", "send Car OnCollisionEnter win", "wait 2.5");
		Assert.Equal(3, Stars());
		Play("1", "wait 15.5", "send Car OnCollisionEnter win", "wait 2.5");
		// Level 1 shows 00:35 after 4.5 seconds. A win at 15.5 seconds therefore leaves 24.
		Assert.Equal(24, Engine.prefs["1"]);
		Assert.Equal(1, Stars());
	}

	[Fact]
	public void WhenTheTimeRunsOutTheLevelFailsAndHomeGoesToTheMainMenu()
	{
		// Level 1 starts with about 39.5 seconds, so at 38 seconds it has not failed yet but by 41
		// seconds it has.
		Play("1", "wait 38");
		Assert.False(Shows("levelFail"));
		Run("wait 3");
		Assert.True(Shows("levelFail"));
		Run("click 630 440");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void PauseShowsItsDialogAndResumeAddsThePausedTimeToTheLimit()
	{
		Play("1", "wait 2.5", "click 50 60", "wait 10");
		Assert.True(Shows("pauseBoard"));
		Run("click 630 290", "wait 0.5");
		Assert.False(Shows("pauseBoard"));
		// The timer matches the unpaused 00:35 at 4.5 seconds of play, which shows that the 10
		// paused seconds were added to the limit.
		Assert.Equal("00:35", Get<GUIText>("Timer").text);
		Run("key Escape");
		Assert.True(Shows("pauseBoard"));
		Run("key Escape");
		Assert.False(Shows("pauseBoard"));
	}

	[Fact]
	public void TheCameraButtonCyclesTheViewsAndTheMirrorIsOnInHudAlone()
	{
		Play("1", "frames");
		var car = GameObject.Find("Car").transform;
		var mirror = car.Find("MirrorCamera").gameObject;
		var camera = car.Find("Main Camera");
		var (position, forward, up) = (camera.position, camera.forward, camera.up);
		foreach (var (icon, mirrored) in new[] { ("topView", false), ("steerView", true), ("backView", false) })
		{
			Run("click 1200 60");
			Assert.True(Shows(icon));
			Assert.Equal(mirrored, mirror.activeSelf);
		}
		// Back in the normal view, the camera is where it started and faces the same way.
		float Off(Vector3 now, Vector3 before) => (now + before * -1).magnitude;
		Assert.InRange(Off(camera.position, position) + Off(camera.forward, forward) + Off(camera.up, up), 0, 0.001f);
	}
}
