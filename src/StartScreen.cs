/*
 * Drives the start menu. Each time the menu is enabled it fills the best-stat labels, picks gold
 * or normal fonts, shows or hides the orb chest and the reward icons, and stacks the visible icons
 * downward. SetStartButtons picks which boost play buttons appear from three inputs: the update-2
 * unlock, the remove-ads purchase and mSpeedBoostAdButtonIsActive, which the Fuse configuration
 * callback and some ad results can turn off. The three start paths are normal, ad or free boost,
 * and paid or rewarded extra boost, and all of them end in PlayGame. Event handlers subscribed in
 * Awake and Start are removed in OnDestroy.
 */
using UnityEngine;
using System;

public class StartScreen : MonoBehaviour
{
    // Statics.
    private const float mIconStartPosY = -172.0f;
    private const float mIconSpacing   = 54.0f;

    // Best stats.
    public UILabel BestDistance;
    public UILabel BestScore;
    public UILabel BestOrbs;

    public UILabel BestDistanceMeters;

    // Orb chest (update 2).
    public GameObject LightOrbChest;
    public UILabel    OrbCurrencyLabel;

    // rewards.
    public GameObject ExtraLifeIcon;
    public GameObject UnlimitedAmmoIcon;
    public GameObject DoubleOrbsIcon;

    // Start menu buttons.
    public GameObject  QuitButton;
    public int       SpeedBoostCost = 500;

    public GreyOutButton OrbPlayButton;

    public GameObject DoublePlayAdButton;
    public GameObject DoublePlayFreeButton;

    public GameObject TripplePlayOrbButton;
    public GameObject TripplePlayFreeButton;

    /// <summary>
    /// Cached in Awake so the no-update-2 branch of SetStartButtons can undo the x centering
    /// applied to the triple play buttons.
    /// </summary>
    private Vector3 mTripplePlayOrbButtonOriginalPos;
    private Vector3 mTripplePlayFreeButtonOriginalPos;

    /// <summary>
    /// Starts true, so the ad button can show before the Fuse configuration arrives. The
    /// configuration callback overwrites it with the fetched value, and the AdsRemoved and
    /// InactiveLocation ad results clear it.
    /// </summary>
    private bool mSpeedBoostAdButtonIsActive = true;

    private void Awake()
    {
        // Hidden as soon as the object wakes; nothing in this class activates it again.
        QuitButton.SetActive(false);

        // A closed SpeedBoost ad is what starts the boosted run, so this handler must be attached
        // before OnBoostPlayPressed can be used.
        Singleton<GlobalAdController>.Instance.OnAdClosed += OnAdClosed;

        Fuse.OnGameConfigurationProcessed += OnFuseGameConfigurationProcessed;

        // cache off the orinal positions.
        mTripplePlayOrbButtonOriginalPos  = TripplePlayOrbButton.transform.localPosition;
        mTripplePlayFreeButtonOriginalPos = TripplePlayFreeButton.transform.localPosition;
    }

    //-------------------------------------------------------------------------
    void Start()
    {
        // Subscribed in Start rather than Awake; OnDestroy checks the singleton for null before
        // unsubscribing.
        Singleton<IAP>.Instance.OnPurchaseSuccessful += OnRemoveAdsPurchaseSuccessful;
    }

    //-------------------------------------------------------------------------
    void OnDestroy()
    {
        if (Singleton<IAP>.Instance != null)
        {
            Singleton<IAP>.Instance.OnPurchaseSuccessful -= OnRemoveAdsPurchaseSuccessful;
        }

        if (Singleton<GlobalAdController>.Instance)
        {
            Singleton<GlobalAdController>.Instance.OnAdClosed -= OnAdClosed;
        }

        Fuse.OnGameConfigurationProcessed -= OnFuseGameConfigurationProcessed;
    }

    //-------------------------------------------------------------------------
    private void OnFuseGameConfigurationProcessed()
    {
        bool fuseActive = false;

        // fuseActive starts false, so false is stored unless the call writes true into it.
        Fuse.GetValueAsBool("Ads_SpeedBoost_IsActive", ref fuseActive);

        mSpeedBoostAdButtonIsActive = fuseActive;

        if (!fuseActive)
        {
            if(DoublePlayAdButton != null)
            {
                DoublePlayAdButton.SetActive(false);
            }

            // Because fuse kicks in at different times, we must check the buttons again.
            SetStartButtons(Singleton<GameController>.Instance.RemoveAdsPurchased);
        }
    }

