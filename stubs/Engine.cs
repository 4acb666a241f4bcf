// Stand-in for the Unity engine, part two: the frame loop that the Unity player runs (scenes,
// Awake/Start/Update/OnGUI, coroutines, input) and the immediate-mode GUI, which draws nothing but
// records what it would draw. The player program gives it the scene list and drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// One texture, button or label that a GUI pass drew, at its place on the screen.
	public class Drawn
	{
		public string what, name;
		public Rect rect;
		public float angle, alpha;
		public override string ToString() => $"{what} {name} {rect}" + (angle != 0 ? $" turned {angle:0.#}" : "") + (alpha < 1 ? $" alpha {alpha:0.##}" : "");
	}

	public static class Engine
	{
		public const float step = 0.02f;
		public static string[] scenes;
		public static Action<int> build;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<Drawn> drawn = new List<Drawn>();
		public static readonly SortedDictionary<string, int> prefs = new SortedDictionary<string, int>();
		public static readonly Dictionary<int, Touch> fingers = new Dictionary<int, Touch>();
		public static readonly List<KeyCode> keys = new List<KeyCode>();
		public static Vector2? click;
		public static bool quit;
		internal static double time, levelStart;
		internal static int? next;
		internal static AsyncOperation loading;
		static int frame;
		static readonly List<(IEnumerator body, int frame, double at)> routines = new List<(IEnumerator, int, double)>();

		// Every object of the old scene goes with its coroutines, and the new one is built and started.
		public static void Load(int index)
		{
			objects.Clear();
			routines.Clear();
			next = null;
			loading = null;
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index];
			levelStart = time;
			Console.WriteLine($"Loaded scene {index} {scenes[index]}");
			build(index);
			StartNew();
		}

		public static void Frame()
		{
			time = ++frame * (double)step;
			StartNew();
			Input.touches = fingers.Values.ToArray();
			foreach (var behaviour in Behaviours())
				if (behaviour.gameObject.activeInHierarchy)
					Send(behaviour, "Update");
			foreach (var routine in routines.ToList())
				if (routine.frame < frame && time >= routine.at - 1e-6 && routines.Remove(routine))
					Run(routine.body);
			// A click is a GUI event of its own, followed by the repaint that is recorded.
			bool clicked = click != null;
			OnGUI();
			click = null;
			if (clicked)
				OnGUI();
			keys.Clear();
			foreach (var touch in fingers.Values.ToList())
				if (touch.phase == TouchPhase.Ended)
					fingers.Remove(touch.fingerId);
				else
					fingers[touch.fingerId] = new Touch { fingerId = touch.fingerId, position = touch.position, phase = TouchPhase.Stationary };
			if (loading != null && (loading.progress = Math.Min(1, loading.progress + 0.25f)) == 1)
			{
				loading.isDone = true;
				next = loading.level;
			}
			if (next is int index)
				Load(index);
		}

		// Calls a script's method by name, as Unity sends its messages; an exception is logged.
		public static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message);
			try
			{
				method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine(e.InnerException);
			}
		}

		// Runs a coroutine to its next yield: null resumes it the next frame, WaitForSeconds after that much time.
		internal static void Run(IEnumerator body)
		{
			try
			{
				if (body.MoveNext())
					routines.Add((body, frame, body.Current is WaitForSeconds wait ? time + wait.seconds : 0));
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}

		// The behaviours on active objects that have run Start, or that have not yet.
		static List<MonoBehaviour> Behaviours(bool started = true) =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.started == started).ToList();

		// Awake, then Start, of each behaviour on an active object that has not run them yet.
		static void StartNew()
		{
			var fresh = Behaviours(false);
			fresh.ForEach(b => b.started = true);
			fresh.ForEach(b => Send(b, "Awake"));
			fresh.ForEach(b => Send(b, "Start"));
		}

		static void OnGUI()
		{
			drawn.Clear();
			foreach (var behaviour in Behaviours())
			{
				GUI.matrix = Matrix4x4.identity;
				GUI.color = Color.white;
				GUI.groups.Clear();
				Send(behaviour, "OnGUI");
			}
		}
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static readonly Stack<Vector2> groups = new Stack<Vector2>();

		public static void BeginGroup(Rect position)
		{
			Rect onScreen = Place(position);
			groups.Push(new Vector2(onScreen.x, onScreen.y));
		}
		public static void EndGroup() { groups.Pop(); }
		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null)
				Record("texture", image.name, position);
		}
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, position); }
		// True when the frame's click falls inside; the first such button takes the click.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect onScreen = Record("button", style.normal.background?.name ?? "-", position);
			if (Engine.click is Vector2 click && onScreen.Contains(click))
			{
				Engine.click = null;
				return true;
			}
			return false;
		}

		static Rect Place(Rect position)
		{
			if (groups.Count > 0)
			{
				position.x += groups.Peek().x;
				position.y += groups.Peek().y;
			}
			return position;
		}
		static Rect Record(string what, string name, Rect position)
		{
			Rect onScreen = Place(position);
			Engine.drawn.Add(new Drawn { what = what, name = name, rect = onScreen, angle = matrix.angle, alpha = color.a });
			return onScreen;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { GUI.matrix = Matrix4x4.Turn(angle, pivotPoint) * GUI.matrix; }
	}
}
