using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller responsible for managing the mystery box resource/scene
/// </summary>
public class MysteryBoxController : Singleton<MysteryBoxController>
{
    #region Editor
    [Serializable]
    public class MysteryReward
    {
        public eRewards Reward;          //REWARD GIVEN
        public RewardTypes RewardType;   //Must be the same as in MysteryBoxZoneRoot
        public float LowerBandChance = 1f; //CHANCE TO GET REWARD < RewardPrizeBand
        public float UpperBandChance = 1f;   //CHANCE To GET REWARD >= RewardPrizeBand
        public float SpecialChance;      //CHANCE TO GET THIS REWARD EARLY ON
        public bool OneUse;              //CAN ONLY GET THIS REWARD ONCE
    }

    public enum RewardTypes
    {
        Normal = 0,
        Nothing,
        Jackpot,
    }

    public enum eRewards //DO NOT CHANGE ORDER - VISUALS IN MysteryBoxZone.cs USE THIS ORDER!!
    {
        Orbs1 = 0,
        Orbs5,
        Orbs10,
        Orbs20,
        Orbs50,
        Orbs100,
        Orbs200,
        Orbs250,
        Orbs500,
        Cherries,
        Life,
        SpeedBoost,
        Empty,
        None,                   //The same as 'Nothing' in RewardTypes
        UnlimitedCherries,
        DoubleOrbs,
        Present,
        Count
    };

    public int RewardPrizeBand = 1000;                      //Orb have to be >= this to achieve top prize band
    public List<MysteryReward> MysteryRewards = new List<MysteryReward>();

    #endregion

    #region Members

    GameObject mMysteryBoxScene;
    public MysteryBoxSetup mSetup;
    #endregion

    #region Main

    /// <summary>
    /// Initialize the scene
    /// </summary>
    public void InitMysteryBoxScene(GameObject rootObject, MysteryBoxSetup setup)
    {
        mMysteryBoxScene = rootObject;
        mSetup = setup;
        mMysteryBoxScene.SetActive(false);
    }

    List<MysteryReward> mAvailableMysteryRewards = new List<MysteryReward>(); //REWARDS TO USE* MYSTERY ROLL THIS TIME
    int PrizeBand; //PRIZE BAND MYSTERY BOX ROLL WILL BE FROM
    bool UseSpecialChance; //WILL WE USE THE 'SpecialChance' FIELD FOR THIS ROLL

    #region PickReward

    /// <summary>
    /// Get a reward for this box
    /// </summary>
    public MysteryReward PickReward()
    {
        if (Singleton<GlobalGameVariables>.Instance.PresentCollected && !Singleton<GlobalGameVariables>.Instance.PresentOpened || Singleton<GlobalGameVariables>.Instance.FirstPresentCollected && !Singleton<GlobalGameVariables>.Instance.FirstPresentOpened)
        {
            Singleton<GlobalGameVariables>.Instance.PresentOpened = true;
            Singleton<GlobalGameVariables>.Instance.FirstPresentOpened = true;
            return new MysteryReward()
            {
                Reward = eRewards.Present,
                RewardType = RewardTypes.Jackpot,
            };
        }

        //COMPILE POSSIBLE REWARDS
        int Exclusion = 100; //STOP RANDOM NUMBERS BEING 100

        float Multiplier = 1f;
        float PieceSum = 0f;

        for (int i = 0, c = mAvailableMysteryRewards.Count; i < c; i++)
        {
            PieceSum += GetNumPieces(mAvailableMysteryRewards[i]);
        }

        //CALCULATE KEY RANGE MULTIPLIER
        Multiplier = (float)Exclusion / PieceSum;

        int RandomNum = UnityEngine.Random.Range(1, Exclusion);
        Debug.Log("Mystery Box Random = " + RandomNum);
        float CurNum = 0;

        bool WonJackpot = false;
        MysteryReward Result = null; //REWARD WON

        for (int i = 0, c = mAvailableMysteryRewards.Count; i < c; i++)
        {
            CurNum += GetNumPieces(mAvailableMysteryRewards[i]) * Multiplier;

            if (RandomNum <= CurNum)
            {
                Result = mAvailableMysteryRewards[i];
                WonJackpot = Result.RewardType == RewardTypes.Jackpot && !(UseSpecialChance && Result.Reward == eRewards.Life);

                if (mAvailableMysteryRewards[i].OneUse)
                    mAvailableMysteryRewards.RemoveAt(i);

                break;
            }
        }

        if (WonJackpot)
            RemoveJackpots();
        if (Result == null)
            Debug.LogError("Mystery box prize is null");

        /* CHERRIES AND UNLIMITED CHERRIES DON'T STACK */
        if (Result.Reward == eRewards.Cherries)
            RemoveReward(eRewards.UnlimitedCherries);
        else if (Result.Reward == eRewards.UnlimitedCherries)
            RemoveReward(eRewards.Cherries);

        return Result;
    }

