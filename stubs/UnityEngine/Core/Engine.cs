// Stand-in for the Unity engine (UnityEngine): Time, Application, PlayerPrefs, Input, Debug, Resources, TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Time moves only by the deltaTime that each frame-loop step adds, never by the wall clock as
	/// Unity's does.
	/// </summary>
	public static class Time
	{
		internal static double t, level;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)t; } }
		public static float timeSinceLevelLoad { get { return (float)level; } }
		public static int frameCount { get; internal set; }
	}

	public enum SystemLanguage { Catalan, Chinese, English, French, German, Italian, Spanish }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fishing-game");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// Always English here; Unity reports the operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void Quit() { FrameLoop.RequestQuit(); }
	}

	public static class PlayerPrefs
	{
		static string path;
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values()
		{
			string p = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
			if (values == null || p != path)
			{
				path = p;
				values = new Dictionary<string, int>();
				if (File.Exists(p))
					foreach (string line in File.ReadAllLines(p))
					{
						int tab = line.LastIndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1));
					}
			}
			return values;
		}
		internal static void Clear() { values = null; }

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { int v; return Values().TryGetValue(key, out v) ? v : defaultValue; }
		/// <summary>
		/// Each SetInt rewrites the whole file at once, and only ints are stored; Unity keeps
		/// changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, int> kv in values) sb.Append(kv.Key).Append('\t').Append(kv.Value).Append('\n');
			File.WriteAllText(path, sb.ToString());
		}
	}

	public enum KeyCode { None = 0, Space = 32, Escape = 27, M = 109, Q = 113, T = 116, JoystickButton0 = 330 }

	public static class Input
	{
		static readonly HashSet<object> held = new HashSet<object>();
		static readonly Dictionary<object, int> down = new Dictionary<object, int>(), up = new Dictionary<object, int>();

		public static bool GetKeyDown(KeyCode key) { return Is(down, key); }
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return Is(down, buttonName); }
		public static bool GetButtonUp(string buttonName) { return Is(up, buttonName); }
		static bool Is(Dictionary<object, int> d, object id) { int f; return d.TryGetValue(id, out f) && f == Time.frameCount; }

		// Host side (not Unity API): press or release a key / virtual button; its Down or Up state holds for the next frame.
		public static void SetKey(KeyCode key, bool isHeld) { Set(key, isHeld); }
		public static void SetButton(string buttonName, bool isHeld) { Set(buttonName, isHeld); }
		static void Set(object id, bool isHeld)
		{
			if (isHeld ? !held.Add(id) : !held.Remove(id)) return;
			(isHeld ? down : up)[id] = Time.frameCount + 1;
		}
		internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		/// <summary>
		/// An empty body: nothing is drawn, unlike Unity's scene-view line.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}

	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
		public byte[] bytes { get { return data; } }

		internal static TextAsset Read(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
					return new TextAsset { data = File.ReadAllBytes(f), name = Path.GetFileName(path) };
			return null;
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return TextAsset.Read(path); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// A type other than TextAsset gives a fresh blank instance named after the path, never
		/// loaded data, and never null even when nothing exists there; Unity returns null for a
		/// missing asset.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return TextAsset.Read(path);
			Object o = (Object)Activator.CreateInstance(systemTypeInstance, true);
			o.name = Path.GetFileName(path);
			return o;
		}
	}
}