    //-------------------------------------------------------------------------
    private void OnEnable()
    {
        if (BestScore != null)
        {
            // "N0" adds group separators with no decimals, e.g. 12345 becomes "12,345" in an
            // English culture, while "0000" pads to four digits, e.g. 7 becomes "0007".
            BestScore.text = Singleton<StatsController>.Instance.ScoreBest.ToString("N0");
        }

        if (BestOrbs != null)
        {
            BestOrbs.text = Singleton<StatsController>.Instance.OrbsCollectedBest.ToString("0000");
        }

        if (BestDistance != null)
        {
            BestDistance.text = Singleton<StatsController>.Instance.DistanceRanBest.ToString("0000");
        }

        // A best value above zero gets the gold font and zero gets the normal one. The meters
        // label follows the distance value.
        BestScore.bitmapFont = Singleton<StatsController>.Instance.ScoreBest > 0 ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
        BestDistance.bitmapFont = Singleton<StatsController>.Instance.DistanceRanBest > 0 ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
        BestDistanceMeters.bitmapFont = Singleton<StatsController>.Instance.DistanceRanBest > 0 ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
        BestOrbs.bitmapFont = Singleton<StatsController>.Instance.OrbsCollectedBest > 0 ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
        // if not unlocked update 2 then don't show the orb chest and people can still play the game as normally
        if (!Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
        {
            if (LightOrbChest != null)
            {
               LightOrbChest.SetActive(false);
             }
        }
        else    // we have unlocked update two show the orb chest 
        {
            if (LightOrbChest != null)
            {
                LightOrbChest.SetActive(true);
            }

            // Show the orb currency.
            if (OrbCurrencyLabel != null)
            {
                OrbCurrencyLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
            }
        }

        // Counts the icons shown so far in the fixed order life, ammo, double orbs. Each shown
        // icon takes y = start - spacing * count, so hidden icons leave no gap.
        int activeIcons = 0;

        // extra lifes icon
        if (ExtraLifeIcon != null)
        {
            if (Singleton<GlobalGameVariables>.Instance.LifeReward > 0)
            {
                ExtraLifeIcon.SetActive(true);

                Vector3 updatedPos = ExtraLifeIcon.transform.localPosition;
                updatedPos.y       = mIconStartPosY - (mIconSpacing * activeIcons);

                ExtraLifeIcon.transform.localPosition = updatedPos;

                activeIcons++;

            }
            else
            {
                ExtraLifeIcon.SetActive(false);
            }
        }

        // Unlimited ammo icon 
        if (UnlimitedAmmoIcon != null)
        {
            // Shown for either a global reward or a quest reward queued for the next run.
            if (Singleton<GlobalGameVariables>.Instance.UnlimitedCherriesReward ||
                Singleton<QuestManager>.Instance.UnlimitedCherriesNextRun)
            {
                UnlimitedAmmoIcon.SetActive(true);

                Vector3 updatedPos   = UnlimitedAmmoIcon.transform.localPosition;
                updatedPos.y         = mIconStartPosY - (mIconSpacing * activeIcons);

                UnlimitedAmmoIcon.transform.localPosition = updatedPos;

                activeIcons++;
            }
            else
            {
                UnlimitedAmmoIcon.SetActive(false);
            }
        }

        // Double orbs icon.
        if (DoubleOrbsIcon != null)
        {
            if (Singleton<GlobalGameVariables>.Instance.DoubleOrbReward || 
                Singleton<QuestManager>.Instance.DoubleOrbsNextRun)
            {
                DoubleOrbsIcon.SetActive(true);

                Vector3 updatedPos = DoubleOrbsIcon.transform.localPosition;
                updatedPos.y       = mIconStartPosY - (mIconSpacing * activeIcons);

                DoubleOrbsIcon.transform.localPosition = updatedPos;

                activeIcons++;
            }
            else
            {
                DoubleOrbsIcon.SetActive(false);
            }

        }

        // Buttons are rebuilt on every enable, so purchase and reward state are current each time
        // the menu opens.
        SetStartButtons(Singleton<GameController>.Instance.RemoveAdsPurchased);
    }

    /// <summary>
    /// With update 2, the ad double-play button shows only if the flag is on and ads are not
    /// removed, and the free one shows exactly when ads are removed. The triple orb and triple free
    /// buttons are mutually exclusive on SpeedBoostReward. Without update 2, all four are hidden
    /// and the triple buttons go back to their cached positions. Example: removedAds true shows the
    /// free double button and skips the centering at the end.
    /// </summary>
    public void SetStartButtons(bool removedAds)
    {
        Debug.Log("Setting up boost buttons");

        bool hasUnlockedUpdate2 = Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features; 
        if (hasUnlockedUpdate2)
        {
            Debug.Log("We have update 2 features");
            if (DoublePlayAdButton != null)
            {
                if(!mSpeedBoostAdButtonIsActive)   
                {
                    DoublePlayAdButton.SetActive(false);
                }
                else
                {
                    DoublePlayAdButton.SetActive(!removedAds);
                }
            }

            if (DoublePlayFreeButton != null)
            {
                DoublePlayFreeButton.SetActive(removedAds);
            }

            if (TripplePlayOrbButton != null)
            {
                // If double play has been used, then the next play will be the triple play.
                TripplePlayOrbButton.SetActive(!Singleton<GlobalGameVariables>.Instance.SpeedBoostReward);
            }

            if (TripplePlayFreeButton != null)
            {
                // If double play has been used, then the next play will be the triple play.
                TripplePlayFreeButton.SetActive(Singleton<GlobalGameVariables>.Instance.SpeedBoostReward);
            }

            // Grey out the tripleplay button depending on if player has enough orbs.
            if (OrbPlayButton
                && TripplePlayOrbButton.activeInHierarchy)
            {
                OrbPlayButton.SetEffect(Singleton<GameController>.Instance.OrbCurrency < SpeedBoostCost);
            }
        }
        else
        {
            Debug.Log("we dont have update 2 features");
            if (DoublePlayAdButton != null)
            {
                DoublePlayAdButton.SetActive(false);
            }

            if (DoublePlayFreeButton != null)
            {
                DoublePlayFreeButton.SetActive(false);
            }

            if (TripplePlayOrbButton != null)
            {
                TripplePlayOrbButton.SetActive(false);
                TripplePlayOrbButton.transform.localPosition = mTripplePlayOrbButtonOriginalPos;
            }

            if (TripplePlayFreeButton != null)
            {
                TripplePlayFreeButton.SetActive(false);
                TripplePlayFreeButton.transform.localPosition = mTripplePlayFreeButtonOriginalPos;
            }


        }

        // See if we should center the play button.
        if (hasUnlockedUpdate2 && !removedAds && !mSpeedBoostAdButtonIsActive)
        {
            if (TripplePlayOrbButton != null)
            {
                Vector3 updatedPos  = TripplePlayOrbButton.transform.localPosition;
                updatedPos.x        = 0;
                TripplePlayOrbButton.transform.localPosition = updatedPos;
            }

            if (TripplePlayFreeButton != null)
            {
                Vector3 updatedPos  = TripplePlayFreeButton.transform.localPosition;
                updatedPos.x        = 0;
                TripplePlayFreeButton.transform.localPosition = updatedPos;

            }
        }
    }

    //-------------------------------------------------------------------------
    private void OnRemoveAdsPurchaseSuccessful(string sku)
    {
        // The sku is not checked; a successful purchase event always rebuilds the buttons as if
        // ads were removed.
        SetStartButtons(true);
    }

    //-------------------------------------------------------------------------
    public void OnPlayPressed()
    {
        // A normal start leaves the tutorial flags untouched.
        Singleton<GameController>.Instance.StartType = GameController.StartTypes.Normal;

        PlayGame(false);
    }

    //-------------------------------------------------------------------------
    public void OnBoostPlayPressedFree()
    {
        // Counts as a boost use and skips the tutorials, the same as a boost granted after an ad.
        Singleton<GameController>.Instance.StartType = GameController.StartTypes.Boost;
        Singleton<StatsController>.Instance.StartSpeedBoostsUsedTotal++;

        PlayGame(true);
    }

    //-------------------------------------------------------------------------
    public void OnBoostPlayPressed()
    {
        GlobalAdController.AdPlayResult result;
        // Does not start the game itself. On a successful play, the run begins in OnAdClosed once
        // the SpeedBoost ad closes, and any result not listed below does nothing here.
        Singleton<GlobalAdController>.Instance.PlayAd(GlobalAdController.AdLocations.SpeedBoost, out result);
        switch (result)
        {
            case GlobalAdController.AdPlayResult.AdProviderIssue:
                Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm,
                                                                 string.Format("{0}\n\n{1}", Language.Get("S_NO_AD_AVAILABLE"), Language.Get("S_PLEASE_TRY_AGAIN")),
                                                                 Language.Get("S_BUTTON_OK"),
                                                                 string.Empty,
                                                                 null,
                                                                 null);
                break;
            case GlobalAdController.AdPlayResult.AdsRemoved:
            case GlobalAdController.AdPlayResult.InactiveLocation:
                // Turns off the ad path until a later Fuse configuration sets the flag again, then
                // relays out the buttons the same way the configuration callback does.
                mSpeedBoostAdButtonIsActive = false;

                if (DoublePlayAdButton != null)
                {
                    DoublePlayAdButton.SetActive(false); 
                }

                // Because fuse kicks in at different times, we must check the buttons again.
                SetStartButtons(Singleton<GameController>.Instance.RemoveAdsPurchased);

                break;
            case GlobalAdController.AdPlayResult.NoInternet:
                // Uses a system dialog rather than the DialogManager dialog used for provider
                // issues.
                EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
                break;
        }
    }

