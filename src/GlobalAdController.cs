using UnityEngine;

using System.Collections.Generic;



//
// NOTES
//
// FUSE ADS
// Fuse has separate ad calls for Interstitials and Rewarded Video
//
// CHARTBOOST ADS
// Chartboost has separate calls for specific locations
//
// GENERAL ADS
// We use an RNG call and the controller initialization to determine which ad type to show
//

public class GlobalAdController : Singleton<GlobalAdController>
{
    // Set this to register a function to call when an ad closes.
    public System.Action<AdLocations> OnAdClosed;

    #region Ad Structures
    //
    // An AdLocation defines a spot where an ad may play
    // To add a new location, use AdLocations and add the 
    // location name to the array.
    //
    public enum AdLocations
    {
        GameBoot,
        GameOver,
        SpeedBoost,
        ExtraLife,
        Count,
        Unknown
    }

    //
    // The ad delivery sources a location can use.
    //
    public enum AdTypes
    {
        Fuse,
        Chartboost,
        iAd,
        Leadbolt,
        Vungle,
        Unknown
    }

    /// <summary>
    /// The results that can happen when requesting an ad.
    /// </summary>
    public enum AdPlayResult
    {
        Unknown,
        AttemptingToShow,
        AdProviderIssue,
        NoInternet,
        AdsRemoved,
        InactiveLocation,
    }
    #endregion
    
    //
    // Each location stores it's line of ad types
    //
    private AdLocationUsage[] mAdLocationUsages = new AdLocationUsage[] {
            new AdLocationUsage(AdLocations.GameBoot, AdTypes.Chartboost),
            new AdLocationUsage(AdLocations.GameOver, AdTypes.Fuse),
            new AdLocationUsage(AdLocations.SpeedBoost, AdTypes.Chartboost),
            new AdLocationUsage(AdLocations.ExtraLife, AdTypes.Vungle)
    };

	private AdLocations mCachedLocation = AdLocations.Unknown;

    //
    // Returns the number of ads the play has seen at the game over screen
    //
    public int GameOverAdsShown
    {
        get;
        private set;
    }

    #region Monobehavior Functions
    void OnEnable()
    {
        GameOverAdsShown = PlayerPrefs.GetInt("Ads Shown", 0);
        
		FuseAPI.AdWillClose						+= this.OnAdClosedInternal;
		ChartboostWrapper.Instance.OnAdClosed	+= this.OnAdClosedInternal;
		VungleWrapper.Instance.OnAdClose		+= this.OnAdClosedInternal;
		Fuse.OnGameConfigurationProcessed		+= this.ProcessAdConfiguration;
    }

    void OnDisable()
    {
		FuseAPI.AdWillClose						-= this.OnAdClosedInternal;
		ChartboostWrapper.Instance.OnAdClosed	-= this.OnAdClosedInternal;
		VungleWrapper.Instance.OnAdClose		-= this.OnAdClosedInternal;
		Fuse.OnGameConfigurationProcessed		-= this.ProcessAdConfiguration;
    }
    #endregion

    #region Class Functions
    private void ProcessAdConfiguration()
    {
        Debug.Log("Global Ad Controller: Processing Fuse variables");

        for (int i = 0, iCount = (int) AdLocations.Count; i < iCount; ++i)
        {
            string activeVariableName = string.Format("Ads_{0}_IsActive", ((AdLocations) i).ToString());
            string adTypeVariableName = string.Format("Ads_{0}_AdTypes", ((AdLocations) i).ToString());

            bool usageState = mAdLocationUsages[i].IsActive;
            Fuse.GetValueAsBool(activeVariableName, ref usageState);
            mAdLocationUsages[i].IsActive = usageState;

            string adTypeString = string.Empty;
            Fuse.GetValueAsString(adTypeVariableName, ref adTypeString);

            ProcessRawAdTypeForLocation(adTypeString, mAdLocationUsages[i]);
        }
    }

    private void ProcessRawAdTypeForLocation(string rawAdType, AdLocationUsage location)
    {
        if (string.IsNullOrEmpty(rawAdType))
        {
            return;
        }

        location.ClearAdTypes();

        string[] splitRawAdType = rawAdType.Split('.');
        for (int i = 0, iCount = splitRawAdType.Length; i < iCount; i += 2)
        {
            int chance = 0;

            if (i + 1 >= iCount || !int.TryParse(splitRawAdType[i + 1], out chance))
            {
                chance = 0;
            }

            switch (splitRawAdType[i])
            {
                case "Chartboost":
                    location.RegisterAdType(AdTypes.Chartboost, chance);
                    break;
                case "Fuse":
                    location.RegisterAdType(AdTypes.Fuse, chance);
                    break;
                case "iAd":
                    location.RegisterAdType(AdTypes.iAd, chance);
                    break;
                case "Vungle":
                    location.RegisterAdType(AdTypes.Vungle, chance);
                    break;

                default:
                    location.RegisterAdType(AdTypes.Fuse, chance);
                    break;
            }
        }
    }

    //
    // Sets up initial Fuse calls 
    //
    public void Init()
    {
        ProcessAdConfiguration();
        VungleWrapper.Instance.Init();
    }

