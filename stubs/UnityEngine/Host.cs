/*
 * Stand-in for the part of Unity's player that runs a game: this is not Unity. The start (example/)
 * and the tests call these members to do what the engine would do: load a level built in code,
 * register prefabs, step frames, deliver input and send the application messages.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Host {
		static string persistentDataPath, resourcesFolder, createdPath;
		static readonly Dictionary<int, KeyValuePair<string, System.Action>> levels = new Dictionary<int, KeyValuePair<string, System.Action>>();

		/// <summary>The folder Application.persistentDataPath returns. By default the environment
		/// variable UNITY_PERSISTENT_DATA_PATH, else "PersistentData" under the current directory;
		/// the folder is created when read. Reset keeps it.</summary>
		public static string PersistentDataPath {
			get {
				if (persistentDataPath == null) {
					string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					persistentDataPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				}
				if (createdPath != persistentDataPath) {
					Directory.CreateDirectory(persistentDataPath);
					createdPath = persistentDataPath;
				}
				return persistentDataPath;
			}
			set { persistentDataPath = value; createdPath = null; }
		}

		/// <summary>The folder Resources.Load reads text assets from (Assets/Resources); by default
		/// found by walking up from the current directory and from the program's directory.</summary>
		public static string ResourcesFolder {
			get {
				if (resourcesFolder == null) {
					foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
						for (DirectoryInfo d = new DirectoryInfo(start); d != null && resourcesFolder == null; d = d.Parent) {
							string candidate = Path.Combine(d.FullName, "Assets", "Resources");
							if (Directory.Exists(candidate)) resourcesFolder = candidate;
						}
						if (resourcesFolder != null) break;
					}
				}
				return resourcesFolder;
			}
			set { resourcesFolder = value; }
		}

		/// <summary>Set by Application.Quit; the start ends its loop on it.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Registers the code that builds a level, as a scene file would; Application.LoadLevel
		/// calls it.</summary>
		public static void RegisterLevel(int index, string name, System.Action build) {
			levels[index] = new KeyValuePair<string, System.Action>(name, build);
		}

		/// <summary>Destroys every scene object, sets Application.loadedLevel/loadedLevelName and runs the
		/// level's builder. Objects made while it runs get their fields set before any Awake; when it
		/// returns, Awake then OnEnable run on each active one, in creation order. Start runs on the
		/// next Step.</summary>
		public static void LoadLevel(int index) {
			KeyValuePair<string, System.Action> level;
			if (!levels.TryGetValue(index, out level)) {
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been registered");
				return;
			}
			Engine.pendingLevel = -1;
			Engine.inLevelLoad = true;
			try {
				Engine.DestroyScene();
				Application.loadedLevel = index;
				Application.loadedLevelName = level.Key;
				Engine.BeginLoading();
				try {
					if (level.Value != null) level.Value();
				} finally {
					Engine.EndLoading();
				}
			} finally {
				Engine.inLevelLoad = false;
			}
			if (Engine.pendingLevel >= 0 && !Engine.inFrame) LoadLevel(Engine.pendingLevel);
		}

		/// <summary>Runs build; every object made while it runs is an asset (a prefab): no lifecycle
		/// message reaches it and the Find methods don't see it. Its root is returned and served by
		/// Resources.Load(resourcesPath) and Instantiate.</summary>
		public static GameObject BuildPrefab(string resourcesPath, Func<GameObject> build) {
			GameObject root;
			Engine.assetDepth++;
			try {
				root = build();
			} finally {
				Engine.assetDepth--;
			}
			if (resourcesPath != null) RegisterPrefab(resourcesPath, root);
			return root;
		}

		/// <summary>Serves an already built prefab under one more Resources path.</summary>
		public static void RegisterPrefab(string resourcesPath, GameObject prefab) {
			Resources.prefabs[Resources.Normalize(resourcesPath)] = prefab;
		}

		/// <summary>One frame of deltaTime seconds: Start, FixedUpdate (once a fixedDeltaTime step
		/// due, 0 or more times), Update, coroutines, Invokes,
		/// LateUpdate, end-of-frame coroutines, then the destroys Destroy asked for. A level that
		/// Application.LoadLevel asked for during the frame is loaded after it.</summary>
		public static void Step(float deltaTime) {
			Engine.inFrame = true;
			try {
				Time.Advance(deltaTime);
				Input.BeginFrame();
				Engine.StartPass();
				try {
					while (Time.BeginFixedStep()) Engine.UpdatePass("FixedUpdate");
				} finally {
					Time.EndFixedStep();
				}
				Engine.UpdatePass("Update");
				Engine.RunCoroutines(false);
				Engine.RunInvokes();
				Engine.UpdatePass("LateUpdate");
				Engine.RunCoroutines(true);
				Engine.EndFrame();
			} finally {
				Engine.inFrame = false;
			}
			if (Engine.pendingLevel >= 0) LoadLevel(Engine.pendingLevel);
		}

		/// <summary>OnApplicationPause(paused) to every awake script on an active object.</summary>
		public static void SendApplicationPause(bool paused) { Engine.BroadcastApplicationMessage("OnApplicationPause", paused); }
		/// <summary>OnApplicationQuit to every awake script on an active object (nothing is destroyed).</summary>
		public static void SendApplicationQuit() { Engine.BroadcastApplicationMessage("OnApplicationQuit", null); }

		/// <summary>The touches Input reports from the next Step on, until set again.</summary>
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

		/// <summary>Input.mousePosition and the state of mouse button 0 from the next Step on
		/// (GetMouseButtonDown/Up hold for the one Step where the state changes).</summary>
		public static void SetMouse(Vector3 position, bool button0Down) { Input.SetMouse(position, button0Down); }

		/// <summary>Input.GetKeyDown(key) is true during the next Step only.</summary>
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		/// <summary>Forgets the scene, prefabs, levels, input and time, as a fresh player would start
		/// (old objects become Unity-null, with no message). PersistentDataPath and ResourcesFolder
		/// are settings and are kept.</summary>
		public static void Reset() {
			Engine.Reset();
			levels.Clear();
			Resources.Reset();
			Input.Reset();
			Time.Reset();
			Screen.Reset();
			Random.Reset();
			Physics.Reset();
			LayerMask.ResetNames();
			UnityEngine.EventSystems.EventSystem.Reset();
			Application.loadedLevel = 0;
			Application.loadedLevelName = null;
			QuitRequested = false;
		}
	}
}