    /// <summary>
    /// Get the size of the MysteryReward.LowerBandChance or MysteryReward.UpperBandChance or if we're on a special-
    /// case roll from MysteryReward.SpecialChance
    /// </summary>
    float GetNumPieces(MysteryReward reward)
    {
        if (PrizeBand == 0)
            return reward.SpecialChance > 0 && UseSpecialChance ? reward.SpecialChance : reward.LowerBandChance;
        else
            return reward.UpperBandChance;
    }

    /// <summary>
    /// Jackpots can only win once
    /// </summary>
    void RemoveJackpots()
    {
        for (int i = 0, c = mAvailableMysteryRewards.Count; i < c; i++)
        {
            if (mAvailableMysteryRewards[i].RewardType == RewardTypes.Jackpot)
            {
                if (!UseSpecialChance || mAvailableMysteryRewards[i].Reward != eRewards.Life) //IF WE'RE USING 'SpecialChance' LIFES SHOULD CONTINUE ROLLING!
                    mAvailableMysteryRewards[i] = null;
            }
        }

        //CLEAR NULLS LIST CAN NO LONGER BE USED
        mAvailableMysteryRewards.RemoveAll(item => item == null);
    }

    /// <summary>
    /// Remove reward from available rewards (CHERRIES AND UNLIMITED CHERRIES DON'T STACK!)
    /// </summary>
    void RemoveReward(eRewards reward)
    {
        for (int i = 0, c = mAvailableMysteryRewards.Count; i < c; i++)
        {
            if(mAvailableMysteryRewards[i].Reward == reward)
                mAvailableMysteryRewards[i] = null;
        }

        //CLEAR NULLS LIST CAN NO LONGER BE USED
        mAvailableMysteryRewards.RemoveAll(item => item == null);
    }

    #endregion //PickReward

    /// <summary>
    /// Begin Mystery Box scene
    /// </summary>
    public void StartScene()
    {
        Singleton<SoundManager>.Instance.OnEnteringMysteryBoxScene();

        Singleton<GameController>.Instance.DisableOtherCameras();
        Singleton<LevelLighting>.Instance.Enable(false);

        mAvailableMysteryRewards = new List<MysteryReward>(MysteryRewards);

        //REMOVE ANY TEMPORARY REWARDS ALREADY WAITING FOR THE NEXT RUN
        for (int i = 0, c = mAvailableMysteryRewards.Count; i < c; i++)
        {
            if ((mAvailableMysteryRewards[i].Reward == eRewards.UnlimitedCherries && Singleton<QuestManager>.Instance.UnlimitedCherriesNextRun) ||
                (mAvailableMysteryRewards[i].Reward == eRewards.DoubleOrbs && Singleton<QuestManager>.Instance.DoubleOrbsNextRun))
            {
                mAvailableMysteryRewards[i] = null;
            }
        }

        mAvailableMysteryRewards.RemoveAll(item => item == null);

        //DETERMINE PRIZE BAND TO ROLL MYSTERY BOX PIECES
        PrizeBand = Singleton<GameController>.Instance.OrbCurrency < RewardPrizeBand ? 0 : 1;

        //DETERMINE IF WE'RE USING 'SpecialChance' OR NOT
        UseSpecialChance = Singleton<GameController>.Instance.NumMysteryBoxesOwned <= 3 && PrizeBand == 0;

        mMysteryBoxScene.SetActive(true);

        RenderSettings.ambientLight = new Color32(51, 51, 51, 255);
    }

    /// <summary>
    /// Exit Mystery Box scene
    /// </summary>
    public void EndScene()
    {
        Singleton<SoundManager>.Instance.OnExitingMysteryBoxScene();

        Singleton<GameController>.Instance.EnabledOtherCameras();
        Singleton<LevelLighting>.Instance.Enable(true);

        mMysteryBoxScene.SetActive(false);

        RenderSettings.ambientLight = new Color32(255, 255, 255, 255);
    }

    #endregion //Main
}
