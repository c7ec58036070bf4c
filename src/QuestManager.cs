using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Is responsible for incrementing quest progress for players.
/// </summary>
public class QuestManager : Singleton<QuestManager>
{
    #region Editor	

    public enum Rewards
    {
        BonusOrbs,
        DoubleOrbs,
        UnlimitedCherries,
    }


    //WE CACHE THIS FOR U3D 3.5 COMPATIBILITY!
    public Dictionary<string, QuestEventEntry> CachedQuestEventEntries;

    /// <summary>
    /// This is an id used for google play along with the MilestoneID as 
    /// the index to the scale for how many times the recipe is completed.
    /// </summary>
    [System.Serializable]
    public class QuestEventEntry
    {
        public string ID;
        public string GpgsID;
        [HideInInspector]
        public int Value;//last value we pushed to the server
    }


    #endregion

    #region Members

    /// <summary>
    /// Collection of quest ids where value it the value we want the quest to
    /// go to at the end of the session when updating the quests.
    /// </summary>
    public List<QuestEventEntry> QuestEventEntries = new List<QuestEventEntry>();

    /// <summary>
    /// This list is examined for this run, and if there are any active quests
    /// we'll add their bonus effects to the run.
    /// </summary>
    public List<KeyValuePair<Rewards, int>> QuestRewards = new List<KeyValuePair<Rewards, int>>();

    /// <summary>
    /// Double orbs reward waiting to be applied on the next run.
    /// </summary>
    public bool DoubleOrbsNextRun = false;

    /// <summary>
    /// As above
    /// </summary>
    public bool UnlimitedCherriesNextRun = false;
    /// <summary>
    /// The amount of Orbs the quest gives before the run.
    /// </summary>
    public int OrbRewardValue = 0;

    bool mPlayerIsAuthenticated = false;

    #endregion

    #region Main

    public void Start()
    {
        GPGManager.authenticationSucceededEvent += OnAuthenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += OnAuthenticationFailedEvent;
        GPGManager.questCompletedEvent += OnQuestCompleted;

        PlayGameServices.loadAllEvents();

        //WE CACHE THIS FOR U3D 3.5 COMPATIBILITY!
        CachedQuestEventEntries = new Dictionary<string, QuestEventEntry>(QuestEventEntries.Count);
        for (int i = 0, m = QuestEventEntries.Count; i < m; i++)
        {
            CachedQuestEventEntries.Add(QuestEventEntries[i].ID, QuestEventEntries[i]);
        }

        //SO WE CAN DETERMINE IF WE'RE ON THE FIRST RUN OR NOT
        EventsEngine.OnLevelStarted += OnLevelStarted;

        //LOAD IN GAME REWARDS (IF PLAYER EXITED APP MIDGAME VIA CACHE, QUEST HAS STILL BEEN UPDATED)
        LoadRewards();
    }

    private void OnDestroy()
    {
        GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= OnAuthenticationFailedEvent;
        GPGManager.questCompletedEvent -= OnQuestCompleted;

        EventsEngine.OnLevelStarted -= OnLevelStarted;
    }

    void OnAuthenticationSucceededEvent(string param)
    {
        mPlayerIsAuthenticated = true;
    }

    void OnAuthenticationFailedEvent(string error)
    {
        mPlayerIsAuthenticated = false;
    }


    /// <summary>
    /// Opens a view cotaining the completed quests.
    /// </summary>
    public static void ShowOverlay()
    {
        Achievements.LoginIfRequired();

        PlayGameServices.showQuestList();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    public void Update()
    {
        if (mPlayerIsAuthenticated && Time.frameCount % Application.targetFrameRate == 0)
        {
            foreach (string questId in CachedQuestEventEntries.Keys)
            {
                if (CachedQuestEventEntries[questId].Value > 0)
                {
                    PlayGameServices.incrementEvent(CachedQuestEventEntries[questId].GpgsID, CachedQuestEventEntries[questId].Value);
                    CachedQuestEventEntries[questId].Value = 0;
                }
            }
        }

        if (QuestRewards.Count > 0)
        {
            if (Singleton<DialogManager>.Instance != null)
            {
                if (!Singleton<DialogManager>.Instance.DialogActive)
                {
                    Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Quest, Language.Get("S_QUEST_COMPLETE"));
                }
            }
        }
    }

