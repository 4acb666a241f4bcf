// Stand-in for the Unity engine, which is not to be had here: only the types and members that the
// game's scripts in src/ and the LeanTween replacement call. No physics, sound or drawing: the
// components keep the values that the scripts set. Engine.cs holds the frame loop and the GUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 up => new Vector2(0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static float Angle(Vector2 from, Vector2 to)
		{
			float lengths = from.magnitude * to.magnitude;
			return lengths == 0 ? 0 : (float)(Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * 180 / Math.PI);
		}
		public override string ToString() => $"({x:0.##}, {y:0.##})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
			return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty, v.y + q.w * ty + q.z * tx - q.x * tz, v.z + q.w * tz + q.x * ty - q.y * tx);
		}
		// Euler angles in degrees, turned about z, then x, then y.
		internal static Quaternion Euler(Vector3 e) => Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);
		static Quaternion Axis(float degrees, float ax, float ay, float az)
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}
		public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###}, {w:0.###})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin => x;
		public float yMin => y;
		public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		public override string ToString() => $"({x:0.##}, {y:0.##}, {width:0.##}, {height:0.##})";
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color(1, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
		public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
	}

	// Row-major 4x4; GUI.matrix and the cameras' projections.
	public class Matrix4x4
	{
		/// <summary>
		/// A class in this stub, where Unity's Matrix4x4 is a struct, so assigning one shares the
		/// matrix instead of copying it.
		/// </summary>
		readonly float[] m = new float[16];
		public static Matrix4x4 identity => Scale(new Vector3(1, 1, 1));
		public static Matrix4x4 Scale(Vector3 v)
		{
			var s = new Matrix4x4();
			s.m[0] = v.x; s.m[5] = v.y; s.m[10] = v.z; s.m[15] = 1;
			return s;
		}
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var p = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						p.m[i * 4 + j] += a.m[i * 4 + k] * b.m[k * 4 + j];
			return p;
		}
		// A turn by degrees about a point of the screen.
		internal static Matrix4x4 Turn(float degrees, Vector2 pivot)
		{
			var t = identity;
			double radians = degrees * Math.PI / 180;
			float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
			t.m[0] = c; t.m[1] = -s; t.m[4] = s; t.m[5] = c;
			t.m[3] = pivot.x - c * pivot.x + s * pivot.y;
			t.m[7] = pivot.y - s * pivot.x - c * pivot.y;
			return t;
		}
		internal float angle => (float)(Math.Atan2(m[4], m[0]) * 180 / Math.PI);
		public override string ToString() => "[" + string.Join(", ", m.Select(v => v.ToString("0.###"))) + "]";
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum KeyCode { Escape }
	public enum ScreenOrientation { Landscape, LandscapeLeft }
	public enum TextAnchor { MiddleCenter }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Object
	{
		public string name;
		public override string ToString() => name + " (" + GetType().Name + ")";
	}

	public class Texture : Object { }
	/// <summary>
	/// Width and height are ignored in this stub, while a Unity Texture2D keeps them as its size.
	/// </summary>
	public class Texture2D : Texture { public Texture2D(int width, int height) { } }
	public class AudioClip : Object { }
	public class Font : Object { }
	public class GUISkin : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public override string ToString() => $"color {color}, mainTexture {mainTexture?.name}, floats {string.Join(" ", floats)}";
	}

	public class GameObject : Object
	{
		public readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public void SetActive(bool value) { activeSelf = value; }
		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
		// As Unity's serializer does for a scene object, public GUIStyles left null get a new one.
		public T AddComponent<T>() where T : Component, new()
		{
			// Awake is not called here, unlike Unity, which runs it during AddComponent on an
			// active object; Engine runs it before the next Update.
			var component = new T { gameObject = this };
			foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(GUIStyle) && f.GetValue(component) == null))
				field.SetValue(component, new GUIStyle());
			components.Add(component);
			return component;
		}
		/// <summary>
		/// Names only, unlike Unity, where a name with slashes is followed as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public override string ToString() => gameObject.name + " (" + GetType().Name + ")";
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Transform parent
		{
			get => parentTransform;
			// The old parent keeps this child in its list and a null parent throws, while Unity
			// detaches the child from its old parent and takes null as no parent.
			set { parentTransform = value; value.children.Add(this); }
		}
		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 up => rotation * new Vector3(0, 1, 0);
		// A child by name, active or not.
		public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
		public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }
		public void Translate(Vector3 translation) { position = position + rotation * translation; }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public static void print(object message) { Debug.Log(message); }
		public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }
		// Only a method that returns an IEnumerator starts as a coroutine.
		public void StartCoroutine(string methodName)
		{
			var method = GetType().GetMethod(methodName);
			if (method.ReturnType == typeof(IEnumerator))
				StartCoroutine((IEnumerator)method.Invoke(this, null));
			else
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started");
		}
	}

	public class WheelCollider : Component
	{
		public float motorTorque, brakeTorque, steerAngle, rpm;
	}

	public class Rigidbody : Component
	{
		public float drag;
		public Vector3 velocity, centerOfMass;
		public void Sleep() { }
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1;
		public void Play() { }
		public void PlayDelayed(float delay) { }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Camera : Component
	{
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;
	}

	public class Light : Component
	{
		public float intensity = 1;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class GUITexture : Component
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public class GUIText : Component
	{
		public string text;
		public Font font;
		public int fontSize;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		internal int level;
		public bool isDone;
		public float progress;
	}

	public static class Time
	{
		public static float time => (float)Engine.time;
		/// <summary>
		/// Always 0.02 seconds in this stub; in Unity deltaTime is the measured length of the last
		/// frame.
		/// </summary>
		public static float deltaTime => Engine.step;
		public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelStart);
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, where Unity reports the real screen or window size.
		/// </summary>
		public static readonly int width = 1280, height = 720;
		public static ScreenOrientation orientation;
		public static int sleepTimeout;
	}

	public static class Input
	{
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
	}

	public static class PlayerPrefs
	{
		public static int GetInt(string key, int defaultValue = 0) => Engine.prefs.TryGetValue(key, out int value) ? value : defaultValue;
		public static void SetInt(string key, int value) { Engine.prefs[key] = value; }
		/// <summary>
		/// Does nothing: prefs stay in memory and are gone when the program ends, while Unity
		/// writes them to storage.
		/// </summary>
		public static void Save() { }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// An asset of src/Resources, by name in any case: a texture, sound or font by its file's ending.
		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out Object asset))
				return asset;
			string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"))
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), path, StringComparison.OrdinalIgnoreCase));
			if (file == null)
				return null;
			asset = Path.GetExtension(file) == ".wav" ? new AudioClip() : Path.GetExtension(file) == ".ttf" ? new Font() : new Texture2D(1, 1);
			asset.name = Path.GetFileNameWithoutExtension(file);
			return loaded[path] = asset;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(int index) { Engine.next = index; }
		public static void LoadLevel(string name) { Engine.next = Array.IndexOf(Engine.scenes, name); }
		public static AsyncOperation LoadLevelAsync(int index) => Engine.loading = new AsyncOperation { level = index };
		/// <summary>
		/// Prints the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit()
		{
			Console.WriteLine("Quit");
			Engine.quit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	public static class Mathf
	{
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Abs(float f) => Math.Abs(f);
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
		public Font font;
	}
}
