// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, NetworkReachability, Screen, ScreenOrientation,
// SystemInfo, iPhone and iPhoneGeneration (engine stand-in; not the real engine).
// LoadLevel: called during a frame it happens at the end of that frame (after the destroys); called outside a frame
// (by the host) it happens at once. It destroys every object not marked DontDestroyOnLoad (OnDisable/OnDestroy run),
// then asks the host's Host.SceneBuilder to build the scene.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXWebPlayer = 3,
		WindowsPlayer = 2,
		WindowsWebPlayer = 5,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		// The host may set it (the device's network state).
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static int targetFrameRate { get; set; } = -1;

		public static void LoadLevel(string name)
		{
			if (Engine.sInFrame) Engine.sPendingLevel = name;
			else LoadLevelNow(name);
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Host.SceneNames.Count)
			{
				Debug.LogError("Application.LoadLevel: no scene at index " + index);
				return;
			}
			LoadLevel(Host.SceneNames[index]);
		}

		internal static void LoadLevelNow(string name)
		{
			Engine.DestroySceneObjects();
			Time.sLevelLoadTime = Time.time;
			if (Host.SceneBuilder != null) Host.SceneBuilder(name);
		}

		// Asks the host to stop (Host.QuitRequested) and writes the PlayerPrefs, as quitting does.
		public static void Quit()
		{
			Host.QuitRequested = true;
			PlayerPrefs.Save();
		}

		internal static void Reset()
		{
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
		}
	}

	public enum ScreenOrientation
	{
		AutoRotation = 5,
	}

	public static class Screen
	{
		public static int width { get { return 1136; } }
		public static int height { get { return 640; } }
		public static bool showCursor { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		internal static void Reset()
		{
			showCursor = true;
			orientation = ScreenOrientation.AutoRotation;
			autorotateToPortrait = false;
			autorotateToPortraitUpsideDown = false;
			autorotateToLandscapeLeft = true;
			autorotateToLandscapeRight = true;
		}
	}

	// A plain, not low-end device.
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "stand-in-device-0001"; } }
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return "Stand-in"; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int systemMemorySize { get { return 2048; } }
		public static bool supportsAccelerometer { get { return true; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsVibration { get { return true; } }
	}

	public enum iPhoneGeneration
	{
		Unknown = 0,
		iPhone5 = 12,
		iPadMini1Gen = 13,
		iPad4Gen = 14,
		iPhone5C = 15,
		iPhone5S = 16,
		iPad3Gen = 17,
		iPadMini2Gen = 18,
		iPad5Gen = 19,
		iPhone6 = 20,
		iPhone6Plus = 21,
	}

	public static class iPhone
	{
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}
}
