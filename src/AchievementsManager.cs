/*
 * Turns player statistics into achievement reports. CheckAchievements runs the lifetime checks,
 * which send incremental progress, then the single-run checks, which send a completion once a
 * threshold is met, then two flag-driven one-off achievements. Each check looks up an
 * inspector-configured entry by ID in a dictionary built in Start, and the lookup leaves the found
 * entry in mCurrentAchievement for the caller to read; IDs with no entry are skipped silently.
 * Thresholds come from Value, or from DebugValue once the game configuration turns debug values
 * on. Whenever an Achievements call sets its out flag, an analytics event is registered with
 * lifetime distance, score and orb totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementsManager : Singleton<AchievementsManager> {

	/// <summary>
	/// One achievement as set in the inspector: ID is the key the checks below use, GpgsID is what
	/// gets passed to Achievements, Value and DebugValue are the target thresholds, and
	/// IncrementStepCount is how many steps an incremental target is split into.
	/// </summary>
	[System.Serializable]
	public class AchievementEntry
	{
		public string ID;
		public string GpgsID;
		
		public float Value;
		public float DebugValue;
		
		public bool  IsIncremental;
		public int	 IncrementStepCount;
	}
	public List<AchievementEntry> AchievementEntries = new List<AchievementEntry>();
	
	private StatsController mStats;
	/// <summary>
	/// Last whole percentage sent for each incremental ID, so progress is only resent when it rises
	/// by at least one point.
	/// </summary>
	private Dictionary<string, int> mPreviousPercentages = new Dictionary<string, int>();
	private Dictionary<string, AchievementsManager.AchievementEntry> mCachedAchievementEntries;
	/// <summary>
	/// Written as a side effect of FindAchievement and read straight after it; it is null after a
	/// failed lookup.
	/// </summary>
	private AchievementsManager.AchievementEntry mCurrentAchievement;
	/// <summary>
	/// False until the configuration callback sets it, so the regular Value thresholds are used
	/// before then.
	/// </summary>
	private bool mUseDebugValues;
	private bool mShouldCheckTotalAchievements;
	
	/// <summary>
	/// This class only reads these flags, so once one is true its one-off report is repeated on
	/// every CheckAchievements call.
	/// </summary>
	public static bool sHasCollectedMaxAmmo;
	public static bool sHasCollectedLordaLia;
	
	
	private void Start()
	{
		mStats = Singleton<StatsController>.Instance;
		
		// Add throws on a duplicate or null ID, so every entry needs a unique, non-null ID before
		// Start runs.
		mCachedAchievementEntries = new Dictionary<string, AchievementEntry>(AchievementEntries.Count);
		for (int i = 0, iMax = AchievementEntries.Count; i < iMax; i++)
		{
			mCachedAchievementEntries.Add(AchievementEntries[i].ID, AchievementEntries[i]);
		}
		
		// Paired with the removal in OnDestroy so the static event does not keep calling a
		// destroyed manager.
		Fuse.OnGameConfigurationProcessed += OnFuseGameConfigurationProcessed;
	}
	
	
	private void OnDestroy()
	{
		Fuse.OnGameConfigurationProcessed -= OnFuseGameConfigurationProcessed;
	}
	
	
	private void OnFuseGameConfigurationProcessed()
	{
		Fuse.GetValueAsBool("UseDebugAchievementValues", ref mUseDebugValues);
	}
	
	
	/// <summary>
	/// Lifetime progress is checked first, then single-run thresholds, then the one-off flags.
	/// </summary>
	public void CheckAchievements()
	{
		CheckTotalAchievements();
		CheckOneRunAchievements();
		if (sHasCollectedMaxAmmo)
		{
			OnCollectedMaxAmmo();
		}
		if (sHasCollectedLordaLia)
		{
			OnCollectedLordaLia();
		}
	}
	
	private void CheckTotalAchievements()
	{
		// The stored lifetime total plus the run in progress, so a check made mid-run already
		// counts that run's distance.
		float distanceRan = mStats.DistanceRanTotal + mStats.DistanceRan;
		ReportProgress("Distance_1", distanceRan);
		ReportProgress("Distance_2", distanceRan);
		ReportProgress("Distance_3", distanceRan);
		ReportProgress("Distance_4", distanceRan);
		ReportProgress("Distance_5", distanceRan);
		ReportProgress("Distance_6", distanceRan);
		ReportProgress("Distance_7", distanceRan);
		ReportProgress("Distance_8", distanceRan);
		
		float score = mStats.ScoreTotal + mStats.Score;
		ReportProgress("Score_Level_1", score);
		ReportProgress("Score_Level_2", score);
		ReportProgress("Score_Level_3", score);
		ReportProgress("Score_Level_4", score);
		ReportProgress("Score_Level_5", score);
		ReportProgress("Score_Level_6", score);
		ReportProgress("Score_Level_7", score);
		ReportProgress("Score_Level_8", score);
		ReportProgress("Score_Level_9", score);
		ReportProgress("Score_Level_10", score);
		ReportProgress("Score_Level_11", score);
		
		// Kill, death and most other counters pass only their lifetime totals, without a
		// current-run part.
		ReportProgress("Enemy_Kills_Hornets_1", mStats.HornetsKilledTotal);
		ReportProgress("Enemy_Kills_Slugs_1", mStats.SlugsKilledTotal);
		ReportProgress("Enemy_Kills_Spiders_1", mStats.SpidersKilledTotal);
		ReportProgress("Enemy_Kills_Red_Hornets_1", mStats.RedHornetsKilledTotal);
		ReportProgress("Enemy_Kills_Hanging_Spiders_1", mStats.HangingSpidersKilledTotal);
		
		float totalOrbsCollected = mStats.OrbsCollectedTotal + mStats.OrbsCollected;
		ReportProgress("Pickups_Light_Orbs_Total_1", totalOrbsCollected);
		ReportProgress("Pickups_Light_Orbs_Total_2", totalOrbsCollected);
		ReportProgress("Pickups_Light_Orbs_Total_3", totalOrbsCollected);
		ReportProgress("Pickups_Keys_Total_1", mStats.KeysCollectedTotal);
		ReportProgress("Pickups_Mystery_Box_Total_1", mStats.MysteryBoxesCollectedTotal);
		
		ReportProgress("Friends_Saved_Total_1", mStats.FriendsSavedTotal);
		
		ReportProgress("Light_Hoops_Total_1", mStats.LightHoopsUsedTotal);
		ReportProgress("Speed_Boost_Light_Hoops_Total_1", mStats.SpeedBoostLightHoopsUsedTotal);
		
		ReportProgress("Player_Death_Hornets_1", mStats.DeathByHornetTotal);
		ReportProgress("Player_Death_Slugs_1", mStats.DeathBySlugTotal);
		ReportProgress("Player_Death_Spiders_1", mStats.DeathBySpiderTotal);
		ReportProgress("Player_Death_Drowned_1", mStats.DeathByWaterTotal);
		ReportProgress("Player_Death_Rocks_1", mStats.DeathByRockTrapsTotal);
		ReportProgress("Player_Death_Spikes_1", mStats.DeathBySpikesTotal);
		ReportProgress("Player_Death_Total_1", mStats.DeathsTotal);
		ReportProgress("Player_Death_Red_Hornets_1", mStats.DeathByRedHornetTotal);
		ReportProgress("Player_Death_Hanging_Spiders_1", mStats.DeathByHangingSpiderTotal);
		
		ReportProgress("Obstacles_Rocks_1", mStats.RockTrapsAvoidedTotal);
		
		ReportProgress("Power_Up_Extra_Life_1", mStats.ExtraLivesUsedTotal);
		ReportProgress("Power_Up_Start_Speed_Boost_1", mStats.StartSpeedBoostsUsedTotal);
	}
	
	
	private void CheckOneRunAchievements()
	{
		// Single-run values are compared directly against thresholds, with no percentage tracking.
		float dayCycleCount = mStats.ThisRun.DayCyclesCompleted;
		CheckForCompletion("Distance_A_New_Day", dayCycleCount);
		CheckForCompletion("Distance_A_New_Week", dayCycleCount);
		
		float scoreMultiplierCount = mStats.ThisRun.BaddiesKilledInARowWithoutMissing;
		CheckForCompletion("Enemy_Kills_Accuracy_1", scoreMultiplierCount);
		CheckForCompletion("Enemy_Kills_Accuracy_2", scoreMultiplierCount);
		CheckForCompletion("Enemy_Kills_Accuracy_3", scoreMultiplierCount);
		
		// Orbs for this run come from GameController rather than from ThisRun.
		float orbsCollected = Singleton<GameController>.Instance.OrbsCollected;
		CheckForCompletion("Pickups_Light_Orbs_1", orbsCollected);
		CheckForCompletion("Pickups_Light_Orbs_2", orbsCollected);
		
		CheckForCompletion("Pickups_Mystery_Box_1", mStats.ThisRun.MysteryBoxesCollected);
		
		float friendsSaved = mStats.ThisRun.FriendsSaved;
		CheckForCompletion("Friends_Saved_1", friendsSaved);
		CheckForCompletion("Friends_Saved_2", friendsSaved);
		CheckForCompletion("Friends_Saved_3", friendsSaved);
		CheckForCompletion("Friends_Not_Saved_1", mStats.ThisRun.FriendsIgnored);
		
		float lightHoopsUsed = mStats.ThisRun.LightHoopsUsed;
		CheckForCompletion("Light_Hoops_1", lightHoopsUsed);
		CheckForCompletion("Light_Hoops_2", lightHoopsUsed);
		CheckForCompletion("Light_Hoops_3", lightHoopsUsed);
		CheckForCompletion("Speed_Boost_Light_Hoops_1", mStats.ThisRun.SpeedBoostLightHoopsUsed);
	}
	
	
	public void OnCollectedMaxAmmo()
	{
		bool reportedToAnalytics = false;
		Achievements.ReportCompleted("YOUR_GPGS_ACHIEVEMENT_ID_MAX_AMMO", out reportedToAnalytics);
		if (reportedToAnalytics)
		{
			ReportToAnalytics("Pickups_Cherries_Max");
		}
	}
	
	public void OnCollectedLordaLia()
	{
		bool reportedToAnalytics = false;
		Achievements.ReportCompleted("YOUR_GPGS_ACHIEVEMENT_ID_LORDALIA", out reportedToAnalytics);
		if (reportedToAnalytics)
		{
			ReportToAnalytics("Easter_Egg_1");
		}
	}
	
	/// <summary>
	/// Only incremental entries send anything here. The percentage is floored, so with Value 1000
	/// and 255 done it is 25. The first call for an ID always sends and stores its percentage;
	/// later calls send only when the percentage goes up.
	/// </summary>
	private void ReportProgress(string id, float currentValue)
	{
		if (!FindAchievement(id))
		{
			return;
		}
		
		bool reportedToAnalytics = false;
		float valueToCheck = mUseDebugValues ? mCurrentAchievement.DebugValue : mCurrentAchievement.Value;
		if (mCurrentAchievement.IsIncremental)
		{
			bool hasChanged = true;
			int percentComplete = Mathf.FloorToInt((currentValue / valueToCheck) * 100);
			if (mPreviousPercentages.ContainsKey(id))
			{
				hasChanged = percentComplete > mPreviousPercentages[id];
				if (hasChanged)
				{
					mPreviousPercentages[id] = percentComplete;
				}
			}
			else
			{
				mPreviousPercentages.Add(id, percentComplete);
			}
			
			if (hasChanged)
			{
				// Progress is expressed in steps: with Value 1000, IncrementStepCount 10 and 250
				// done, a step is 100, so 2.5 is sent.
				float completePerStep = currentValue / (valueToCheck / mCurrentAchievement.IncrementStepCount);
				Achievements.ReportProgress(mCurrentAchievement.GpgsID, completePerStep, out reportedToAnalytics);
			}
		}
		
		if (reportedToAnalytics)
		{
			ReportToAnalytics(id);
		}
	}
	
	/// <summary>
	/// Keeps no memory of its own, so completion is sent on every call while the value stays at or
	/// above the threshold.
	/// </summary>
	private void CheckForCompletion(string id, float currentValue)
	{
		if (!FindAchievement(id))
		{
			return;
		}
		
		float valueToCheck = mUseDebugValues ? mCurrentAchievement.DebugValue : mCurrentAchievement.Value;
		if (currentValue >= valueToCheck)
		{
			bool reportedToAnalytics = false;
			Achievements.ReportCompleted(mCurrentAchievement.GpgsID, out reportedToAnalytics);
			if (reportedToAnalytics)
			{
				ReportToAnalytics(id);
			}
		}
	}
	
	/// <summary>
	/// TryGetValue sets mCurrentAchievement to null when the ID is missing, which the null test
	/// turns into false.
	/// </summary>
	private bool FindAchievement(string id)
	{
		mCachedAchievementEntries.TryGetValue(id, out mCurrentAchievement);
		return mCurrentAchievement != null;
	}
	
	private void ReportToAnalytics(string id)
	{
		Hashtable properties = new Hashtable();
		// Distance is truncated to an int; score comes from Scoring and run orbs from
		// GameController.
		properties.Add("Distance", (int)(Singleton<StatsController>.Instance.DistanceRanTotal + Singleton<GameController>.Instance.DistanceRan));
		properties.Add("Score", (Singleton<StatsController>.Instance.ScoreTotal + Singleton<Scoring>.Instance.Score));
		properties.Add("Orbs Collected", (Singleton<StatsController>.Instance.OrbsCollectedTotal + Singleton<GameController>.Instance.OrbsCollected));
		
		FuseAPI.RegisterEvent("Achievement Completed", "Achievement", id, properties);
	}
}
