// Stand-in for Unity's value types and engine services (not Unity's code): vectors, colours, time,
// input, screen, application, log, PlayerPrefs, random, layers, animator, renderer, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public override bool Equals(object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	/// <summary>Rotations kept as Euler angles in [0, 360); composing adds them (enough for turns about z).</summary>
	public struct Quaternion
	{
		Vector3 euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z)
		{
			return new Quaternion { euler = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
		}
		public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a + 0f; }
		public Vector3 eulerAngles { get { return euler; } }
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.euler + b.euler); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Rad2Deg = 180f / (float)Math.PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Fixed at timeScale/60, so a frame always lasts 1/60 s scaled, unlike Unity, which
		/// measures each frame; timeScale 0.5 gives about 0.0083.
		/// </summary>
		public static float deltaTime { get { return timeScale / 60f; } }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode { None, Space, Escape, Return, LeftShift, RightShift, LeftArrow, RightArrow, UpArrow, DownArrow }

	/// <summary>The keys the host presses: held ones, and the frame a key went down or up.</summary>
	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
	}

	public struct Resolution
	{
		public int width, height;
		public override string ToString() { return width + " x " + height + " @ 60Hz"; }
	}

	public static class Screen
	{
		/// <summary>
		/// Plain settable fields, not the device's screen as in Unity.
		/// </summary>
		public static int width = 1080, height = 1920;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static bool quitRequested;
		public static int targetFrameRate;
		/// <summary>
		/// Always Android here, whatever runs the code.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
		/// <summary>
		/// Only prints and sets the flag the host reads; Unity's player closes the app.
		/// </summary>
		public static void Quit() { Console.WriteLine("[Quit]"); quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
	}

	/// <summary>Kept in memory, and written to the JSON file the host names (if any) on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Open(string path, bool keep)
		{
			file = path;
			if (!keep) values = path != null && File.Exists(path)
				? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
				: new Dictionary<string, object>();
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? Convert.ToInt32(values[key]) : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? values[key].ToString() : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void Save()
		{
			// Nothing is written unless the host named a file; Unity keeps its prefs on disk.
			if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 1, so every run draws the same numbers; Unity seeds its generator anew each
		/// start.
		/// </summary>
		internal static System.Random generator = new System.Random(1);
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		internal static List<string> added = new List<string>();

		/// <summary>Unity's built-in layers; a new name gets 8, 9, … in the order first asked.</summary>
		public static int NameToLayer(string layerName)
		{
			int index = Array.IndexOf(builtIn, layerName);
			if (index >= 0) return index;
			// An unknown name is given a new layer from 8 upward, where Unity returns -1.
			if (!added.Contains(layerName)) added.Add(layerName);
			return 8 + added.IndexOf(layerName);
		}
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		/// <summary>The triggers set so far, in order.</summary>
		public List<string> Triggers { get; } = new List<string>();

		/// <summary>
		/// Ids are string.GetHashCode, which .NET may vary from run to run, unlike Unity's stable
		/// hash.
		/// </summary>
		public static int StringToHash(string name) { names[name.GetHashCode()] = name; return name.GetHashCode(); }
		public void SetTrigger(string name) { Triggers.Add(name); }
		/// <summary>
		/// An id not made by StringToHash here throws KeyNotFoundException; Unity only warns.
		/// </summary>
		public void SetTrigger(int id) { SetTrigger(names[id]); }
		/// <summary>
		/// Does nothing; Unity's Animator.Update advances the animation by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		Material instance;
		public Material material { get { return instance ?? (instance = new Material()); } set { instance = value; } }
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }

	public static class Handheld
	{
		public static void Vibrate() { Console.WriteLine("[Vibrate]"); }
	}

	/// <summary>The Android side: a rewarded video plays at once and reports to the object it names.</summary>
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("[Android] " + methodName + "(" + string.Join(", ", args) + ")");
			if (methodName == "showRewardVideo")
			{
				GameObject target = GameObject.Find((string)args[0]);
				if (target) target.SendMessage("videoCallBack", "1");
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		/// <summary>
		/// Class and field names are ignored and a new object comes back; a T that is not
		/// AndroidJavaObject or a base of it fails the cast.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }
	}

	/// <summary>The game's server is not rebuilt: the request is printed and never sent.</summary>
	public class WWW
	{
		public WWW(string url) { Console.WriteLine("[WWW] " + url + " (not connected)"); }
	}
}
