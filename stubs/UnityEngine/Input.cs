// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (engine stand-in; not the real engine).
// The host sets what the coming frame sees: SetTouch holds one finger (Began on its first frame, then Moved or
// Stationary) until ReleaseTouch (Ended on the next frame, gone after); PressKey holds a key down for the next frame only.
// The mouse follows the finger (button 0).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only None and Escape exist here, while Unity's KeyCode has a member for every key, so code
	/// naming any other key will not compile against this stub.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		internal int mFingerId;
		internal Vector2 mPosition;
		internal Vector2 mDeltaPosition;
		internal TouchPhase mPhase;

		public int fingerId { get { return mFingerId; } }
		public Vector2 position { get { return mPosition; } }
		public Vector2 deltaPosition { get { return mDeltaPosition; } }
		public TouchPhase phase { get { return mPhase; } }
	}

	public static class Input
	{
		// Host-side state.
		private static bool sHostHeld;
		private static Vector2 sHostPosition;
		private static readonly HashSet<KeyCode> sHostPressed = new HashSet<KeyCode>();

		// What the current frame sees.
		private static bool sTouchLive;
		private static Vector2 sLastPosition;
		private static Touch[] sTouches = new Touch[0];
		private static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> sKeysHeldLastFrame = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> sKeysHeld = new HashSet<KeyCode>();

		/// <summary>
		/// Both flags here are only stored and never read, so there is at most one touch and the
		/// mouse follows it even when simulateMouseWithTouches is false, unlike Unity, which stops
		/// simulating the mouse from touches then.
		/// </summary>
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;

		// ---- host side

		public static void SetTouch(Vector2 screenPosition)
		{
			sHostHeld = true;
			sHostPosition = screenPosition;
		}

		public static void ReleaseTouch() { sHostHeld = false; }

		public static void PressKey(KeyCode key) { sHostPressed.Add(key); }

		// ---- game side

		public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
		public static int touchCount { get { return sTouches.Length; } }
		public static Touch GetTouch(int index) { return sTouches[index]; }

		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return sKeysHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sKeysUp.Contains(key); }

		public static Vector3 mousePosition { get { return new Vector3(sLastPosition.x, sLastPosition.y, 0f); } }

		public static bool GetMouseButton(int button)
		{
			return button == 0 && sTouches.Length > 0 && sTouches[0].mPhase != TouchPhase.Ended;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && sTouches.Length > 0 && sTouches[0].mPhase == TouchPhase.Began;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && sTouches.Length > 0 && sTouches[0].mPhase == TouchPhase.Ended;
		}

		internal static void BeginFrame()
		{
			if (sHostHeld)
			{
				Touch t = new Touch();
				if (!sTouchLive) t.mPhase = TouchPhase.Began;
				else t.mPhase = sHostPosition == sLastPosition ? TouchPhase.Stationary : TouchPhase.Moved;
				t.mPosition = sHostPosition;
				t.mDeltaPosition = sTouchLive ? sHostPosition - sLastPosition : Vector2.zero;
				sLastPosition = sHostPosition;
				sTouchLive = true;
				sTouches = new Touch[] { t };
			}
			else if (sTouchLive)
			{
				Touch t = new Touch();
				t.mPhase = TouchPhase.Ended;
				t.mPosition = sLastPosition;
				sTouchLive = false;
				sTouches = new Touch[] { t };
			}
			else
			{
				sTouches = new Touch[0];
			}

			sKeysHeld.Clear();
			sKeysHeld.UnionWith(sHostPressed);
			sKeysDown.Clear();
			foreach (KeyCode k in sKeysHeld)
				if (!sKeysHeldLastFrame.Contains(k)) sKeysDown.Add(k);
			sKeysUp.Clear();
			foreach (KeyCode k in sKeysHeldLastFrame)
				if (!sKeysHeld.Contains(k)) sKeysUp.Add(k);
			sHostPressed.Clear();
		}

		internal static void EndFrame()
		{
			sKeysHeldLastFrame.Clear();
			sKeysHeldLastFrame.UnionWith(sKeysHeld);
		}

		internal static void Reset()
		{
			sHostHeld = false;
			sHostPosition = Vector2.zero;
			sHostPressed.Clear();
			sTouchLive = false;
			sLastPosition = Vector2.zero;
			sTouches = new Touch[0];
			sKeysDown.Clear();
			sKeysHeldLastFrame.Clear();
			sKeysUp.Clear();
			sKeysHeld.Clear();
			multiTouchEnabled = true;
			simulateMouseWithTouches = true;
		}
	}
}