    /// <summary>
    /// Parses the reward from the quest
    /// {BonusOrbs:1,DoubleOrbsNextRun:1,UnlimitedCherriesNextRun:1}
    /// </summary>
    public void OnQuestCompleted(GPGQuest questData)
    {
        Dictionary<string, string> RewardData = new JSONObject(questData.currentMilestone.rewardData).ToDictionary();
        foreach (string reward in RewardData.Keys)
        {
            int rewardNo = 0;
            int.TryParse(RewardData[reward], out rewardNo);

            if (rewardNo > 0)
            {
                bool alreadyAdded = false;
                if (reward == Rewards.BonusOrbs.ToString())
                {
                    for (int i = 0; i < QuestRewards.Count; i++)
                    {
                        if (QuestRewards[i].Key == Rewards.BonusOrbs)
                        {
                            QuestRewards[i] = new KeyValuePair<Rewards, int>(QuestRewards[i].Key, QuestRewards[i].Value + rewardNo);
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if (!alreadyAdded)
                        QuestRewards.Add(new KeyValuePair<Rewards, int>(Rewards.BonusOrbs, rewardNo));
                }
                else if (reward == Rewards.DoubleOrbs.ToString())
                {
                    for (int i = 0; i < QuestRewards.Count; i++)
                    {
                        if (QuestRewards[i].Key == Rewards.DoubleOrbs)
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if (!alreadyAdded)
                    {
                        QuestRewards.Add(new KeyValuePair<Rewards, int>(Rewards.DoubleOrbs, rewardNo));
                        DoubleOrbsNextRun = true;
                    }
                }
                else if (reward == Rewards.UnlimitedCherries.ToString())
                {
                    for (int i = 0; i < QuestRewards.Count; i++)
                    {
                        if (QuestRewards[i].Key == Rewards.UnlimitedCherries)
                        {
                            alreadyAdded = true;
                            break;
                        }
                    }
                    if (!alreadyAdded)
                    {
                        QuestRewards.Add(new KeyValuePair<Rewards, int>(Rewards.UnlimitedCherries, rewardNo));
                        UnlimitedCherriesNextRun = true;
                    }
                }
            }
        }

        SaveRewards();
    }

    /// <summary>
    /// Saves rewards to disk in case user closes application whilst in game, and so rewards
    /// can be applied on first frame of next game
    /// </summary>
    public void SaveRewards()
    {
        PlayerPrefs.SetInt("DoubleOrbsNextRun", DoubleOrbsNextRun ? 1 : 0);
        PlayerPrefs.SetInt("UnlimitedCherriesNextRun", UnlimitedCherriesNextRun ? 1 : 0);
    }

    /// <summary>
    /// Loads rewards from last game
    /// </summary>
    public void LoadRewards()
    {
        DoubleOrbsNextRun = PlayerPrefs.GetInt("DoubleOrbsNextRun", 0) == 1 ? true : false;
        UnlimitedCherriesNextRun = PlayerPrefs.GetInt("UnlimitedCherriesNextRun", 0) == 1 ? true : false;
    }

    /// <summary>
    /// IF THIS IS THE FIRST RUN OF THE LEVEL, ADD ANY REWARD WE WERE STORING FOR THIS
    /// NEW RUN.
    /// </summary>
    public void OnLevelStarted()
    {
        Singleton<GameController>.Instance.DoubleOrbsNextRun |= DoubleOrbsNextRun;
        Singleton<GameController>.Instance.UnlimitedCherriesNextRun |= UnlimitedCherriesNextRun;

        DoubleOrbsNextRun = false;
        UnlimitedCherriesNextRun = false;

        SaveRewards();
    }

    #endregion
}
