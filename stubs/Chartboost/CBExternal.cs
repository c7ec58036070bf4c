// Stand-in for Chartboost's ChartboostSDK.CBExternal (plain stand-in, not the vendor's code): starting the SDK.
// The host calls init() once the scene is loaded (as the SDK's own object in the scene would); the game calls it
// again when the connection comes back. Chartboost.OnInitialised answers on the next frame.
using UnityEngine;

namespace ChartboostSDK
{
	public static class CBExternal
	{
		public static void init()
		{
			Host.Later(Chartboost.FireInitialised);
		}
	}
}
