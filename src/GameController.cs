using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// GameController controls basics of the game
// - game level start and restart
// - camera ceiling height (because the ceiling goes up and down in the cave levels)
// - track speed (because this changes drastically for special events)

public class GameController : Singleton<GameController>
{
    public enum FloorTypes
    {
        Dust,
        Grass,
        Wood
    }

    public enum StartTypes
    {
        Normal,
        Boost,
        ExtraBoost
    }

    public enum SlowDownCauses
    {
        Flourish,
        Death,
        SpeedHoop
    }

    public StartTypes StartType;

    [RangeAttribute(0.5f, 1)]   // max limit seems to work around some bug with iOS 7
    public float CeilingPercentage = 0.85f;
    public tk2dCamera tk2dCam;
    public float TrackSpeedBoostStart = 0.33f;
    public float TrackSpeedExtraBoostStart = 0.5f;
    public float _TrackSpeedMinimum = 200f;
    public float _TrackSpeedMaximum = 800f;
    public EasingType TrackSpeedCurve = EasingType.Sine;
    [RangeAttribute(0f, 0.1f)]
    public float TrackSpeedIncreaseRate = 0.033f;
    public float TrackSpeed = 200f;
    private float mTestTrackSpeed = 400f;        // this is the target speed we want to reach. See Track[x].cs comments
    private float mPointAlongTrackSpeedCurve = 0;
    public float RealTrackSpeed = 0f;
    [HideInInspector] public float CeilingHeight;
    [HideInInspector] public bool IsGameRunning;
    private float mInitialTrackSpeed;
    private float mTargetTrackSpeed;
    private float mTrackSpeedUpdateTime;
    private float mTrackSpeedUpdateStartTime;
    private bool mUpdatingTrackSpeed = false;
    [HideInInspector] public bool IsGamePaused = true;
    public Player Switch;
    private float mOriginalCeilingHeight;

    public bool PerformingFlourish = false;
    private bool mPerformingSpeedHoop = false;

    public float DefaultFloorPos = 70f;
    public float WaterFloorPos = -25f;
    public float BridgeFloorPos = 45f;
    public float SpikesFloorFos = -25f;

    public float SpeedHoopIncrease;

    public List<Camera> Cameras = new List<Camera>();

    public float CeilingTransitionTime = 1f;
    public float FloorTransitionTime = 1f;

    public FloorTypes FloorType = FloorTypes.Grass;

    public float DistanceRan;
    public int OrbsCollected;

    public int RunNumberThisBoot = 0;

    public SlowDownCauses SlowDownCause { get; private set; }

    public float TrackSpeedMinimum
    {
        get
        {
            return _TrackSpeedMinimum;
        }
        set
        {
            _TrackSpeedMinimum = value;
            mTrackSpeedDifference = TrackSpeedMaximum - TrackSpeedMinimum;
        }
    }

    public float TrackSpeedMaximum
    {
        get
        {
            return _TrackSpeedMaximum;
        }
        set
        {
            _TrackSpeedMaximum = value;
            mTrackSpeedDifference = TrackSpeedMaximum - TrackSpeedMinimum;
        }
    }

    public float DeltaTrackSpeed { get; private set; }
    public float PointAlongTrackSpeedCurve
    {
        get
        {
            return mPointAlongTrackSpeedCurve;
        }
    }
    public float mTrackSpeedDifference { get; private set; }
    public float TrackSpeedIncrease { get; private set; }

    public bool PerformingSpeedHoop
    {
        get
        {
            return mPerformingSpeedHoop;
        }
        set
        {
            // these two bits of logic are awkwardly bound here - ideally refactor so the spawner is toggled by an event in response to something else such as the speedhoop
            Singleton<LightOrbSpawner>.Instance.SetSpawnRanges(value);
            Switch.SetTurboTrail(value);
            mPerformingSpeedHoop = value;
        }
    }

    public float TimeSinceLevelStart { get; private set; }

    private string _CharityMoneyRaised;
    public string CharityMoneyRaised
    {
        get
        {
            return _CharityMoneyRaised;
        }
        private set
        {
            _CharityMoneyRaised = value;
        }
    }

    public bool HasGainedExtraLifeThisRun
    {
        get;
        set;
    }

    bool mResumeMusic;
    float mResumeTime;
    float mMusicDelay = 0.5f;

    public bool KiteShownThisRun;
    public bool KiteCollected;

    [HideInInspector]
    public string OSVersion;

    [HideInInspector]
    public bool RemoveAdsPurchased = false;

