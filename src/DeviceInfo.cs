/*
 * Wraps Unity's Application, Screen and SystemInfo queries in static read-only properties covering
 * platform, screen shape, memory and hardware features. Each property reads the live value on
 * every access, so results follow screen size or orientation changes and nothing is cached here.
 */
using UnityEngine;

//-----------------------------------------------------------
// Holds data about various attributes of the device we're
// running the app on.
//-----------------------------------------------------------
public static class DeviceInfo
{
	// We only care if it's widescreen (>1.333) vs legacy (<=1.333).
	private const float kWidescreenDetectionRatio = 1.3333334f;

	//--------------------------------------------------------

	public static bool IsEditor           { get { return Application.isEditor; } }
	public static bool IsiOS              { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
	public static bool IsAndroid          { get { return Application.platform == RuntimePlatform.Android; } }
	public static bool IsWindows          { get { return Application.platform == RuntimePlatform.WindowsPlayer; } }
	/// <summary>
	/// True for either the Windows or the macOS web player.
	/// </summary>
	public static bool IsWebPlayer        { get { return Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer; } }
	
	public static bool IsiPod             { get { return false; } }
	public static bool IsiPhone           { get { return false; } }
	public static bool IsiPad             { get { return false; } }
	public static bool IsiPadMini         { get { return false; } }
	
	/// <summary>
	/// 1024x768 gives 1.3333334f, equal to the threshold and so not widescreen; 1920x1080 gives
	/// about 1.78 and is widescreen.
	/// </summary>
	public static bool IsWidescreen       { get { return AspectRatio > kWidescreenDetectionRatio; } }
	public static Vector2 ScreenResolution{ get { return new Vector2( Screen.width, Screen.height ); } }
	public static float AspectRatio       { get { return (float)Screen.width / (float)Screen.height; } }
	//--------------------------------------------------------
	// Some people can't handle the float approximations of
	// the aspect ratios, so we should be careful of what we
	// rely on.
	//--------------------------------------------------------
	public static string AspectRatioAsString
	{
		get
		{
			// Finds a small whole-number ratio by stepping x and adding height/width to y until y
			// lands near an integer; e.g. 1920x1080 gives 0.5625, y first reaches 9.0 at x = 16,
			// yielding '16:9', while 1024x768 gives '4:3' at x = 4.
			float inversedRatio = (float)Screen.height / (float)Screen.width;
			//now loop, incrementing x and y
			float x = 1.0f;
			float y = inversedRatio;
			// The 0.01 tolerance absorbs float error that builds up over the repeated additions.
			while( Mathf.Abs( y - Mathf.Round( y ) ) > 0.01f )
			{
				x += 1.0f;
				y += inversedRatio;
			}
			// The n0 format rounds both values, so y = 8.996 still prints as 9.
			return string.Format( "{0:n0}:{1:n0}", x, y );
		}
	}
	/// <summary>
	/// A square screen is neither landscape nor portrait.
	/// </summary>
	public static bool IsLandscape        { get { return Screen.width > Screen.height; } }
	public static bool IsPortrait         { get { return Screen.height > Screen.width; } }
	
	/// <summary>
	/// The memory buckets in megabytes do not overlap, e.g. 300 MB is only Is512MBDevice, and above
	/// 1024 MB all three are false.
	/// </summary>
	public static bool Is256MBDevice      { get { return SystemMemorySize <= 256; } }
	public static bool Is512MBDevice      { get { return SystemMemorySize > 256 && SystemMemorySize <= 512; } }
	public static bool Is1024MBDevice     { get { return SystemMemorySize > 512 && SystemMemorySize <= 1024; } }
	public static string DeviceUID        { get { return SystemInfo.deviceUniqueIdentifier; } }
	public static string DeviceModel      { get { return SystemInfo.deviceModel; } }
	public static string DeviceName       { get { return SystemInfo.deviceName; } }
	public static int GraphicsMemorySize  { get { return SystemInfo.graphicsMemorySize; } }
	public static int SystemMemorySize    { get { return SystemInfo.systemMemorySize; } }
	
	public static bool SupportsAccelerometer      { get { return SystemInfo.supportsAccelerometer; } }
	public static bool SupportsGyroscope          { get { return SystemInfo.supportsGyroscope; } }
	public static bool SupportsLocationServices   { get { return SystemInfo.supportsLocationService; } }
	public static bool SupportsVibration          { get { return SystemInfo.supportsVibration; } }
}
