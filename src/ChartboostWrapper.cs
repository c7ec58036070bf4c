using UnityEngine;
using ChartboostSDK;

public class ChartboostWrapper : Singleton<ChartboostWrapper>
{	
	// Callback for after the ad is closed
	public System.Action OnAdClosed;

	public bool IsPlayingAd { get; private set; }

	private void OnEnable()
	{
		// Add callbacks for after chartboost initialises, the cache an ad is downloaded and actually displayed
		Chartboost.OnInitialised += OnInitialised;
		Chartboost.didFailToLoadInterstitial += OnDidFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += OnDidDismissInterstitial;
		Chartboost.didCloseInterstitial += OnDidCloseInterstitial;
		Chartboost.didCacheInterstitial += OnDidCacheInterstitial;
		Chartboost.didDisplayInterstitial += OnDidDisplayInterstitial;
		Chartboost.didClickInterstitial += OnDidClickInterstitial;
		
		// Add a callback for if the internet connection changes
		NetworkConnectionChecker.NetworkConnectionReestablished += OnNetworkConnectionReestablished;
	}
	
	private void OnDisable()
	{
		// Unhook the callbacks
		Chartboost.OnInitialised -= OnInitialised;
		Chartboost.didFailToLoadInterstitial -= OnDidFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= OnDidDismissInterstitial;
		Chartboost.didCloseInterstitial -= OnDidCloseInterstitial;
		Chartboost.didCacheInterstitial -= OnDidCacheInterstitial;
		Chartboost.didDisplayInterstitial -= OnDidDisplayInterstitial;
		Chartboost.didClickInterstitial -= OnDidClickInterstitial;
	}
	
	private void OnDestroy()
	{
		NetworkConnectionChecker.NetworkConnectionReestablished -= OnNetworkConnectionReestablished;
	}

	// Now that the Chartboost API has been initialised
	private void OnInitialised()
	{
		Debug.Log("Chartboost: Initialised, now precaching the first ads");
		
		Chartboost.setAutoCacheAds(true);

		// Now loop and cache all of our interstitials from their locations		
		for (int i = 0; i < (int)GlobalAdController.AdLocations.Count; ++i)
		{
			CacheInterstitial(CBLocation.locationFromName(((GlobalAdController.AdLocations)i).ToString()));
		}
	}

	/// <summary>
	/// Called when the network connection is lost and then re-established.
	/// </summary>
	private void OnNetworkConnectionReestablished()
	{
		Debug.Log("Chartboost: Reinitialising now that an internet connection has been established");

		// Can only reinitialise Chartboost when the app is running
		// Once it's in the background, it's sessionIDs etc get mixed up
		// and all following calls to Chartboost are thrown into the background
		// waiting for the app to come back to the foreground
		CBExternal.init();
	}

	/// <summary>
	/// Plays a Chartboost ad if one is cached, otherwise starts caching one.
	/// </summary>
	/// <returns><c>true</c> if ad can be shown, <c>false</c> if not.</returns>
	/// <param name="locationStr">Location string.</param>
	public bool ShowAd(string locationStr)
	{
		CBLocation location = CBLocation.locationFromName(locationStr);

		if (Chartboost.hasInterstitial(location))
		{
			Debug.Log("Chartboost: Attempting To show an interstitial for " + location.ToString());
			LockGame();
			Chartboost.showInterstitial(location);
			return true;
		}

		Debug.Log("Chartboost: No Interstitial cached, attempting to cache one now for " + location.ToString());
		CacheInterstitial(location);
		return false;
	}
	
	// How handle the various Chartboost callbacks
	private void OnDidFailToLoadInterstitial(CBLocation location, CBImpressionError error)
	{
		Debug.Log("Chartboost: Failed to load an interstitial for " + location.ToString() + ". Error: " + error);
		IsPlayingAd = false;
		UnlockGame(location);
	}
	
	private void OnDidDismissInterstitial(CBLocation location)
	{
		Debug.Log("Chartboost: Dismissed an interstitial for " + location.ToString());
		IsPlayingAd = false;
		UnlockGame(location);

		if (OnAdClosed != null)
		{
			OnAdClosed.Invoke();
		}
	}
	
	private void OnDidCloseInterstitial(CBLocation location)
	{
		Debug.Log("Chartboost: Closed an interstitial for " + location.ToString());
		IsPlayingAd = false;
		UnlockGame(location);

		if (OnAdClosed != null)
		{
			OnAdClosed.Invoke();
		}
	}
	
	private void OnDidCacheInterstitial(CBLocation location)
	{
		Debug.Log("Chartboost: Cached an interstitial for " + location.ToString());
	}
	
	private void OnDidDisplayInterstitial(CBLocation location)
	{
		Debug.Log("Chartboost: Shown an interstitial for " + location.ToString());
		IsPlayingAd = true;
		LockGame();
	}
	
	private void OnDidClickInterstitial(CBLocation location)
	{
		Debug.Log("Chartboost: Clicked an interstitial for " + location.ToString());
		
		// @NOTE - an interstital can say it's cached even if it needs an internet connection to display.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
	}

	// Locks/Unlocks the game when interstitial appears/disappears
	private void LockGame()
	{
		UIButton.sInputLocked = true;
		UIButtonMessage.sLocked = true;
		Time.timeScale = 0;
	}
	
	private void UnlockGame(CBLocation location)
	{
		UIButton.sInputLocked = false;
		UIButtonMessage.sLocked = false;
		Time.timeScale = 1;
	}

	private void CacheInterstitial(CBLocation location)
	{
		if (Chartboost.hasInterstitial(location))
		{
			Debug.Log("Chartboost: Already have a cached interstitial for " + location.ToString());
			return;
		}
				
		Debug.Log("Chartboost: Caching interstitial for " + location.ToString());
		Chartboost.cacheInterstitial(location);
	}
}
