// The start: does the Unity player's part for the game's scripts. It holds the build's scene list,
// builds each scene's objects with their components and inspector values, runs the engine
// stand-in's frame loop, and takes typed commands for input (shared/DESIGN.md lists them).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
	/// <summary>
	/// Index 0 is MainMenu, 1 to 24 are the level scenes named "1" to "24", 25 is LevelsMenu and 26
	/// LevelSelection, 27 in all; Build picks each scene's objects by these same indices.
	/// </summary>
	static readonly string[] Scenes = new[] { "MainMenu" }
		.Concat(Enumerable.Range(1, 24).Select(n => n.ToString())).Concat(new[] { "LevelsMenu", "LevelSelection" }).ToArray();

	/// <summary>
	/// Reads one command per line until input ends or Engine.quit is set; a command that throws
	/// prints "cannot: " with its message, and the loop goes on with the next line.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("cannot: " + e.Message);
			}
		}
	}

	/// <summary>
	/// The scene list and the builder must be set before Load, which reads scenes[index] and calls
	/// build; the closing frame gives the menu its first Update and OnGUI.
	/// </summary>
	public static void Start()
	{
		Engine.scenes = Scenes;
		Engine.build = Build;
		Engine.quit = false;
		Engine.Load(0);
		Engine.Frame();
	}

	public static void Run(string line)
	{
		// Runs of spaces split as one, so a blank line gives no words, FirstOrDefault yields null
		// and nothing happens.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Invariant culture, so "0.5" reads the same whatever the machine's locale.
		float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
		switch (word.FirstOrDefault())
		{
			case null: break;
			case "frames": Frames(word.Length > 1 ? int.Parse(word[1]) : 1); break;
			// Seconds become whole frames of Engine.step: "wait 0.5" is 0.5 / 0.02 = 25 frames.
			case "wait": Frames((int)Math.Round(Number(1) / Engine.step)); break;
			case "click":
				// Only one frame runs, and Engine.Frame clears the click after its GUI pass, so a
				// click that no button takes is lost.
				Engine.click = new Vector2(Number(1), Number(2));
				Engine.Frame();
				break;
			case "touch":
				int id = int.Parse(word[1]);
				// A finger seen in an earlier frame becomes Moved; a new one, or one set again
				// before any frame ran, stays Began. No frame runs here, so several fingers can be
				// placed before "frames".
				bool down = Engine.fingers.TryGetValue(id, out Touch finger) && finger.phase != TouchPhase.Began;
				Engine.fingers[id] = new Touch { fingerId = id, position = new Vector2(Number(2), Number(3)), phase = down ? TouchPhase.Moved : TouchPhase.Began };
				break;
			case "release":
				// An unknown id throws and Main reports it; Touch is a struct, so the changed copy
				// has to be written back below.
				finger = Engine.fingers[int.Parse(word[1])];
				finger.phase = TouchPhase.Ended;
				Engine.fingers[finger.fingerId] = finger;
				break;
			case "key":
				// Only names of KeyCode parse; the key lasts for this one frame, since Frame
				// clears keys.
				Engine.keys.Add(Enum.Parse<KeyCode>(word[1]));
				Engine.Frame();
				break;
			case "send":
				// Words are the object, the message and an optional other object for the
				// Collision; if the first object is absent or inactive, Find returns null and the
				// command fails.
				var hit = word.Length > 3 ? new Collision { gameObject = GameObject.Find(word[3]) } : null;
				foreach (var behaviour in GameObject.Find(word[1]).components.OfType<MonoBehaviour>())
					Engine.Send(behaviour, word[2], hit);
				break;
			case "move": GameObject.Find(word[1]).transform.position = new Vector3(Number(2), Number(3), Number(4)); break;
			case "rpm":
				// Engine.objects holds inactive objects too, so every WheelCollider in the scene
				// gets the rpm.
				foreach (var wheel in Engine.objects.Select(o => o.GetComponent<WheelCollider>()).Where(w => w != null))
					wheel.rpm = Number(1);
				break;
			// A number loads by index; any other word is looked up by name in Scenes.
			case "load": Engine.Load(int.TryParse(word[1], out int index) ? index : Array.IndexOf(Scenes, word[1])); break;
			case "screen": PrintScreen(); break;
			case "inspect": Inspect(GameObject.Find(word[1])); break;
			case "prefs":
				foreach (var pref in Engine.prefs)
					Console.WriteLine($"{pref.Key} = {pref.Value}");
				break;
			case "quit": Engine.quit = true; break;
			default: Console.WriteLine("unknown command: " + word[0]); break;
		}
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.quit; i++)
			Engine.Frame();
	}

	/// <summary>
	/// First what the last GUI pass recorded, then the GUITexture and GUIText components of active
	/// objects, which no GUI call records.
	/// </summary>
	static void PrintScreen()
	{
		foreach (var drawn in Engine.drawn)
			Console.WriteLine(drawn);
		foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
		{
			if (o.GetComponent<GUITexture>() is GUITexture texture)
				Console.WriteLine($"guitexture {o.name} {texture.texture?.name ?? "-"} {texture.pixelInset}");
			if (o.GetComponent<GUIText>() is GUIText text)
				Console.WriteLine($"guitext {o.name} \"{text.text}\"");
		}
	}

	/// <summary>
	/// If Find misses, o is null and the first line throws. Public fields and properties come by
	/// reflection, inherited ones included.
	/// </summary>
	static void Inspect(GameObject o)
	{
		Console.WriteLine($"{o.name} activeSelf {o.activeSelf}");
		foreach (var component in o.components)
		{
			Console.WriteLine(component.GetType().Name);
			foreach (var field in component.GetType().GetFields())
				Console.WriteLine($"  {field.Name}: {Show(field.GetValue(component))}");
			// Indexed properties are left out, because GetValue with no index arguments would
			// throw for them.
			foreach (var property in component.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
				Console.WriteLine($"  {property.Name}: {Show(property.GetValue(component))}");
		}
	}

	/// <summary>
	/// Arrays print element by element, as with the six gear ratios; null prints as "null".
	/// </summary>
	static string Show(object value) =>
		value is Array array ? "[" + string.Join(", ", array.Cast<object>()) + "]" : value?.ToString() ?? "null";

	// The scenes of the build, with the objects, names and inspector values that the scripts use.
	static void Build(int index)
	{
		// Any index above 25 builds the LevelSelection scene.
		if (index == 0)
			MainMenu();
		else if (index <= 24)
			Level(index);
		else if (index == 25)
			LevelsMenu();
		else
			new GameObject("LevelSelection").AddComponent<LevelSelection>();
	}

	/// <summary>
	/// Setting the parent links the child into the Transform tree, so activeInHierarchy and
	/// Transform.Find follow it.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Returned front-left, front-right, back-left, back-right; the callers' tuple assignments rely
	/// on this order.
	/// </summary>
	static WheelCollider[] Wheels(GameObject car) =>
		new[] { "FrontLeftWheel", "FrontRightWheel", "BackLeftWheel", "BackRightWheel" }.Select(n => Child(car, n).AddComponent<WheelCollider>()).ToArray();

	static void MainMenu()
	{
		var menu = new GameObject("Menu").AddComponent<Menu_main>();
		var car = new GameObject("Car");
		var wheels = Wheels(car);
		(menu.FrontLeftWheel, menu.FrontRightWheel, menu.BackLeftWheel, menu.BackRightWheel) = (wheels[0], wheels[1], wheels[2], wheels[3]);
		var indicators = Child(car, "Indicators");
		foreach (string name in new[] { "LeftIndicator", "RightIndicator", "BackLeftIndicator", "BackRightIndicator", "LeftSideIndicator", "RightSideIndicator" })
			Child(indicators, name).AddComponent<Light>();
		foreach (string name in new[] { "Play", "Quit" })
		{
			var item = new GameObject(name);
			item.AddComponent<Renderer>();
			item.AddComponent<MenuControl>().isQuit = name == "Quit";
		}
	}

	static void Level(int number)
	{
		var car = new GameObject("Car");
		car.AddComponent<Rigidbody>();
		car.AddComponent<AudioSource>();
		var script = car.AddComponent<Car_Script>();
		Child(car, "Main Camera").AddComponent<Camera>();
		Child(car, "MirrorCamera").AddComponent<Camera>();
		var wheels = Wheels(car);
		(script.FrontLeftWheel, script.FrontRightWheel, script.BackLeftWheel, script.BackRightWheel) = (wheels[0], wheels[1], wheels[2], wheels[3]);
		script.GearRatio = new[] { 4.31f, 2.71f, 1.88f, 1.41f, 1.13f, 0.93f };
		// Resources.Load gives null when no such file is in Resources, and the cast keeps it null.
		script.Star = (Texture2D)Resources.Load("off-stars");
		script.StarActive = (Texture2D)Resources.Load("on-stars");
		// These bare objects hold only a Transform; GameObject.Find by their names returns them.
		new GameObject("BackLights");
		new GameObject("StartEngineAudioSource").AddComponent<AudioSource>();
		script.Chances = new GameObject("Chances").AddComponent<GUITexture>();
		script.TimeTexture = new GameObject("TimeBar").AddComponent<GUITexture>();
		script.level = new GameObject("LevelBadge").AddComponent<GUITexture>();
		script.Timee = new GameObject("Timer").AddComponent<GUIText>();
		script.level_No = new GameObject("LevelNumber").AddComponent<GUIText>();
		script.level_No.text = number.ToString();
		new GameObject("RedBlock");
		new GameObject("win");
		new GameObject("ParkingAreaPlane");
	}

	static void LevelsMenu()
	{
		var menu = new GameObject("LevelsMenu");
		menu.AddComponent<LevelsMenuScript>().gui_Texture = menu.AddComponent<GUITexture>();
		new GameObject("ProgressBar").AddComponent<Renderer>();
		var animation = new GameObject("LevelAnimation");
		animation.AddComponent<Renderer>();
		var frames = animation.AddComponent<LevelAnimation>();
		// Ten frames per second, looping over three 1x1 textures named frame1 to frame3.
		frames.FPS = 10;
		frames.Loop = true;
		frames.frames = Enumerable.Range(1, 3).Select(n => new Texture2D(1, 1) { name = "frame" + n }).ToArray();
	}
}
