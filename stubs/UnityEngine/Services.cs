// Part of the plain stand-in for the Unity engine: Time, Application, Debug, Screen, SystemInfo, Input, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Unscaled, s_FixedTime;
		static int s_Frame;
		static float s_TimeScale = 1f;
		internal static void Reset() { s_Time = 0; s_Unscaled = 0; s_FixedTime = 0; s_Frame = 0; s_TimeScale = 1f; fixedDeltaTime = 0.02f; s_LevelLoad = 0; }
		internal static void Advance(float step) { s_Time += step * s_TimeScale; s_Unscaled += step; s_Frame++; }
		internal static void RunFixed()
		{
			// At most ten fixed steps run per frame in this stub, whatever maximumDeltaTime holds,
			// unlike Unity, which bounds the catch-up with maximumDeltaTime.
			for (int i = 0; i < 10 && s_FixedTime + fixedDeltaTime <= s_Time + 1e-6; i++)
			{
				s_FixedTime += fixedDeltaTime;
				World.RunUpdates("FixedUpdate");
			}
		}
		static double s_LevelLoad;
		internal static void LevelLoaded() { s_LevelLoad = s_Time; }
		public static float time { get { return (float)s_Time; } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }
		/// <summary>
		/// This stub returns the summed frame steps, the same as unscaledTime, unlike Unity, which
		/// reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoad); } }
		public static float fixedTime { get { return (float)s_FixedTime; } }
		public static float deltaTime { get { return EngineHost.frameStep * s_TimeScale; } }
		public static float unscaledDeltaTime { get { return EngineHost.frameStep; } }
		/// <summary>
		/// No smoothing happens here: this stub returns deltaTime, unlike Unity, which averages
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return s_Frame; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		static string s_Streaming;
		public static string persistentDataPath { get; set; } = Path.GetFullPath("persistent");
		public static string temporaryCachePath { get; set; } = Path.GetFullPath("cache");
		public static string dataPath { get; set; } = Path.GetFullPath("Assets");
		public static string streamingAssetsPath { get { return s_Streaming ?? dataPath + "/StreamingAssets"; } set { s_Streaming = value; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string version { get; set; } = "1.0.0";
		public static string bundleIdentifier { get; set; } = "com.example.game";
		public static string identifier { get { return bundleIdentifier; } set { bundleIdentifier = value; } }
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "Company";
		/// <summary>
		/// This stub returns a fixed string, unlike Unity, which reports the version of the running
		/// engine.
		/// </summary>
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get; set; } = true;
		public static bool runInBackground { get; set; }
		public static bool isFocused { get; set; } = true;
		/// <summary>
		/// This stub only logs the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { EngineHost.quitRequested = true; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; } = true;
		public static bool developerConsoleVisible { get; set; }
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
		public static void Log(object message) { EngineHost.Log(LogType.Log, Str(message)); }
		/// <summary>
		/// The context object is ignored in this stub, unlike Unity, which uses it to point at the
		/// object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { EngineHost.Log(LogType.Warning, Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { EngineHost.Log(LogType.Error, Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { EngineHost.Log(LogType.Exception, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) EngineHost.Log(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) EngineHost.Log(LogType.Assert, Str(message)); }
		/// <summary>
		/// Nothing is drawn in this stub, unlike Unity, which draws in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		/// <summary>
		/// This stub logs a warning, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break() { EngineHost.Log(LogType.Warning, "Debug.Break"); }
	}

	public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static float dpi { get; set; } = 320f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
		/// <summary>
		/// This stub gives the whole screen, unlike Unity, which leaves out notches and rounded
		/// corners on devices that have them.
		/// </summary>
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				using (var md5 = MD5.Create())
					return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(Application.persistentDataPath ?? ""))).Replace("-", "").ToLowerInvariant();
			}
		}
		public static string deviceModel { get; set; } = "StandIn Device";
		public static string deviceName { get; set; } = "StandIn";
		public static string operatingSystem { get; set; } = "Android OS 8.0.0 / API-26";
		public static int systemMemorySize { get; set; } = 4096;
		public static int graphicsMemorySize { get; set; } = 1024;
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static bool supportsGyroscope { get { return false; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Menu = 319, Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		internal static Vector3 s_MousePosition;
		internal static Touch[] s_Touches = new Touch[0];
		internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_MousePosition = Vector3.zero; s_Touches = new Touch[0]; }
		internal static void SetKey(KeyCode k, bool held)
		{
			if (held && s_Held.Add(k)) s_Down.Add(k);
			if (!held && s_Held.Remove(k)) s_Up.Add(k);
		}
		internal static void EndFrame() { s_Down.Clear(); s_Up.Clear(); }
		public static bool GetKey(KeyCode k) { return s_Held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return s_Down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_Up.Contains(k); }
		public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
		public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		/// <summary>
		/// This stub always returns zero, even for an axis name that is not set up, for which Unity
		/// throws.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	public static class Resources
	{
		/// <summary>
		/// Nothing loads in this stub: every Load gives null and LoadAll an empty array, unlike
		/// Unity, which reads Resources folders.
		/// </summary>
		public static Object Load(string path) { return null; }
		public static Object Load(string path, Type systemTypeInstance) { return null; }
		public static T Load<T>(string path) where T : Object { return null; }
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;
		internal static void Unload() { s_Values = null; }
		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_Values != null && file == s_File) return s_Values;
				s_File = file; s_Values = new Dictionary<string, object>();
				if (File.Exists(file))
					foreach (var line in File.ReadAllLines(file))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") s_Values[key] = int.Parse(v);
						else if (p[0] == "f") s_Values[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else s_Values[key] = v;
					}
				return s_Values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllText(s_File, sb.ToString());
		}
		/// <summary>
		/// Each write saves the whole file here, unlike Unity, which writes to disk on Save or on
		/// quit.
		/// </summary>
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