    public bool IsInTrialMode;

    public int NumMysteryBoxesOwned;
    public int OrbCurrency;

    public bool LevelFinished = false;

    public bool DoubleOrbsNextRun;
    public bool UnlimitedCherriesNextRun;

    public bool ForceUpdate2;
    public SwitchKite SwitchKite;

    public override void Awake()
    {
        base.Awake();
        // need to do lots of these things to get things working for both Android & iOS

        SetTargetFrameRate();

        TrackSpeedIncreaseRate *= Application.targetFrameRate;

        // pre-caching? calls Instance stuff
        Singleton<IAP>.Instance.Init();     // inited here so that we can check amounts earned when game closes

        mOriginalCeilingHeight = tk2dCam.ScreenExtents.height * CeilingPercentage;
        CeilingHeight = mOriginalCeilingHeight;

        //pre-caching
        mTrackSpeedDifference = TrackSpeedMaximum - TrackSpeedMinimum;
        DeltaTrackSpeed = 0f;

        CharityMoneyRaised = "Â£0.00";
        KiteCollected = (PlayerPrefs.GetInt("KiteCollected", 0) == 1);
        NumMysteryBoxesOwned = 0;

        HasGainedExtraLifeThisRun = false;

        //clever clogs iOS
        ResetBadgeCount();

        RemoveAdsPurchased = (PlayerPrefs.GetInt("AdsRemoved", 0) == 1);

        OrbCurrency = PlayerPrefs.GetInt("OrbCurrency", 0);
    }

    private void SetTargetFrameRate()
    {
        int targetFrameRate = 30;
        Application.targetFrameRate = targetFrameRate;
    }

    public void CanUseUpdate2Features()
    {
        if (!Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features && !Singleton<GlobalGameVariables>.Instance.PlayedSinceUpdate2)
        {
            Singleton<GlobalGameVariables>.Instance.PlayedSinceUpdate2 = true;
            Singleton<GlobalGameVariables>.Instance.DistanceRanAtStartOfUpdate2 = Singleton<StatsController>.Instance.DistanceRanTotal;
            Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features = false;
        }
    }
    public bool CheckUnlockUpdate2Features()
    {
        if (!Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
        {
            float distanceRan = Singleton<StatsController>.Instance.DistanceRanTotal - Singleton<GlobalGameVariables>.Instance.DistanceRanAtStartOfUpdate2;
            if (distanceRan >= Singleton<FuseServerVariables>.Instance.Update2DistanceNeeded || ForceUpdate2)
            {
                Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features = true;
                Debug.Log("UNLOCKED UPDATE 2!!!");

                ChangeOrbs(Singleton<FuseServerVariables>.Instance.Update2FreeOrbs);

                string dialogBodyText1 = Language.Get("S_POSITIVE_FEEDBACK_01");
                string dialogBodyText2 = Language.GetFormatted("S_START_MODES_UNLOCKED", Singleton<FuseServerVariables>.Instance.Update2FreeOrbs);

                Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.ConfirmLarge, dialogBodyText1 + "\n\n" + dialogBodyText2, Language.Get("S_BUTTON_OK"), string.Empty, Singleton<StateManager>.Instance.Common.PulsateQuestButton, Singleton<StateManager>.Instance.Common.PulsateQuestButton);
                return true;
            }
            else
            {
                string dialogBodyText1 = Language.Get("S_POSITIVE_FEEDBACK_07");
                string dialogBodyText2 = Language.GetFormatted("S_UNLOCK_START_MODES", Singleton<FuseServerVariables>.Instance.Update2DistanceNeeded - distanceRan);


                Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.ConfirmLarge, dialogBodyText1 + "\n\n" + dialogBodyText2, Language.Get("S_BUTTON_OK"), string.Empty, null, null);
                return true;
            }
        }

