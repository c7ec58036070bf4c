/*
 * Keeps a set of persistent flags and counters in PlayerPrefs. Each property setter writes its
 * value to PlayerPrefs at once and sets mValuesChanged. Awake loads every value once. Update
 * flushes with PlayerPrefs.Save at most once per 180 seconds of Time.time, and only while a state
 * manager exists and the state isn't Game. Each key string must match between its setter and
 * LoadVariables, or the stored value is lost and the value loads as 0 or false.
 */
using UnityEngine;

public class GlobalGameVariables : Singleton<GlobalGameVariables>
{
    /// <summary>
    /// Set by every property setter; cleared only after Update saves.
    /// </summary>
    private bool mValuesChanged = false;
    /// <summary>
    /// Time.time of the last save; starting at 0 means no save happens before 180 seconds of play.
    /// </summary>
    private float mLastSaveTime = 0;

    private bool mSeenRockTrapHint;
    public bool SeenRockTrapHint
    {
        get { return mSeenRockTrapHint; }
        set
        {
            mSeenRockTrapHint = value;
            // Reads back through the getter, which returns the value just stored, so it writes the
            // same value as the other setters.
            PlayerPrefs.SetInt("SeenRockTrapHint", SeenRockTrapHint ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mHasUnlockedUpdate2Features = false;
    public bool HasUnlockedUpdate2Features
    {
        get { return mHasUnlockedUpdate2Features; }
        set
        {
            mHasUnlockedUpdate2Features = value;
            // Booleans are stored as int 1 or 0 and read back as true only when equal to 1.
            PlayerPrefs.SetInt("HasUnlockedUpdate2Features", mHasUnlockedUpdate2Features ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mPlayedSinceUpdate2 = false;
    public bool PlayedSinceUpdate2
    {
        get { return mPlayedSinceUpdate2; }
        set
        {
            mPlayedSinceUpdate2 = value;
            PlayerPrefs.SetInt("PlayedSinceUpdate2", mPlayedSinceUpdate2 ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mVisitedOptions = false;
    public bool VisitedOptions
    {
        get { return mVisitedOptions; }
        set
        {
            mVisitedOptions = value;
            PlayerPrefs.SetInt("VisitedOptions", mVisitedOptions ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private float mDistanceRanAtStartOfUpdate2;
    public float DistanceRanAtStartOfUpdate2
    {
        get { return mDistanceRanAtStartOfUpdate2; }
        set
        {
            mDistanceRanAtStartOfUpdate2 = value;
            // Stored with SetFloat, so LoadVariables must read it with GetFloat under the same
            // key.
            PlayerPrefs.SetFloat("DistanceRanAtStartOfUpdate2", mDistanceRanAtStartOfUpdate2);
            mValuesChanged = true;
        }
    }

    private bool mQuestButtonPressed;
    public bool QuestButtonPressed
    {
        get { return mQuestButtonPressed; }
        set
        {
            mQuestButtonPressed = value;
            PlayerPrefs.SetInt("QuestButtonPressed", mQuestButtonPressed ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private int mLastKnownQuestID = 0;
    public int LastKnownQuestID
    {
        get { return mLastKnownQuestID; }
        set
        {
            mLastKnownQuestID = value;
            // Integers such as this ID and the reward counts are stored and read back unchanged.
            PlayerPrefs.SetInt("LastKnownQuestID", mLastKnownQuestID);
            mValuesChanged = true;
        }
    }

    private bool mPresentCollected = false;
    public bool PresentCollected
    {
        get { return mPresentCollected; }
        set
        {
            mPresentCollected = value;
            PlayerPrefs.SetInt("PresentCollected", mPresentCollected ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mFirstPresentCollected = false;
    public bool FirstPresentCollected
    {
        get { return mFirstPresentCollected; }
        set
        {
            mFirstPresentCollected = value;
            PlayerPrefs.SetInt("FirstPresentCollected", mFirstPresentCollected ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mPresentOpened = false;
    public bool PresentOpened
    {
        get { return mPresentOpened; }
        set
        {
            mPresentOpened = value;
            PlayerPrefs.SetInt("PresentOpened", mPresentOpened ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mFirstPresentOpened = false;
    public bool FirstPresentOpened
    {
        get { return mFirstPresentOpened; }
        set
        {
            mFirstPresentOpened = value;
            PlayerPrefs.SetInt("FirstPresentOpened", mFirstPresentOpened ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mSeenChristmas = false;
    public bool SeenChristmas
    {
        get { return mSeenChristmas; }
        set
        {
            mSeenChristmas = value;
            PlayerPrefs.SetInt("SeenChristmas", mSeenChristmas ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mSeenHalloween = false;
    public bool SeenHalloween
    {
        get { return mSeenHalloween; }
        set
        {
            mSeenHalloween = value;
            PlayerPrefs.SetInt("SeenHalloween", mSeenHalloween ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private int mAmmoReward = 0;
    public int AmmoReward
    {
        get { return mAmmoReward; }
        set
        {
            mAmmoReward = value;
            PlayerPrefs.SetInt("AmmoReward", mAmmoReward);
            mValuesChanged = true;
        }
    }

    private int mLifeReward = 0;
    public int LifeReward
    {
        get { return mLifeReward; }
        set
        {
            mLifeReward = value;
            PlayerPrefs.SetInt("LifeReward", mLifeReward);
            mValuesChanged = true;
        }
    }

    private bool mSpeedBoostReward = false;
    public bool SpeedBoostReward
    {
        get { return mSpeedBoostReward; }
        set
        {
            mSpeedBoostReward = value;
            PlayerPrefs.SetInt("SpeedBoostReward", mSpeedBoostReward ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mUnlimitedCherriesReward = false;
    public bool UnlimitedCherriesReward
    {
        get { return mUnlimitedCherriesReward; }
        set
        {
            mUnlimitedCherriesReward = value;
            PlayerPrefs.SetInt("UnlimitedCherriesReward", mUnlimitedCherriesReward ? 1 : 0);
            mValuesChanged = true;
        }
    }

    private bool mDoubleOrbReward = false;
    public bool DoubleOrbReward
    {
        get { return mDoubleOrbReward; }
        set
        {
            mDoubleOrbReward = value;
            PlayerPrefs.SetInt("DoubleOrbReward", mDoubleOrbReward ? 1 : 0);
            mValuesChanged = true;
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Values are loaded in Awake, so other objects' Start methods see them already set.
        LoadVariables();
    }

    void Update()
    {
        // Saving is skipped in Game state. If a value changes at Time.time 100 after a save at 0,
        // the save waits until more than 180 s have passed and the state isn't Game.
        if(Singleton<StateManager>.Instance && mValuesChanged
            && Singleton<StateManager>.Instance.State != StateManager.States.Game
            && Time.time - mLastSaveTime > 180)
        {
            // Save writes the values to disk; the setters have only updated them in PlayerPrefs.
            PlayerPrefs.Save();
            mValuesChanged = false;
            // Restarts the 180-second wait from this save.
            mLastSaveTime = Time.time;
        }
    }

    void LoadVariables()
    {
        // Goes through the setter, so loading writes this key back and marks values as changed;
        // the other lines assign fields directly and mark nothing.
        SeenRockTrapHint = PlayerPrefs.GetInt("SeenRockTrapHint", 0) == 1;
        mHasUnlockedUpdate2Features = PlayerPrefs.GetInt("HasUnlockedUpdate2Features", 0) == 1;
        mPlayedSinceUpdate2 = PlayerPrefs.GetInt("PlayedSinceUpdate2", 0) == 1;
        
        // Defaults to 0 when the key was never stored.
        mDistanceRanAtStartOfUpdate2 = PlayerPrefs.GetFloat("DistanceRanAtStartOfUpdate2", 0);

        mVisitedOptions = PlayerPrefs.GetInt("VisitedOptions", 0) == 1;

        mQuestButtonPressed = PlayerPrefs.GetInt("QuestButtonPressed", 0) == 1;

        mLastKnownQuestID = PlayerPrefs.GetInt("LastKnownQuestID", 0);

        mPresentCollected = PlayerPrefs.GetInt("PresentCollected", 0) == 1;
        mPresentOpened = PlayerPrefs.GetInt("PresentOpened", 0) == 1;

        mFirstPresentCollected = PlayerPrefs.GetInt("FirstPresentCollected", 0) == 1;
        mFirstPresentOpened = PlayerPrefs.GetInt("FirstPresentOpened", 0) == 1;

        mSeenHalloween = PlayerPrefs.GetInt("SeenHalloween", 0) == 1;
        mSeenChristmas = PlayerPrefs.GetInt("SeenChristmas", 0) == 1;

        // Reward counts default to 0 when no value was ever stored.
        mAmmoReward = PlayerPrefs.GetInt("AmmoReward", 0);
        mLifeReward = PlayerPrefs.GetInt("LifeReward", 0);

        mSpeedBoostReward = PlayerPrefs.GetInt("SpeedBoostReward", 0) == 1;
        mUnlimitedCherriesReward = PlayerPrefs.GetInt("UnlimitedCherriesReward", 0) == 1;
        mDoubleOrbReward = PlayerPrefs.GetInt("DoubleOrbReward", 0) == 1;
    }
}
