// Stand-in for NGUI's RealTime (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Time that ignores Time.timeScale: it goes on while the game is paused (timeScale 0).
public class RealTime : MonoBehaviour
{
	/// Seconds since start-up, not scaled.
	public static float time { get { return Time.realtimeSinceStartup; } }

	/// The current frame's step, not scaled.
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