    private void OnAdClosed(GlobalAdController.AdLocations location)
    {
        // Only the SpeedBoost location starts a run; ads closed at other locations are ignored.
        if(location == GlobalAdController.AdLocations.SpeedBoost)
        {
            Singleton<GameController>.Instance.StartType = GameController.StartTypes.Boost;
            Singleton<StatsController>.Instance.StartSpeedBoostsUsedTotal++;
            PlayGame(true);
        }
    }

    //-------------------------------------------------------------------------
    public void OnExtraBoostPlayPressed()
    {
        // Runs if there are enough orbs or a pending reward, and a pending reward is spent before
        // orbs. Example: 600 orbs and no reward deducts 500; 300 orbs and no reward makes the
        // press do nothing.
        if (Singleton<GameController>.Instance.OrbCurrency >= SpeedBoostCost ||
            Singleton<GlobalGameVariables>.Instance.SpeedBoostReward)
        {

            Singleton<StatsController>.Instance.StartSpeedBoostsUsedTotal++;

            if (!Singleton<GlobalGameVariables>.Instance.SpeedBoostReward)
            {
                Singleton<GameController>.Instance.ChangeOrbs(-SpeedBoostCost);
            }

            Singleton<GameController>.Instance.StartType = GameController.StartTypes.ExtraBoost;

            PlayGame(true);

            // Cleared only after PlayGame has run, so the state change happens while the reward is
            // still set.
            Singleton<GlobalGameVariables>.Instance.SpeedBoostReward = false;
        }
    }

    //-------------------------------------------------------------------------
    private void PlayGame(bool skipTutorial)
    {
        // Boosted starts mark both the flight and shoot tutorials done, so those tutorials are
        // skipped.
        if (skipTutorial)
        {
            Singleton<TutorialController>.Instance.DoneFlightTutorial = true;
            Singleton<TutorialController>.Instance.DoneShootTutorial = true;
        }

        // The level-start event is sent before the state switch to Game.
        EventsEngine.StartLevel();

        Singleton<StateManager>.Instance.SetState(StateManager.States.Game, true);
    }

    //-------------------------------------------------------------------------
    public void OnQuitPressed()
    {
        // Yes invokes QuitGame; No passes a null action.
        Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.YesNo, 
            Language.Get("S_SCORES_RESET_Q"), Language.Get("S_BUTTON_YES"), Language.Get("S_BUTTON_NO"),new Action(QuitGame),null);
    }

    //-------------------------------------------------------------------------
    public void QuitGame()
    {
        Application.Quit();
    }

    //-------------------------------------------------------------------------
    private void Update()
    {
        // Runs the network check every frame while this menu is active.
        NetworkConnectionChecker.Check();
    }
}
