// Stand-in for Unity's UnityEngine.Time (engine stand-in; not the real engine).
// Game time advances by the host's step × timeScale each frame; realtimeSinceStartup is the unscaled sum of the
// steps (not the wall clock), so runs are deterministic.
namespace UnityEngine
{
	public static class Time
	{
		internal static float sTime;
		internal static float sDeltaTime = 1f / 30f;
		internal static float sUnscaledDeltaTime = 1f / 30f;
		internal static float sRealtime;
		internal static float sTimeScale = 1f;
		internal static float sLevelLoadTime;
		internal static int sFrameCount;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float smoothDeltaTime { get { return sDeltaTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return sRealtime; } }
		public static float timeSinceLevelLoad { get { return sTime - sLevelLoadTime; } }
		public static int frameCount { get { return sFrameCount; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value < 0f ? 0f : value; }
		}

		internal static void BeginFrame(float step)
		{
			sFrameCount++;
			sUnscaledDeltaTime = step;
			sDeltaTime = step * sTimeScale;
			sTime += sDeltaTime;
			sRealtime += step;
		}

		internal static void Reset()
		{
			sTime = 0f;
			sRealtime = 0f;
			sTimeScale = 1f;
			sLevelLoadTime = 0f;
			sFrameCount = 0;
			sDeltaTime = Host.FrameTime;
			sUnscaledDeltaTime = Host.FrameTime;
			fixedDeltaTime = 0.02f;
		}
	}
}
