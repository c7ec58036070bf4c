// The host's side of the engine stand-in (not part of Unity's API; the engine stand-in is not the real engine).
// A host (the example program, the tests) builds scenes, runs frames and hands on input through this class and the
// host-side members of Input (SetTouch, ReleaseTouch, PressKey), PlayerPrefs.FilePath, WWW.HostRemap,
// Application.internetReachability (settable) and Random.seed.
//
// A frame (Frame()): Time advances by FrameTime × timeScale; input for the frame is taken; delayed destroys that are due
// are queued; Start for every enabled active behaviour not started yet; Update; coroutines; Invoke/InvokeRepeating
// timers; animations, audio sources and particle systems advance; LateUpdate; trigger physics (OnTriggerEnter/Exit);
// OnBecameVisible/OnBecameInvisible; OnGUI; coroutines waiting for the end of the frame; pending destroys; a pending
// Application.LoadLevel. Destroys asked for between frames (by the host's input, a scene's build) take effect
// before the next frame begins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		// Unscaled length of one frame, in seconds.
		public static float FrameTime = 1f / 30f;

		// Builds the named scene (called by Application.LoadLevel, after the old scene's objects are gone).
		public static Action<string> SceneBuilder;

		// Scene names by build index, for Application.LoadLevel(int).
		public static List<string> SceneNames = new List<string> { "Boot", "BuildSecurity" };

		// Set by Application.Quit.
		public static bool QuitRequested;

		// Where Debug.Log and friends write (one call, one line).
		public static Action<string> Log = Console.WriteLine;

		// What the last OnGUI pass showed (labels, "[field text]", "<button label>").
		public static List<string> GuiLines = new List<string>();

		// Text typed into the focused OnGUI text field (consumed by it).
		public static string TypedText;

		// Label of the OnGUI button pressed for the coming frame (cleared after the OnGUI pass).
		public static string PressedButton;

		public static void Frame() { Engine.Frame(); }

		// Runs frames until that much unscaled time has passed (at least one frame).
		public static void RunFor(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.0001f));
			for (int i = 0; i < frames; i++) Engine.Frame();
		}

		// OnApplicationPause(paused) to every enabled behaviour on an active object.
		public static void ApplicationPause(bool paused) { Engine.ApplicationPause(paused); }

		// Every live GameObject (active or not), in creation order.
		// Between BeginScene and EndScene the host builds a scene as Unity loads it: nothing wakes until EndScene, which
		// runs Awake and OnEnable of every behaviour on an active object in the order they were added.
		public static void BeginScene() { Engine.sLoadingScene = true; }
		public static void EndScene() { Engine.EndScene(); }

		// A plugin's service answers on the next frame, as a device's answer arrives (ads, billing, sign-in...).
		public static void Later(Action action) { Engine.Later(action); }

		public static IEnumerable<GameObject> AllObjects { get { return Engine.LiveObjects(); } }

		// A fresh engine for the next test: every object is destroyed at once WITHOUT callbacks (no OnDisable/OnDestroy);
		// coroutines, invokes, pending destroys and loads are dropped; Time, Input, GUI state, trigger contacts,
		// QuitRequested, Application and Screen settings and AudioListener are reset. PlayerPrefs, WWW.HostRemap,
		// SceneBuilder, SceneNames, FrameTime, Log and Random are left as they are.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Application.Reset();
			Screen.Reset();
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			QuitRequested = false;
		}
	}
}