        return false;
    }

    public void ChangeOrbs(int amount)
    {
        OrbCurrency += amount;

        PlayerPrefs.SetInt("OrbCurrency", OrbCurrency);
    }

    public void SetOrbs(int amount)
    {
        OrbCurrency = amount;

        PlayerPrefs.SetInt("OrbCurrency", OrbCurrency);
    }

    void OnFuseGameConfigurationProcessed()
    {
        Fuse.GetValueAsFloat("TrackSpeedMinimum", ref _TrackSpeedMinimum);
        Fuse.GetValueAsFloat("TrackSpeedMaximum", ref _TrackSpeedMaximum);
        mTrackSpeedDifference = TrackSpeedMaximum - TrackSpeedMinimum;
        Fuse.GetValueAsString("CharityMoneyRaised", ref _CharityMoneyRaised);           // can be retrieved from server, but always defaults to this
    }

    public bool CanShowGameOverAd()
    {
        if (RemoveAdsPurchased)
        {
            return false;
        }

        return (RunNumberThisBoot % Singleton<FuseServerVariables>.Instance.GameOverAdFrequency == 0);
    }

    public bool CanShowBootAd()
    {
        if (RemoveAdsPurchased)
        {
            return false;
        }

        int gameBootsCount = PlayerPrefs.GetInt("GameBootsCount", 0);
        PlayerPrefs.SetInt("GameBootsCount", ++gameBootsCount);
        PlayerPrefs.Save();

        return (gameBootsCount % Singleton<FuseServerVariables>.Instance.GameBootAdFrequency == 0);
    }

    void OnFacebookSessionOpened()
    {
        int connectRunNumber = PlayerPrefs.GetInt("FirstConnectionToFacebook", -1);
        if (connectRunNumber == -1)
        {
            ReportConnectionToFacebook();
            PlayerPrefs.SetInt("FirstConnectionToFacebook", this.GetRunNumberRaw());
            PlayerPrefs.Save();
        }
    }

    void OnTwitterLoginSucceeded(string screenName)
    {
        int connectRunNumber = PlayerPrefs.GetInt("FirstConnectionToTwitter", -1);
        if (connectRunNumber == -1)
        {
            ReportConnectionToTwitter();
            PlayerPrefs.SetInt("FirstConnectionToTwitter", this.GetRunNumberRaw());
            PlayerPrefs.Save();
        }
    }

    void Start()
    {
        Shader.WarmupAllShaders();

        Fuse.OnGameConfigurationProcessed += OnFuseGameConfigurationProcessed;
        FacebookManager.sessionOpenedEvent += OnFacebookSessionOpened;
        TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
        EventsEngine.OnGamePaused += OnGamePaused;
        EventsEngine.OnGameResumed += OnGameResumed;
        EventsEngine.OnLevelStarted += OnLevelStarted;
        EventsEngine.OnLevelFinished += OnLevelFinished;
        EventsEngine.OnLevelRestarted += OnLevelRestarted;

        // initialize states
        Singleton<StateManager>.Instance.Init();

        Singleton<MysteryBoxSetup>.Instance.Init();
        Singleton<GlobalAdController>.Instance.Init();

        Achievements.Reconnect();

        if (CanGiveSwitchPresent())
        {
            GiveSwitchPresent();
        }
    }

    void Update()
    {
        TimeSinceLevelStart += Time.deltaTime;

        if (mResumeMusic
            && (Time.realtimeSinceStartup - mResumeTime) > mMusicDelay)
        {
            Singleton<SoundManager>.Instance.ResumeBackgroundMusic();
            mResumeMusic = false;
        }

        // if we haven't added the switch to the stage yet, the script won't be enabled so this just stops the
        // exceptions that occur between the games start and the switch being added
        if (!Switch)
        {
            return;
        }

        if (Switch.IsDying())
        {
            DeltaTrackSpeed = TrackSpeed * Time.deltaTime;
            return;
        }

        if (mUpdatingTrackSpeed)
        {
            float timeDifference = (Time.time - mTrackSpeedUpdateStartTime);
            float lerpModifier = timeDifference / mTrackSpeedUpdateTime;
            TrackSpeed = Mathf.Lerp(mInitialTrackSpeed, mTargetTrackSpeed, lerpModifier);
            if (lerpModifier >= 1.0f)
            {
                TrackSpeed = mTargetTrackSpeed;
                mUpdatingTrackSpeed = false;
            }
        }
        else if (!PerformingFlourish && !PerformingSpeedHoop && !Switch.CameraCatchUp
            && Switch.IsAlive() && Singleton<StateManager>.Instance != null && Singleton<StateManager>.Instance.State == StateManager.States.Game
            && (!Singleton<TutorialController>.Instance.IsTutorialActive() || Time.timeScale != 0f))
        {
            if (mPointAlongTrackSpeedCurve < 1f)
            {
                // we can essentially ignore time here because track speed does not need to be wall time based, only wall time indicates how fast it should change(rate of change)
                mPointAlongTrackSpeedCurve += (TrackSpeedIncreaseRate / mTrackSpeedDifference) * Time.deltaTime;
                float curveResult = 0f;
                switch (TrackSpeedCurve)
                {
                    case EasingType.Linear:
                        curveResult = AnimationCurves.EaseOut(mPointAlongTrackSpeedCurve, EasingType.Linear);
                        break;
                    case EasingType.Sine:
                        curveResult = AnimationCurves.EaseOut(mPointAlongTrackSpeedCurve, EasingType.Sine);
                        break;
                    case EasingType.Quadratic:
                        curveResult = AnimationCurves.EaseOut(mPointAlongTrackSpeedCurve, EasingType.Quadratic);
                        break;
                    case EasingType.Cubic:
                        curveResult = AnimationCurves.EaseOut(mPointAlongTrackSpeedCurve, EasingType.Cubic);
                        break;
                    case EasingType.Quartic:
                        curveResult = AnimationCurves.EaseOut(mPointAlongTrackSpeedCurve, EasingType.Quartic);
                        break;
                    case EasingType.Quintic:
                        curveResult = AnimationCurves.EaseOut(mPointAlongTrackSpeedCurve, EasingType.Quintic);
                        break;
                }
                TrackSpeed = Mathf.Lerp(TrackSpeedMinimum, TrackSpeedMaximum, curveResult);
                RealTrackSpeed = TrackSpeed;

                mTargetTrackSpeed = TrackSpeed;
            }
        }

        DeltaTrackSpeed = TrackSpeed * Time.deltaTime;

        DistanceRan += DeltaTrackSpeed * 0.01f;

        // stuff dependent on running
        Singleton<QuestManager>.Instance.CachedQuestEventEntries["distance_travelled"].Value += (int)DistanceRan - Singleton<StatsController>.Instance.DistanceRan;

        // update stats
        Singleton<StatsController>.Instance.DistanceRan = (int)DistanceRan;
        Singleton<StatsController>.Instance.Score = Singleton<Scoring>.Instance.Score;
        Singleton<StatsController>.Instance.OrbsCollected = OrbsCollected;

        TrackSpeedIncrease = TrackSpeed / 280f;
    }

    public void ReInitTrackSpeedAfterContinue()
    {
        if (mPointAlongTrackSpeedCurve >= 1f)
        {
            mPointAlongTrackSpeedCurve = 0.98f;     // to get around some precision errors, this will release at 280
        }
    }
    
    void OnDestroy()
    {
        EventsEngine.OnGamePaused -= OnGamePaused;
        EventsEngine.OnGameResumed -= OnGameResumed;
        EventsEngine.OnLevelStarted -= OnLevelStarted;
        EventsEngine.OnLevelFinished -= OnLevelFinished;
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;

        Fuse.OnGameConfigurationProcessed -= OnFuseGameConfigurationProcessed;
        FacebookManager.sessionOpenedEvent -= OnFacebookSessionOpened;
        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
    }

    private void OnGamePaused()
    {
        IsGamePaused = true;
        Time.timeScale = 0;
    }

    private void OnGameResumed()
    {
        IsGamePaused = false;
        Time.timeScale = 1f;
    }

    private void OnLevelStarted()
    {
        LevelFinished = false;
        KiteShownThisRun = false;
        IsGamePaused = false;
        Time.timeScale = 1f;

        TimeSinceLevelStart = 0f;

        HasGainedExtraLifeThisRun = false;

        NumMysteryBoxesOwned = (Singleton<GlobalGameVariables>.Instance.PresentCollected && !Singleton<GlobalGameVariables>.Instance.PresentOpened) ? 1 : 0;

        if (Singleton<GlobalGameVariables>.Instance.DoubleOrbReward)
        {
            DoubleOrbsNextRun = true;
            Singleton<GlobalGameVariables>.Instance.DoubleOrbReward = false;
        }

        if (Singleton<GlobalGameVariables>.Instance.UnlimitedCherriesReward)
        {
            UnlimitedCherriesNextRun = true;
            Singleton<GlobalGameVariables>.Instance.UnlimitedCherriesReward = false;
        }

    }

    private void OnLevelFinished()
    {
        DoubleOrbsNextRun = false;
        UnlimitedCherriesNextRun = false;

        if (Singleton<AchievementsManager>.Instance)
        {
            Singleton<AchievementsManager>.Instance.CheckAchievements();
        }

        if (PlayerPrefs.GetInt("UpdateLeaderboardsAfterAndroidFix", 0) == 0)
        {
            UpdateLeaderboardsAfterAndroidFix();
        }
        else
        {
            UpdateLeaderboards();
        }

        if (Switch && !Switch.IsAlive())
        {
            // increment run number every time switch finishes levels for stats
            int runNum = PlayerPrefs.GetInt("RunNumber", 0);
            runNum++;
            PlayerPrefs.SetInt("RunNumber", runNum);
            PlayerPrefs.Save();

            ReportRunComplete();

            RunNumberThisBoot++;
        }

        LevelFinished = true;

        Singleton<MysteryBoxCountParticlesController>.Instance.Reset();

        StopAllCoroutines();
    }

    private void UpdateLeaderboards()
    {
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_BEST_DISTANCE", (long)DistanceRan);   // highest distance
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_TOTAL_DISTANCE", (long)(Singleton<StatsController>.Instance.DistanceRanTotal + DistanceRan));    // total distance
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_BEST_SCORE", Singleton<Scoring>.Instance.Score); // highest score
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_TOTAL_SCORE", Singleton<StatsController>.Instance.ScoreTotal + Singleton<Scoring>.Instance.Score);  // total score
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_BEST_ORBS", this.OrbsCollected);  // highest orbs in a run
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_TOTAL_ORBS", Singleton<StatsController>.Instance.OrbsCollectedTotal + this.OrbsCollected);  // total orbs collected
    }

    // runs once after the bug fix in version 1.0.2 to submit the best values, afterwards the above method is used
    private void UpdateLeaderboardsAfterAndroidFix()
    {
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_BEST_DISTANCE", Singleton<StatsController>.Instance.DistanceRanBest);   // highest distance
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_TOTAL_DISTANCE", Singleton<StatsController>.Instance.DistanceRanTotal);    // total distance
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_BEST_SCORE", Singleton<StatsController>.Instance.ScoreBest); // highest score
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_TOTAL_SCORE", Singleton<StatsController>.Instance.ScoreTotal);  // total score
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_BEST_ORBS", Singleton<StatsController>.Instance.OrbsCollectedBest);  // highest orbs in a run
        Leaderboards.UpdateLeaderboard("LEADERBOARD_ID_TOTAL_ORBS", Singleton<StatsController>.Instance.OrbsCollectedTotal);  // total orbs collected

        PlayerPrefs.SetInt("UpdateLeaderboardsAfterAndroidFix", 1);
    }

    private void OnLevelRestarted()
    {
        if (Singleton<StateManager>.Instance.State != StateManager.States.Start)
        {
            SetInitialTrackSpeed();
        }

        // go back to start values
        CeilingHeight = mOriginalCeilingHeight;
        mPointAlongTrackSpeedCurve = 0f;
        mTrackSpeedUpdateTime = 0f;
        mTrackSpeedUpdateStartTime = 0f;
        mUpdatingTrackSpeed = false;
        PerformingFlourish = false;
        PerformingSpeedHoop = false;
        DistanceRan = 0;
        OrbsCollected = 0;

        // stop coroutines
        StopCoroutine("TranslateCeilingHeightTo");
        StopCoroutine("BringTheCameraToAStopInternal");
    }

    bool CanGiveSwitchPresent()
    {
        if (Singleton<Holidays>.Instance.IsChristmasPeriod())
        {
            System.DateTime now = System.DateTime.Now;
            System.DateTime christmasDay = new System.DateTime(2014, 12, 25);

            if (now.Year == christmasDay.Year)
            {
                if (now.Ticks >= christmasDay.Ticks)
                {
                    return !Singleton<GlobalGameVariables>.Instance.FirstPresentCollected;
                }
            }
            else
            {
                // normal convar setting system for christmas past christmas
                if (!Singleton<GlobalGameVariables>.Instance.PresentCollected && Singleton<FuseServerVariables>.Instance.ChristmasPresent)
                {
                    return true;
                }
            }
        }
        else
        {
            // reset christmas stuff so it's ready for next year! (presents need to appear christmas morning, not one day early for consistency)
            if (!Singleton<FuseServerVariables>.Instance.ChristmasPresent)
            {
                Singleton<GlobalGameVariables>.Instance.PresentCollected = false;
                Singleton<GlobalGameVariables>.Instance.PresentOpened = false;
            }
        }

        return false;
    }

    void GiveSwitchPresent()
    {
        // show the thing!
        GOPool.Instance.Pop("ChristmasPresent");
    }

    public void SetInitialTrackSpeed()
    {
        switch (StartType)
        {
            case StartTypes.Normal:
                mPointAlongTrackSpeedCurve = 0f;
                break;
            case StartTypes.Boost:
                mPointAlongTrackSpeedCurve = TrackSpeedBoostStart;
                break;
            case StartTypes.ExtraBoost:
                mPointAlongTrackSpeedCurve = TrackSpeedExtraBoostStart;
                break;
        }

        TrackSpeed = TrackSpeedMinimum;
        mTargetTrackSpeed = TrackSpeed;
    }

    public void ReportRunComplete()
    {
        FuseAPI.RegisterEvent("Run Complete", "Run Number", GetRunNumber(), GenerateEndOfLevelReport());
    }

    public void ReportDeath(Player.DeathTypes deathType)
    {
        if (Switch != null && Switch.IsInvincible)
        {
            return;
        }

        Switch.LastDeathType = deathType;

        string causeOfDeath = deathType.ToString();

        if (deathType == Player.DeathTypes.CaveSpikes)
        {
            causeOfDeath = "Cave Spikes";
        }
        else if (deathType == Player.DeathTypes.RockTraps)
        {
            causeOfDeath = "Rock Traps";
        }
        else if (deathType == Player.DeathTypes.CaveWater)
        {
            causeOfDeath = "Cave Water";
        }

        FuseAPI.RegisterEvent("Run Complete", "Cause of Death", causeOfDeath, GenerateEndOfLevelReport());
    }

    public void ReportConnectionToTwitter()
    {
        FuseAPI.RegisterEvent("Twitter Login", "Rank", "Rank " + Singleton<StatsController>.Instance.CurrentRank, "Number of Runs", GetRunNumberRaw());
    }

    public void ReportConnectionToFacebook()
    {
        FuseAPI.RegisterEvent("Facebook Login", "Rank", "Rank " + Singleton<StatsController>.Instance.CurrentRank, "Number of Runs", GetRunNumberRaw());
    }

    public void ReportNewRank()
    {
        FuseAPI.RegisterEvent("Rank Achieved", "Rank", "Rank " + Singleton<HUD>.Instance.CurrentRank, GenerateEndOfLevelReport());
    }

    Hashtable GenerateEndOfLevelReport()
    {
        StatsController.StatsThisRun statsThisRun = Singleton<StatsController>.Instance.ThisRun;

        Hashtable map = new Hashtable();
        map.Add("Distance", (int)DistanceRan);
        map.Add("Score", Singleton<Scoring>.Instance.Score);
        map.Add("Orbs Collected", OrbsCollected);
        map.Add("Orbs Missed", statsThisRun.OrbsMissed);
        map.Add("Day Cycles Completed", statsThisRun.DayCyclesCompleted);
        map.Add("Speed Achieved", (int)TrackSpeed);
        map.Add("Hornets Killed", statsThisRun.HornetsKilled);
        map.Add("Hornets Missed", statsThisRun.HornetsMissed);
        map.Add("Slugs Killed", statsThisRun.SlugsKilled);
        map.Add("Slugs Missed", statsThisRun.SlugsMissed);
        map.Add("Spiders Killed", statsThisRun.SpidersKilled);
        map.Add("Spiders Missed", statsThisRun.SpidersMissed);
        map.Add("Baddies Killed In A Row Without Missing", statsThisRun.BaddiesKilledInARowWithoutMissing);
        map.Add("Ammo Crates Collected", statsThisRun.AmmoCratesCollected);
        map.Add("Ammo Crates Missed", statsThisRun.AmmoCratesMissed);
        map.Add("Keys Collected", statsThisRun.KeysCollected);
        map.Add("Keys Missed", statsThisRun.KeysMissed);
        map.Add("Friends Saved", statsThisRun.FriendsSaved);
        map.Add("Friends Ignored", statsThisRun.FriendsIgnored);
        map.Add("Light Hoops Used", statsThisRun.LightHoopsUsed);
        map.Add("Light Hoops Missed", statsThisRun.LightHoopsMissed);
        map.Add("Rock Traps Avoided", statsThisRun.RockTrapsAvoided);
        map.Add("Fish Sets Completed", statsThisRun.FishSetsCollected);

        return map;
    }

    void GenerateEndOfLevelReportForFlurryProgress(ref Dictionary<string, string> dict)
    {
        StatsController.StatsThisRun statsThisRun = Singleton<StatsController>.Instance.ThisRun;

        dict.Add("Distance", ((int)DistanceRan).ToString());
        dict.Add("Score", Singleton<Scoring>.Instance.Score.ToString());
        dict.Add("Orbs Collected", OrbsCollected.ToString());
        dict.Add("Orbs Missed", statsThisRun.OrbsMissed.ToString());
        dict.Add("Day Cycles Completed", statsThisRun.DayCyclesCompleted.ToString());
        dict.Add("Speed Achieved", ((int)TrackSpeed).ToString());
    }

    void GenerateEndOfLevelReportForFlurryActions(ref Dictionary<string, string> dict)
    {
        StatsController.StatsThisRun statsThisRun = Singleton<StatsController>.Instance.ThisRun;

        dict.Add("Hornets Killed", statsThisRun.HornetsKilled.ToString());
        dict.Add("Hornets Missed", statsThisRun.HornetsMissed.ToString());
        dict.Add("Slugs Killed", statsThisRun.SlugsKilled.ToString());
        dict.Add("Slugs Missed", statsThisRun.SlugsMissed.ToString());
        dict.Add("Spiders Killed", statsThisRun.SpidersKilled.ToString());
        dict.Add("Spiders Missed", statsThisRun.SpidersMissed.ToString());
        dict.Add("Baddies Killed In A Row Without Missing", statsThisRun.BaddiesKilledInARowWithoutMissing.ToString());
    }

    void GenerateEndOfLevelReportForFlurryCollections(ref Dictionary<string, string> dict)
    {
        StatsController.StatsThisRun statsThisRun = Singleton<StatsController>.Instance.ThisRun;

        dict.Add("Ammo Crates Collected", statsThisRun.AmmoCratesCollected.ToString());
        dict.Add("Ammo Crates Missed", statsThisRun.AmmoCratesMissed.ToString());
        dict.Add("Keys Collected", statsThisRun.KeysCollected.ToString());
        dict.Add("Keys Missed", statsThisRun.KeysMissed.ToString());
        dict.Add("Friends Saved", statsThisRun.FriendsSaved.ToString());
        dict.Add("Friends Ignored", statsThisRun.FriendsIgnored.ToString());
        dict.Add("Light Hoops Used", statsThisRun.LightHoopsUsed.ToString());
        dict.Add("Light Hoops Missed", statsThisRun.LightHoopsMissed.ToString());
        dict.Add("Rock Traps Avoided", statsThisRun.RockTrapsAvoided.ToString());
        dict.Add("Fish Sets Completed", statsThisRun.FishSetsCollected.ToString());
    }

    void DumpExtraFlurryReports(string baseEventName)
    {
    }

    // used for twitter stuff
    public int GetRunNumberRaw()
    {
        return PlayerPrefs.GetInt("RunNumber", 0);
    }

    public string GetRunNumber()
    {
        // this is used for flurry, which has a limit to the number of events that can be recorded
        // so we need to section off past 10, past 50, past 100 etc
        int runNumber = PlayerPrefs.GetInt("RunNumber", 0);
        string strRunNumber = "Run ";
        if (runNumber <= 10)
        {
            strRunNumber += runNumber;
        }
        else if (runNumber >= 11 && runNumber <= 25)
        {
            strRunNumber += "11 - 25";
        }
        else if (runNumber >= 26 && runNumber <= 50)
        {
            strRunNumber += "26 - 50";
        }
        else if (runNumber >= 51 && runNumber <= 100)
        {
            strRunNumber += "51 - 100";
        }
        else if (runNumber >= 101 && runNumber <= 250)
        {
            strRunNumber += "101 - 250";
        }
        else if (runNumber >= 251 && runNumber <= 500)
        {
            strRunNumber += "251 - 500";
        }
        else if (runNumber >= 501 && runNumber <= 1000)
        {
            strRunNumber += "501 - 1000";
        }
        else
        {
            strRunNumber += "1000+";
        }
        return strRunNumber;
    }

    public void SetCeilingHeight(bool isCave)
    {
        if (isCave)
        {
            StartCoroutine("TranslateCeilingHeightTo", (640f * CeilingPercentage));
        }
        else
        {
            StopCoroutine("TranslateCeilingHeightTo");
            CeilingHeight = mOriginalCeilingHeight;
        }
    }

    private IEnumerator TranslateCeilingHeightTo(float newCeilingHeight)
    {
        float startHeight = CeilingHeight;
        float step = 1f / CeilingTransitionTime;
        float t = 0f;
        while (t < 1f)
        {
            CeilingHeight = Mathf.Lerp(startHeight, newCeilingHeight, t);
            t += (Time.deltaTime * (step * TrackSpeedIncrease));
            yield return null;
        }
        CeilingHeight = newCeilingHeight;
    }

    public void SetTrackSpeed(float speed, float lerpTime, SlowDownCauses slowDownCause)
    {
        mInitialTrackSpeed = TrackSpeed;
        mTargetTrackSpeed = speed;
        mTrackSpeedUpdateTime = lerpTime;
        mTrackSpeedUpdateStartTime = Time.time;
        mUpdatingTrackSpeed = true;

        SlowDownCause = slowDownCause;
    }

    public float GetTrackSpeedIncrease()
    {
        return RealTrackSpeed / mTestTrackSpeed;
    }

    public void BringTheCameraToAStop()
    {
        StartCoroutine("BringTheCameraToAStopInternal");
    }

    private IEnumerator BringTheCameraToAStopInternal()
    {
        float step = 2f;
        float t = 0f;
        float startingTrackSpeed = TrackSpeed;
        while (t < 1f)
        {
            TrackSpeed = Mathf.Lerp(startingTrackSpeed, 0f, t);
            t += Time.deltaTime * step;
            yield return null;
        }
        TrackSpeed = 0f;
    }

    public void EnabledOtherCameras()
    {
        int length = Cameras.Count;
        for (int i = 0; i < length; i++)
        {
            if (Cameras[i] != null)
            {
                Cameras[i].enabled = true;
            }
        }
    }

    public void DisableOtherCameras()
    {
        int length = Cameras.Count;
        for (int i = 0; i < length; i++)
        {
            if (Cameras[i] != null)
            {
                if (Cameras[i].name.ToLower().Contains("gui"))
                {
                    continue;
                }

                Cameras[i].enabled = false;
            }
        }
    }

    private void ResetBadgeCount()
    {

    }

    public float GetTrackSpeedIncludeFlourish()
    {
        float speed = Singleton<GameController>.Instance.mTargetTrackSpeed;
        if (PerformingFlourish)
        {
            if (PerformingSpeedHoop)
            {
                // speed hoop stuff
                if (SpeedHoop.sActiveSpeedHoop)
                {
                    speed = SpeedHoop.sActiveSpeedHoop.GetTrackSpeedHold();
                }
            }
            else
            {
                // flourish stuff
                if (FlightFlourish.sActiveFlourish)
                {
                    speed = FlightFlourish.sActiveFlourish.GetCamSpeed();
                }
            }
        }

        return speed;
    }

    void OnApplicationPause(bool isPaused)
    {
        if (Singleton<TutorialController>.Instance && Singleton<TutorialController>.Instance.IsPaused)
            return;

        if (isPaused)
        {
            Singleton<SoundManager>.Instance.PauseBackgroundMusic();
            VungleAndroid.onPause();
        }
        else
        {
            VungleAndroid.onResume();

            if ((!Singleton<SoundManager>.Instance.PlayingLevelFinishedSound()) && (Singleton<StateManager>.Instance.State != StateManager.States.Start))
            {
                mResumeMusic = true;
                mResumeTime = Time.realtimeSinceStartup;
            }

            Achievements.Reconnect();
            ResetBadgeCount();

            //In android, we have to reset the time stamp of the IAP screen if it is open
            if (Singleton<DialogManager>.Instance.DialogActive)
            {
                DialogIAP dialogIAP = Singleton<DialogManager>.Instance.ActiveDialog as DialogIAP;
                if (dialogIAP != null)
                    dialogIAP.ResetTimeStamp();
            }
        }

        // forces a repause when we come back to the game instead of leaving it open
        if (!IsGamePaused && Singleton<HUD>.Instance && Singleton<StateManager>.Instance.State == StateManager.States.Game)
        {
            Singleton<HUD>.Instance.UpdateDistanceLabel(true);
            EventsEngine.PauseGame();
            Singleton<StateManager>.Instance.SetState(StateManager.States.Pause, true);
        }
    }

    // Attempt to work around some issues with iOS 8 default left/right screen reversal
    // Once iOS 8 downloads are available, this should be fixed by Apple
    public static bool IsiOS8()
    {
#if UNITY_IPHONE
        return iPhone.generation == iPhoneGeneration.iPad3Gen ||
        iPhone.generation == iPhoneGeneration.iPad4Gen ||
        iPhone.generation == iPhoneGeneration.iPhone5 ||
        iPhone.generation == iPhoneGeneration.iPhone5C ||
        iPhone.generation == iPhoneGeneration.iPhone5S ||
        iPhone.generation == iPhoneGeneration.iPadMini1Gen ||
        iPhone.generation == iPhoneGeneration.iPadMini2Gen ||
        iPhone.generation == iPhoneGeneration.iPad5Gen ||
        iPhone.generation == iPhoneGeneration.iPhone6 ||
        iPhone.generation == iPhoneGeneration.iPhone6Plus;
#endif
        return false;
    }
}