    /// <summary>
    /// Causes the global ad controller to play an ad.
    /// </summary>
    /// <param name="result">
    /// Value indicating the state we are in.
    /// </param>
    public void PlayAd(AdLocations adLocation, out AdPlayResult result)
    {
        //
        // Player is not allowed to play ads... 
        // they paid for the privilege of not seeing ads
        //
        if (GameController.Instance.RemoveAdsPurchased)
        {
            Debug.Log("Global Ad Controller: player has paid to turn off adverts");
            result = AdPlayResult.AdsRemoved;
            return;
        }

        //
        // We have no internet, Auto Return a false
        //
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Global Ad Controller: an internet connection is required");
            result = AdPlayResult.NoInternet;
            return;
        }

        
        AdLocationUsage currentLocationUsage = mAdLocationUsages[(int) adLocation];

        //
        // Get our randomized ad
        //
        AdLocationUsageAdEntry currentAdEntry = currentLocationUsage.PickAd();

        if (!currentLocationUsage.IsActive)
        {
            Debug.Log(string.Format("Global Ad Controller: Not showing requested {0} ad at {1} as that location is inactive", currentAdEntry.AdType.ToString(), adLocation.ToString()));
            result = AdPlayResult.InactiveLocation;
            return;
        }

        //
        // See what type of ad it is and try to show it
        // If one of them comes back as having an ad, return that we are attempting to show
        //
        bool attemptingToShowAd = false;
        switch (currentAdEntry.AdType)
        {
            case AdTypes.Fuse:
                attemptingToShowAd = Fuse.Instance.ShowFuseAd();
                break;
            case AdTypes.iAd:
                break;
            case AdTypes.Chartboost:
                attemptingToShowAd = ChartboostWrapper.Instance.ShowAd(adLocation.ToString());
                break;
            case AdTypes.Vungle:
                attemptingToShowAd = VungleWrapper.Instance.ShowAd();
                break;
        }

        mCachedLocation = adLocation;

        result = attemptingToShowAd ? AdPlayResult.AttemptingToShow : AdPlayResult.AdProviderIssue;
    }

    public void SaveGameOverAdsShown()
    {
        PlayerPrefs.SetInt("Ads Shown", ++GameOverAdsShown);
    }
    #endregion

    #region Delegate Callbacks

    //
    // Delegate for when we close an ad
    // 
    private void OnAdClosedInternal()
    {
        Debug.Log("Global Ad Controller: Ad was closed at location: " + mCachedLocation);

        switch (mCachedLocation)
        {
            case AdLocations.ExtraLife:
                break;
            case AdLocations.GameBoot:
                break;
            case AdLocations.GameOver:
                SaveGameOverAdsShown();
                break;
            case AdLocations.SpeedBoost:
                break;
        }


        if (OnAdClosed != null)
        {
            OnAdClosed(mCachedLocation);
        }
    }

    #endregion

    #region Inner Classes
    //
    // Entry that defines the ad type and it's weight for a location
    //
    private class AdLocationUsageAdEntry
    {
        public AdLocationUsageAdEntry(AdTypes adType, int chance)
        {
            AdType = adType;
            Chance = chance;
        }

        public AdTypes AdType
        {
            get;
            private set;
        }

        public int Chance
        {
            get;
            private set;
        }
    }

    private class AdLocationUsage
    {
        #region Instance Variables
        public bool IsActive;
        private AdLocations mAdLocation = AdLocations.Unknown;

        private List<AdLocationUsageAdEntry> mAdTypes = new List<AdLocationUsageAdEntry>(1);
        #endregion

        #region Constructors
        public AdLocationUsage(AdLocations adLocation, AdTypes initialAdType)
        {
            mAdLocation = adLocation;
            IsActive = true;
            mAdTypes.Add(new AdLocationUsageAdEntry(initialAdType, 100));
        }
        #endregion

        #region Class Functions
        public void ClearAdTypes()
        {
            mAdTypes.Clear();
        }

        public void RegisterAdType(AdTypes adType, int chance)
        {
            Debug.Log(string.Format("Global Ad Controller: registering {0} with a {1}% chance at {2}", adType.ToString(), chance, mAdLocation.ToString()));
            mAdTypes.Add(new AdLocationUsageAdEntry(adType, chance));
            mAdTypes.Sort((AdLocationUsageAdEntry a, AdLocationUsageAdEntry b) =>
            {
                return a.Chance.CompareTo(b.Chance);
            });
        }

        public AdLocationUsageAdEntry PickAd()
        {
            if (mAdTypes.Count == 1)
            {
                return mAdTypes[0];
            }

            int totalRange = 0;
            for (int i = 0, iCount = mAdTypes.Count; i < iCount; ++i)
            {
                totalRange += mAdTypes[i].Chance;
            }

            int rand = Random.Range(0, totalRange);

            int lastRange = 0;
            for (int i = 0, iCount = mAdTypes.Count; i < iCount; ++i)
            {
                lastRange += Mathf.FloorToInt(mAdTypes[i].Chance);
                if (rand < lastRange)
                {
                    return mAdTypes[i];
                }
            }

            return mAdTypes[0];
        }
        #endregion
    }
    #endregion
}
