// Plain stand-in for Unity's Input: the host and tests set the pointer, touches, keys and named buttons;
// edges (Down/Up) are seen for the one frame after the state changed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Vector3 sMouse, sMouseTarget;
		static readonly bool[] sButtons = new bool[3], sButtonsTarget = new bool[3], sButtonsDown = new bool[3], sButtonsUp = new bool[3];
		static readonly HashSet<string> sHeld = new HashSet<string>(), sTarget = new HashSet<string>(), sDown = new HashSet<string>(), sUp = new HashSet<string>();
		static Touch sTouch;
		static int sTouchCount;

		internal static void Reset()
		{
			sMouse = sMouseTarget = Vector3.zero;
			for (int i = 0; i < 3; i++) sButtons[i] = sButtonsTarget[i] = sButtonsDown[i] = sButtonsUp[i] = false;
			sHeld.Clear(); sTarget.Clear(); sDown.Clear(); sUp.Clear();
			sTouchCount = 0;
		}

		// Host and tests: the state seen from the next frame on.
		public static void SetPointer(float x, float y, bool down) { sMouseTarget = new Vector3(x, y, 0f); sButtonsTarget[0] = down; }
		public static void SetMouseButton(int button, bool down) { sButtonsTarget[button] = down; }
		public static void SetKey(KeyCode key, bool down) { Set("key:" + key, down); }
		public static void SetButton(string name, bool down) { Set("button:" + name, down); }
		static void Set(string id, bool down) { if (down) sTarget.Add(id); else sTarget.Remove(id); }

		internal static void BeginFrame()
		{
			Vector3 last = sMouse;
			sMouse = sMouseTarget;
			for (int i = 0; i < 3; i++)
			{
				sButtonsDown[i] = sButtonsTarget[i] && !sButtons[i];
				sButtonsUp[i] = !sButtonsTarget[i] && sButtons[i];
				sButtons[i] = sButtonsTarget[i];
			}
			sDown.Clear(); sUp.Clear();
			foreach (string id in sTarget) if (!sHeld.Contains(id)) sDown.Add(id);
			foreach (string id in sHeld) if (!sTarget.Contains(id)) sUp.Add(id);
			sHeld.Clear(); sHeld.UnionWith(sTarget);

			// Here a single touch is made up from mouse button 0 on a mobile platform, while Unity
			// reports real touches and does not derive them from the mouse.
			sTouchCount = Engine.MobilePlatform && (sButtons[0] || sButtonsUp[0]) ? 1 : 0;
			// tapCount is fixed at 1 in this stub, whereas Unity counts quick successive taps.
			sTouch = new Touch
			{
				position = sMouse,
				deltaPosition = sButtonsDown[0] ? Vector2.zero : (Vector2)(sMouse - last),
				deltaTime = Time.deltaTime,
				tapCount = 1,
				phase = sButtonsDown[0] ? TouchPhase.Began : sButtonsUp[0] ? TouchPhase.Ended : sMouse != last ? TouchPhase.Moved : TouchPhase.Stationary
			};
		}

		public static Vector3 mousePosition { get { return sMouse; } }
		public static bool GetMouseButton(int button) { return sButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return sButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return sButtonsUp[button]; }
		public static int touchCount { get { return sTouchCount; } }
		public static Touch GetTouch(int index)
		{
			if (index >= sTouchCount) throw new System.ArgumentException("Index out of bounds.");
			return sTouch;
		}
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains("key:" + key); }
		public static bool GetKeyUp(KeyCode key) { return sUp.Contains("key:" + key); }
		/// <summary>
		/// A button name that is not set up gives false here, while Unity throws an
		/// ArgumentException for it.
		/// </summary>
		public static bool GetButton(string name) { return sHeld.Contains("button:" + name); }
		public static bool GetButtonUp(string name) { return sUp.Contains("button:" + name); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
	}
}
