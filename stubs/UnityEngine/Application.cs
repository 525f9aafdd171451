/*
 * Stand-in for Unity's Application, Time, Debug, SystemInfo and Screen: not Unity. Values come from
 * Host (persistent data path, loaded level, frame time); Debug writes to the console and raises
 * Debug.Logged so tests can see what was logged.
 */
using System;
using System.Collections.Generic;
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
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string unityVersion { get { return "4.6.0f3"; } }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		/// <summary>From game code during a frame (or a level load): the level is loaded after that work;
		/// otherwise at once.</summary>
		public static void LoadLevel(int index) {
			if (Engine.inFrame || Engine.inLevelLoad) Engine.pendingLevel = index;
			else Host.LoadLevel(index);
		}
		/// <summary>Sets Host.QuitRequested; the start ends its loop on it.</summary>
		public static void Quit() { Host.QuitRequested = true; }
	}

	/// <summary>Game time advances by each frame's deltaTime (times timeScale). FixedUpdate runs in
	/// steps of fixedDeltaTime, as many a frame as bring fixedTime up to time; during them time is
	/// fixedTime and deltaTime is fixedDeltaTime.</summary>
	public static class Time {
		static float scale = 1f, frameTime, frameDelta;
		static bool inFixedStep;
		public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float fixedTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		/// <summary>The frame's time and deltaTime, also during fixed steps.</summary>
		internal static float FrameTime { get { return frameTime; } }
		internal static float FrameDelta { get { return frameDelta; } }

		internal static void Advance(float dt) {
			frameCount++;
			frameDelta = dt * scale;
			frameTime += frameDelta;
		}
		/// <summary>Starts the next fixed step if one is due by this frame's time.</summary>
		internal static bool BeginFixedStep() {
			inFixedStep = false;
			if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > frameTime + 1e-5f) return false;
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
			return true;
		}
		internal static void EndFixedStep() { inFixedStep = false; }
		internal static void Reset() {
			frameTime = frameDelta = fixedTime = 0f;
			inFixedStep = false;
			fixedDeltaTime = 0.02f;
			scale = 1f;
			frameCount = 0;
		}
	}

	/// <summary>Console logging; Logged is raised for every message (type and text).</summary>
	public static class Debug {
		public static event System.Action<LogType, string> Logged;
		/// <summary>False, as in a release player.</summary>
		public static bool isDebugBuild { get { return false; } }

		static void Write(LogType type, object message) {
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "[Log] " : "[" + type + "] ";
			if (type != LogType.Log) Console.Error.WriteLine(prefix + text);
			else Console.Out.WriteLine(prefix + text);
			System.Action<LogType, string> h = Logged;
			if (h != null) h(type, text);
			Application.RaiseLog(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void Break() { Write(LogType.Warning, "Debug.Break"); }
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
	}

	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		internal static void Reset() { width = 1280; height = 720; }
	}

}
