// Stand-in for Chartboost's ChartboostSDK.Chartboost (plain stand-in, not the vendor's code). Interstitials are
// cached per location (failing without an internet connection); showing one prints its location, and it closes
// at once (didDisplayInterstitial, then didCloseInterstitial). Every answer arrives on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
#pragma warning disable 0067 // didDismissInterstitial, didClickInterstitial: nobody dismisses or clicks here
	public static class Chartboost
	{
		public static Action OnInitialised;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didClickInterstitial;

		private static bool sAutoCacheAds;
		private static HashSet<CBLocation> sCached = new HashSet<CBLocation>();

		// Host side: forgets the cached interstitials and the auto-cache setting.
		public static void Reset()
		{
			sAutoCacheAds = false;
			sCached.Clear();
		}

		public static void setAutoCacheAds(bool autoCacheAds)
		{
			sAutoCacheAds = autoCacheAds;
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return sCached.Contains(location);
		}

		public static void cacheInterstitial(CBLocation location)
		{
			Host.Later(() => Cache(location));
		}

		private static void Cache(CBLocation location)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				if (didFailToLoadInterstitial != null)
				{
					didFailToLoadInterstitial(location, CBImpressionError.InternetUnavailable);
				}
				return;
			}
			sCached.Add(location);
			if (didCacheInterstitial != null)
			{
				didCacheInterstitial(location);
			}
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!sCached.Remove(location))
			{
				Host.Later(() =>
				{
					if (didFailToLoadInterstitial != null)
					{
						didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
					}
				});
				return;
			}
			Debug.Log("Chartboost: showing an interstitial at " + location);
			Host.Later(() =>
			{
				if (didDisplayInterstitial != null)
				{
					didDisplayInterstitial(location);
				}
				if (didCloseInterstitial != null)
				{
					didCloseInterstitial(location);
				}
				if (sAutoCacheAds)
				{
					Cache(location);
				}
			});
		}

		internal static void FireInitialised()
		{
			if (OnInitialised != null)
			{
				OnInitialised();
			}
		}

	}
}
