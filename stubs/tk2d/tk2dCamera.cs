// Stand-in for 2D Toolkit's tk2dCamera (2D sprite plugin stand-in; not the real plugin).
using UnityEngine;

/// A 2D camera whose view is measured in world units, its lower-left corner at the origin.
/// Without a matching override one world unit is one screen pixel.
public class tk2dCamera : MonoBehaviour
{
	/// The resolution the game's art was made for.
	public int nativeResolutionWidth = 1136;
	public int nativeResolutionHeight = 640;

	/// Scaling per screen resolution; the first that matches the screen is used.
	public tk2dCameraResolutionOverride[] resolutionOverride = new tk2dCameraResolutionOverride[0];

	Rect mScreenExtents;

	/// What the camera sees, in world units: (0, 0, screen width / scale, screen height / scale).
	public Rect ScreenExtents
	{
		get
		{
			UpdateCameraMatrix();
			return mScreenExtents;
		}
	}

	/// Works out the view from the screen size and the matching override.
	public void UpdateCameraMatrix()
	{
		int screenWidth = Screen.width;
		int screenHeight = Screen.height;
		float scale = 1f;

		foreach (tk2dCameraResolutionOverride ov in resolutionOverride)
		{
			if (ov != null && ov.Match(screenWidth, screenHeight))
			{
				if (ov.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitVisible
					&& nativeResolutionWidth > 0 && nativeResolutionHeight > 0)
				{
					scale = Mathf.Min(screenWidth / (float)nativeResolutionWidth, screenHeight / (float)nativeResolutionHeight);
				}
				break;
			}
		}

		mScreenExtents = new Rect(0f, 0f, screenWidth / scale, screenHeight / scale);
	}
}
