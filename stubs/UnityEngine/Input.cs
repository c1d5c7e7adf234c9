// Stands in for Unity's Input and PlayerPrefs: device input as the host sets it, and in-memory saved values.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		// button name -> frame it went down / up (Host.FrameCount of the frame after the host set it)
		internal static Dictionary<string, int> downAt = new Dictionary<string, int>();
		internal static Dictionary<string, int> upAt = new Dictionary<string, int>();
		internal static HashSet<string> held = new HashSet<string>();
		internal static Vector3 mouse;

		internal static void Clear()
		{
			axes.Clear(); downAt.Clear(); upAt.Clear(); held.Clear();
			mouse = Vector3.zero;
		}

		public static Vector3 mousePosition { get { return mouse; } }

		/// <summary>
		/// An axis never set gives 0 here, while Unity throws for an axis not set up in its Input
		/// Manager; the set value also comes back unsmoothed.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }

		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { int f; return downAt.TryGetValue(buttonName, out f) && f == Host.FrameCount; }
		public static bool GetButtonUp(string buttonName) { int f; return upAt.TryGetValue(buttonName, out f) && f == Host.FrameCount; }

		static string Mouse(int button) { return "\u0001mouse" + button; }
		public static bool GetMouseButton(int button) { return GetButton(Mouse(button)); }
		public static bool GetMouseButtonDown(int button) { return GetButtonDown(Mouse(button)); }
		public static bool GetMouseButtonUp(int button) { return GetButtonUp(Mouse(button)); }

		internal static void SetMouseButton(int button, bool down) { SetButton(Mouse(button), down); }

		internal static void SetButton(string name, bool down)
		{
			if (down && held.Add(name))
				downAt[name] = Host.FrameCount + 1;
			else if (!down && held.Remove(name))
				upAt[name] = Host.FrameCount + 1;
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		/// <summary>
		/// Writes nothing: values live only in memory until DeleteAll, while Unity's Save writes
		/// them to persistent storage.
		/// </summary>
		public static void Save() { }
	}
}
