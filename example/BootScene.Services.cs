using ChartboostSDK;

namespace Example
{
	public static partial class BootScene
	{
		// The ad SDKs' own scene objects: Chartboost starts itself when the scene loads (Vungle and Fuse are started by
		// the game).
		static void Services()
		{
			CBExternal.init();
		}
	}
}
