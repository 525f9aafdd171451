/*
 * The start's public face, shared by Program and the tests: boot the game in a data folder (the
 * prefabs and the scene "Main" built by this project's code), step frames, and play the player's
 * part: touches at screen points (from world points through the main camera), two-finger pinches,
 * presses of named UI buttons and of a cloud's action buttons, keys, pause/resume, quit.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
	public static class Game {
		/// <summary>Frame length used by the helpers that play several frames (tap, drag).</summary>
		public static float StepSeconds = 0.1f;

		/// <summary>Game seconds stepped since Boot.</summary>
		public static float Elapsed { get; private set; }

		static Touch? touch;

		/// <summary>Exceptions (and errors) logged since Boot, as "message" lines.</summary>
		public static readonly List<string> Exceptions = new List<string>(), Errors = new List<string>();

		static Game() {
			Application.logMessageReceived += (message, trace, type) => {
				if (type == LogType.Exception) {
					Exceptions.Add(message);
				} else if (type == LogType.Error || type == LogType.Assert) {
					Errors.Add(message);
				}
			};
		}

		/// <summary>Starts the game as a fresh player would: forgets everything, serves the prefabs,
		/// registers "Main" as level 0 and loads it with dataFolder as persistentDataPath. Start
		/// runs on the first Step.</summary>
		public static void Boot(string dataFolder) {
			Host.Reset();
			Directory.CreateDirectory(dataFolder);
			Host.PersistentDataPath = dataFolder;
			Elapsed = 0;
			touch = null;
			Exceptions.Clear();
			Errors.Clear();
			Prefabs.Register();
			Host.RegisterLevel(0, MainScene.Name, MainScene.Build);
			Host.LoadLevel(0);
		}

		/// <summary>One frame. A touch that began or moved is stationary on the next frame; one
		/// that ended is gone.</summary>
		public static void Step(float seconds) {
			Host.Step(seconds);
			Elapsed += seconds;
			if (touch != null) {
				Touch t = touch.Value;
				if (t.phase == TouchPhase.Ended) {
					touch = null;
					Host.SetTouches();
				} else if (t.phase != TouchPhase.Stationary) {
					SetTouch(TouchPhase.Stationary, t.position);
				}
			}
		}

		public static void Step() {
			Step(StepSeconds);
		}

		/// <summary>Runs frames of step seconds for the given game time (less if the game quits).</summary>
		public static void Run(float seconds, float step = 0.1f) {
			for (float end = Elapsed + seconds - step / 2; Elapsed < end && !Host.QuitRequested;) {
				Step(step);
			}
		}

		/// <summary>OnApplicationQuit (the game saves).</summary>
		public static void Quit() {
			Host.SendApplicationQuit();
		}

		public static void Pause() {
			Host.SendApplicationPause(true);
		}

		public static void Resume() {
			Host.SendApplicationPause(false);
		}

		/// <summary>Lets seconds of real time pass with no frame, as a paused app gets none, and
		/// moves the clock on by them.</summary>
		public static void Wait(float seconds) {
			seconds = Mathf.Max(0, seconds);
			System.Threading.Thread.Sleep(System.TimeSpan.FromSeconds(seconds));
			Elapsed += seconds;
		}

		public static void PressKey(KeyCode key) {
			Host.PressKey(key);
		}

		#region Touches
		/// <summary>The one finger's touch from the next frame on (the mouse follows it, as Unity
		/// simulates the mouse from touches).</summary>
		public static void SetTouch(TouchPhase phase, Vector2 screen) {
			Vector2 delta = touch != null ? screen - touch.Value.position : Vector2.zero;
			Touch t = new Touch { fingerId = 0, position = screen, deltaPosition = delta, phase = phase };
			touch = t;
			Host.SetTouches(t);
			Host.SetMouse(new Vector3(screen.x, screen.y, 0), phase != TouchPhase.Ended);
		}

		public static Vector2 ToScreen(Vector3 world) {
			Vector3 p = Camera.main.WorldToScreenPoint(world);
			return new Vector2(p.x, p.y);
		}

		/// <summary>Touch down and up on a screen point (two frames).</summary>
		public static void Tap(Vector2 screen) {
			SetTouch(TouchPhase.Began, screen);
			Step();
			SetTouch(TouchPhase.Ended, screen);
			Step();
		}

		/// <summary>Touch down at from, move to to over the given seconds, release there.</summary>
		public static void Drag(Vector2 from, Vector2 to, float seconds = 0.5f) {
			SetTouch(TouchPhase.Began, from);
			Step();
			int moves = Mathf.Max(1, (int)(seconds / StepSeconds));
			for (int i = 1; i <= moves; i++) {
				SetTouch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / moves));
				Step();
			}
			SetTouch(TouchPhase.Ended, to);
			Step();
		}

		/// <summary>Two fingers on either side of center (along x), from distance from to distance
		/// to apart over the given seconds, then lifted: spreading zooms in, pinching zooms out.</summary>
		public static void Pinch(Vector2 center, float from, float to, float seconds = 0.5f) {
			touch = null;
			int moves = Mathf.Max(1, (int)(seconds / StepSeconds));
			Vector2 last = new Vector2(from / 2, 0);
			for (int i = 0; i <= moves + 1; i++) {
				Vector2 half = new Vector2(Mathf.Lerp(from, to, (float)Mathf.Min(i, moves) / moves) / 2, 0);
				TouchPhase phase = i == 0 ? TouchPhase.Began : i > moves ? TouchPhase.Ended : TouchPhase.Moved;
				Host.SetTouches(new Touch { fingerId = 0, position = center - half, deltaPosition = last - half, phase = phase },
					new Touch { fingerId = 1, position = center + half, deltaPosition = half - last, phase = phase });
				last = half;
				Step();
			}
			Host.SetTouches();
			Step();
		}
		#endregion

		#region Tiles and clouds
		/// <summary>The tile named y under island x, or null.</summary>
		public static Tile Tile(int x, int y) {
			return Map.Instance.GetTile(x, y);
		}

		/// <summary>Where tile x/y is (or would be: Map.tileSize 4 apart).</summary>
		public static Vector3 TilePosition(int x, int y) {
			Tile tile = Tile(x, y);
			return tile != null ? tile.transform.position : new Vector3(x * 4, 0, y * 4);
		}

		public static void TapTile(int x, int y) {
			Tap(ToScreen(TilePosition(x, y)));
		}

		/// <summary>The clouds in play (the first is CloudManager's first).</summary>
		public static List<Transform> Clouds {
			get { return CloudManager.Instance.CloudsInGame; }
		}

		/// <summary>Drags a cloud (by index in CloudsInGame, or by name) onto tile x/y, where it
		/// snaps and opens its actions. The finger ends on the point above the tile at the cloud's
		/// height, as the cloud moves in that plane.</summary>
		public static void DragCloud(string cloud, int x, int y, float seconds = 0.5f) {
			int index;
			Transform c = int.TryParse(cloud, out index) ? Clouds[index] : Clouds.Find(t => t.name == cloud);
			Drag(ToScreen(c.position), ToScreen(TilePosition(x, y) + Vector3.up * c.position.y), seconds);
		}
		#endregion

		#region Buttons
		/// <summary>Presses the active, interactable button whose object is named name, or whose
		/// hierarchy path ends with name ("Panel/Button"): its onClick runs. False if none.</summary>
		public static bool PressButton(string name) {
			Button button = Find<Button>(name);
			if (button == null) {
				Debug.LogWarning("No active button named " + name);
				return false;
			}
			Handle(button.onClick.Invoke);
			return true;
		}

		/// <summary>Sets the value of the active, interactable slider named name (or ending in path
		/// name), which fires its onValueChanged as a player's drag would. False if none.</summary>
		public static bool MoveSlider(string name, float value) {
			Slider slider = Find<Slider>(name);
			if (slider == null) {
				Debug.LogWarning("No active slider named " + name);
				return false;
			}
			Handle(() => slider.value = value);
			return true;
		}

		static T Find<T>(string name) where T : Selectable {
			foreach (Object o in Object.FindObjectsOfType(typeof(T))) {
				T selectable = (T)o;
				if (selectable.gameObject.activeInHierarchy && selectable.interactable && Matches(selectable.transform, name)) {
					return selectable;
				}
			}
			return null;
		}

		/// <summary>Runs a UI handler as Unity's event system does: an exception is logged
		/// (Debug.LogException) and the game goes on.</summary>
		static void Handle(System.Action handler) {
			try {
				handler();
			} catch (System.Exception e) {
				Debug.LogException(e);
			}
		}

		static bool Matches(Transform t, string path) {
			string full = t.name;
			for (Transform p = t.parent; p != null; p = p.parent) {
				full = p.name + "/" + full;
			}
			return full == path || full.EndsWith("/" + path);
		}

		/// <summary>Presses the button of an open cloud canvas that runs the action named name (or
		/// the first one whose icon is name, e.g. "Rain"). False if no such button is shown or it is
		/// greyed out.</summary>
		public static bool PressAction(string name) {
			foreach (Object o in Object.FindObjectsOfType(typeof(CloudCanvasButtons))) {
				CloudCanvasButtons canvas = (CloudCanvasButtons)o;
				List<Action> actions = (List<Action>)Build.Get(canvas, "actionsToDisplay");
				List<Image> positions = (List<Image>)Build.Get(canvas, "buttonsPosition");
				if (!canvas.gameObject.activeInHierarchy || actions == null) {
					continue;
				}
				int i = actions.FindIndex(a => a.Name == name);
				if (i < 0) {
					i = actions.FindIndex(a => a.SpriteOfAction == name);
				}
				if (i >= 0) {
					Button button = positions[i].GetComponentsInChildren<Button>(true)[0];
					if (button.interactable) {
						Handle(button.onClick.Invoke);
						return true;
					}
				}
			}
			Debug.LogWarning("No cloud action button for " + name);
			return false;
		}

		/// <summary>Advances the tutorial's speech panel (its button). A slide ignores clicks for
		/// 0.1 s of real time after it changed (TutorialStep.OnClick), faster than any player: wait
		/// that out first, as frames here run faster than real time.</summary>
		public static bool PressSpeech() {
			System.Threading.Thread.Sleep(110);
			return PressButton("SpeechGUI/Canvas/Panel/Button");
		}
		#endregion

		public static int Resource(string name) {
			return ResourceManager.Instance.GetResource(name).Amount;
		}
	}
}
