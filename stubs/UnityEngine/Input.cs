/*
 * Stand-in for Unity's Input (touches, mouse, keys) with Touch, TouchPhase and KeyCode: not Unity.
 * Nothing is read from a device: Host.SetTouches, SetMouse and PressKey decide what each Step sees.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input {
		static Touch[] pendingTouches = new Touch[0], currentTouches = new Touch[0];
		static Vector3 pendingMouse, currentMouse;
		static bool pendingButton, button, buttonDown, buttonUp;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
		public static int touchCount { get { return currentTouches.Length; } }
		public static Touch GetTouch(int index) { return currentTouches[index]; }
		public static Vector3 mousePosition { get { return currentMouse; } }
		/// <summary>
		/// Buttons 1 and 2 always read false in this stub; Unity tracks all three mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && button; }
		public static bool GetMouseButtonDown(int b) { return b == 0 && buttonDown; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && buttonUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key) || (key == KeyCode.Mouse0 && buttonDown); }
		/// <summary>
		/// Apart from Mouse0, this is true only on the frame a key is pressed because no held state
		/// is kept, unlike Unity's GetKey, which stays true while the key is down.
		/// </summary>
		public static bool GetKey(KeyCode key) { return GetKeyDown(key) || (key == KeyCode.Mouse0 && button); }
		/// <summary>
		/// Only Mouse0 ever reports a release here; Unity's GetKeyUp reports the release of any
		/// key.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && buttonUp; }

		internal static void SetTouches(Touch[] t) { pendingTouches = t == null ? new Touch[0] : (Touch[])t.Clone(); }
		internal static void SetMouse(Vector3 p, bool down) { pendingMouse = p; pendingButton = down; }
		internal static void PressKey(KeyCode k) { pendingKeys.Add(k); }
		internal static void BeginFrame() {
			currentTouches = pendingTouches;
			currentMouse = pendingMouse;
			buttonDown = pendingButton && !button;
			buttonUp = !pendingButton && button;
			button = pendingButton;
			keysDown.Clear();
			keysDown.UnionWith(pendingKeys);
			pendingKeys.Clear();
		}
		internal static void Reset() {
			pendingTouches = currentTouches = new Touch[0];
			pendingMouse = currentMouse = Vector3.zero;
			pendingButton = button = buttonDown = buttonUp = false;
			pendingKeys.Clear(); keysDown.Clear();
		}
	}
}
