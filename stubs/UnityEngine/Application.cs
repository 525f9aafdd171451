/*
 * Stand-in for Unity's Application, Time, Debug, SystemInfo and Screen: not Unity. Values come from
 * Host (persistent data path, loaded level, frame time); Debug writes to the console and raises
 * Debug.Logged so tests can see what was logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		/// <summary>Every message Debug writes.</summary>
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) {
			LogCallback h = logMessageReceived;
			if (h != null) h(condition, stackTrace, type);
		}

		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string dataPath { get { return Path.GetDirectoryName(Host.ResourcesFolder) ?? Directory.GetCurrentDirectory(); } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string unityVersion { get { return "4.6.0f3"; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int levelCount { get { return Host.LevelCount; } }

		/// <summary>From game code during a frame (or a level load): the level is loaded after that work;
		/// otherwise at once.</summary>
		public static void LoadLevel(int index) {
			if (Engine.inFrame || Engine.inLevelLoad) Engine.pendingLevel = index;
			else Host.LoadLevel(index);
		}
		public static void LoadLevel(string name) { LoadLevel(Host.LevelIndex(name)); }
		/// <summary>Sets Host.QuitRequested; the start ends its loop on it.</summary>
		public static void Quit() { Host.QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Time {
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static float scale = 1f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float levelLoadTime;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * scale;
			time += deltaTime;
			fixedDeltaTime = deltaTime;
		}
		internal static void Reset() {
			time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0f;
			fixedDeltaTime = 0.02f;
			scale = 1f;
			frameCount = 0;
		}
	}

	/// <summary>Console logging; Logged is raised for every message (type and text).</summary>
	public static class Debug {
		public static event System.Action<LogType, string> Logged;
		public static bool isDebugBuild { get { return Host.DebugBuild; } }
		public static bool developerConsoleVisible { get; set; }

		static void Write(LogType type, object message) {
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "[Log] " : "[" + type + "] ";
			if (type != LogType.Log) Console.Error.WriteLine(prefix + text);
			else if (Host.EchoLog) Console.Out.WriteLine(prefix + text);
			System.Action<LogType, string> h = Logged;
			if (h != null) h(type, text);
			Application.RaiseLog(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		public static void Break() { Write(LogType.Warning, "Debug.Break"); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
	}

	public static class SystemInfo {
		/// <summary>Stable for the machine (derived from its name).</summary>
		public static string deviceUniqueIdentifier {
			get {
				using (var md5 = System.Security.Cryptography.MD5.Create()) {
					byte[] h = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
					return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
				}
			}
		}
		public static string deviceModel { get { return "Headless"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
	}

	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160f;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		internal static void Reset() { width = 1280; height = 720; dpi = 160f; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
}
