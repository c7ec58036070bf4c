/*
 * Keeps the game's statistics as per-run values, single-run bests and lifetime totals, stored as
 * integers in PlayerPrefs under keys identical to the field names. Start subscribes to the static
 * EventsEngine.OnLevelFinished event and then loads every stored value. When a level ends,
 * OnLevelFinished adds the finished run's distance, score and orbs to the totals, writes the
 * totals, recomputes and writes the bests, clears the per-run counters and flushes PlayerPrefs to
 * disk. The nested ThisRun object holds per-run counters that UpdateBestStats reads and Clear
 * zeroes. CompleteReset zeroes the persisted values and writes them back.
 */
using UnityEngine;

public class StatsController : Singleton<StatsController>
{
	#region Variables

	/// <summary>
	/// DistanceRan, Score and OrbsCollected hold the current run's values. The Best fields hold the
	/// highest single-run value kept by UpdateBestStats, and the Total fields accumulate across
	/// finished runs.
	/// </summary>
	public int DistanceRan, DistanceRanBest, DistanceRanTotal;
	public int Score, ScoreBest, ScoreTotal;
	public int OrbsCollected, OrbsCollectedBest, OrbsCollectedTotal;
	public int DayCyclesCompleted;
	/// <summary>
	/// These totals, like the death totals below, are loaded, saved and zeroed in this class but
	/// never incremented here.
	/// </summary>
	public int HornetsKilledTotal, RedHornetsKilledTotal, SlugsKilledTotal, SpidersKilledTotal, HangingSpidersKilledTotal,
		FallingSpidersKilledTotal, KeysCollectedTotal, MysteryBoxesCollectedTotal;
	/// <summary>
	/// The four Best fields on this line are raised from the matching ThisRun counters in
	/// UpdateBestStats. Unlike the distance, score and orb bests, they are written to PlayerPrefs
	/// by SaveStats.
	/// </summary>
	public int FriendsSavedBest, FriendsSavedTotal, FriendsIgnoredBest, FriendsIgnoredTotal,
		LightHoopsUsedBest, LightHoopsUsedTotal, SpeedBoostLightHoopsUsedBest, SpeedBoostLightHoopsUsedTotal,
		RockTrapsAvoidedTotal, FishSetsCollectedTotal;
	public int DeathByHornetTotal, DeathByRedHornetTotal, DeathBySlugTotal, DeathBySpiderTotal, DeathByHangingSpiderTotal,
		DeathByFallingSpiderTotal, DeathByWaterTotal, DeathByRockTrapsTotal, DeathBySpikesTotal;
	public int DeathsTotal, ExtraLivesUsedTotal, StartSpeedBoostsUsedTotal;
	/// <summary>
	/// Rank runs from 0 to 11 and is derived from the lifetime score plus the current Score field.
	/// The thresholds are tested from highest down, so the first match wins, and anything under
	/// 50,000 is rank 0. For example, ScoreTotal 20,000,000 plus Score 6,000,000 gives 26,000,000.
	/// That fails the 50,000,000 test and passes 25,000,000, so the rank is 7. The value is
	/// recomputed on every read.
	/// </summary>
	public int CurrentRank
	{
		get
		{
			int totalScore = ScoreTotal + Score;
			int rank = 0;
			if(totalScore >= 200000000)
			{
				rank = 11;
			}
			else if(totalScore >= 150000000)
			{
				rank = 10;
			}
			else if(totalScore >= 100000000)
			{
				rank = 9;
			}
			else if(totalScore >= 50000000)
			{
				rank = 8;
			}
			else if(totalScore >= 25000000)
			{
				rank = 7;
			}
			else if(totalScore >= 10000000)
			{
				rank = 6;
			}
			else if(totalScore >= 5000000)
			{
				rank = 5;
			}
			else if(totalScore >= 1000000)
			{
				rank = 4;
			}
			else if(totalScore >= 500000)
			{
				rank = 3;
			}
			else if(totalScore >= 250000)
			{
				rank = 2;
			}
			else if(totalScore >= 50000)
			{
				rank = 1;
			}
			return rank;
		}
	}
	/// <summary>
	/// Counters for the run in progress. The same instance is reused and zeroed through Clear
	/// rather than replaced.
	/// </summary>
	public StatsThisRun ThisRun = new StatsThisRun();

	public class StatsThisRun
	{
		/// <summary>
		/// These are Killed/Missed pairs per enemy kind and Collected/Missed pairs per pickup. Of
		/// these counters, only FriendsSaved, FriendsIgnored, LightHoopsUsed and
		/// SpeedBoostLightHoopsUsed are read in this class.
		/// </summary>
		public int OrbsMissed;
		public int DayCyclesCompleted;
		public int HornetsKilled, HornetsMissed;
		public int RedHornetsKilled, RedHornetsMissed;
		public int SlugsKilled, SlugsMissed;
		public int SpidersKilled, SpidersMissed;
		public int HangingSpidersKilled, HangingSpidersMissed;
		public int FallingSpidersKilled, FallingSpidersMissed;
		public int BaddiesKilledInARowWithoutMissing;
		public int AmmoCratesCollected, AmmoCratesMissed;
		public int KeysCollected, KeysMissed;
		public int MysteryBoxesCollected, MysteryBoxesMissed;
		public int FriendsSaved, FriendsIgnored;
		public int LightHoopsUsed, LightHoopsMissed, SpeedBoostLightHoopsUsed, SpeedBoostLightHoopsMissed;
		public int RockTrapsAvoided;
		public int FishSetsCollected;

		/// <summary>
		/// Zeroes every counter in this object. ResetOneRunStats calls it both after a finished run
		/// and during CompleteReset.
		/// </summary>
		public void Clear()
		{
			OrbsMissed = 0;
			DayCyclesCompleted = 0;
			HornetsKilled = 0; HornetsMissed = 0;
			RedHornetsKilled = 0; RedHornetsMissed = 0;
			SlugsKilled = 0; SlugsMissed = 0;
			SpidersKilled = 0; SpidersMissed = 0;
			HangingSpidersKilled = 0; HangingSpidersMissed = 0;
			FallingSpidersKilled = 0; FallingSpidersMissed = 0;
			BaddiesKilledInARowWithoutMissing = 0;
			AmmoCratesCollected = 0; AmmoCratesMissed = 0;
			KeysCollected = 0; KeysMissed = 0;
			MysteryBoxesCollected = 0; MysteryBoxesMissed = 0;
			FriendsSaved = 0; FriendsIgnored = 0;
			LightHoopsUsed = 0; LightHoopsMissed = 0; SpeedBoostLightHoopsUsed = 0; SpeedBoostLightHoopsMissed = 0;
			RockTrapsAvoided = 0;
			FishSetsCollected = 0;
		}
	}

	#endregion

	#region Default Methods

	/// <summary>
	/// Subscribes to the static level-finished event, then replaces the fields' zero defaults with
	/// the stored values.
	/// </summary>
	void Start()
	{
		EventsEngine.OnLevelFinished += OnLevelFinished;
		LoadStats();
	}

	/// <summary>
	/// The event is static and outlives this object. The handler must be removed here, or the event
	/// would keep calling into a destroyed controller.
	/// </summary>
	void OnDestroy()
	{
		EventsEngine.OnLevelFinished -= OnLevelFinished;
	}

	#endregion

	#region My Methods

	/// <summary>
	/// Called when a play session of a level ended.
	/// </summary>
	private void OnLevelFinished()
	{
		#region Update Total Stats

		// The int cast truncates the game controller's distance toward zero, so 123.9 adds 123.
		// Score and orbs come from the Scoring and GameController singletons, not from this
		// class's Score and OrbsCollected fields.
		DistanceRanTotal += (int)Singleton<GameController>.Instance.DistanceRan;
		ScoreTotal += Singleton<Scoring>.Instance.Score;
		OrbsCollectedTotal += Singleton<GameController>.Instance.OrbsCollected;

		#endregion

		#region Misc

		// Order matters here. Bests must be compared against the run values before
		// ResetOneRunStats zeroes them. PlayerPrefs.Save comes last so every SetInt from both save
		// calls reaches disk in one flush.
		SaveStats();
		SaveBestStats(false);
		ResetOneRunStats();
		PlayerPrefs.Save();

		#endregion
	}

	/// <summary>
	/// Clears ThisRun and the three per-run fields held on the controller itself, leaving bests and
	/// totals untouched.
	/// </summary>
	public void ResetOneRunStats()
	{
		ThisRun.Clear();
		DistanceRan = 0; Score = 0; OrbsCollected = 0;
	}

	/// <summary>
	/// Reads all the saved stats (from Prefs).
	/// </summary>
	private void LoadStats()
	{
		// A key that was never written yields the default 0, so on a first launch every stat
		// starts at zero. The per-run DistanceRan, Score and OrbsCollected fields are read here
		// too.
		DistanceRan = PlayerPrefs.GetInt("DistanceRan", 0);
		DistanceRanBest = PlayerPrefs.GetInt("DistanceRanBest", 0);
		DistanceRanTotal = PlayerPrefs.GetInt("DistanceRanTotal", 0);
		Score = PlayerPrefs.GetInt("Score", 0);
		ScoreBest = PlayerPrefs.GetInt("ScoreBest", 0);
		ScoreTotal = PlayerPrefs.GetInt("ScoreTotal", 0);
		OrbsCollected = PlayerPrefs.GetInt("OrbsCollected", 0);
		OrbsCollectedBest = PlayerPrefs.GetInt("OrbsCollectedBest", 0);
		OrbsCollectedTotal = PlayerPrefs.GetInt("OrbsCollectedTotal", 0);
		DayCyclesCompleted = PlayerPrefs.GetInt("DayCyclesCompleted", 0);
		HornetsKilledTotal = PlayerPrefs.GetInt("HornetsKilledTotal", 0);
		RedHornetsKilledTotal = PlayerPrefs.GetInt("RedHornetsKilledTotal", 0);
		SlugsKilledTotal = PlayerPrefs.GetInt("SlugsKilledTotal", 0);
		SpidersKilledTotal = PlayerPrefs.GetInt("SpidersKilledTotal", 0);
		HangingSpidersKilledTotal = PlayerPrefs.GetInt("HangingSpidersKilledTotal", 0);
		FallingSpidersKilledTotal = PlayerPrefs.GetInt("FallingSpidersKilledTotal", 0);
		KeysCollectedTotal = PlayerPrefs.GetInt("KeysCollectedTotal", 0);
		MysteryBoxesCollectedTotal = PlayerPrefs.GetInt("MysteryBoxesCollectedTotal", 0);
		FriendsSavedBest = PlayerPrefs.GetInt("FriendsSavedBest", 0);
		FriendsSavedTotal = PlayerPrefs.GetInt("FriendsSavedTotal", 0);
		FriendsIgnoredBest = PlayerPrefs.GetInt("FriendsIgnoredBest", 0);
		FriendsIgnoredTotal = PlayerPrefs.GetInt("FriendsIgnoredTotal", 0);
		LightHoopsUsedBest = PlayerPrefs.GetInt("LightHoopsUsedBest", 0);
		LightHoopsUsedTotal = PlayerPrefs.GetInt("LightHoopsUsedTotal", 0);
		SpeedBoostLightHoopsUsedBest = PlayerPrefs.GetInt("SpeedBoostLightHoopsUsedBest", 0);
		SpeedBoostLightHoopsUsedTotal = PlayerPrefs.GetInt("SpeedBoostLightHoopsUsedTotal", 0);
		RockTrapsAvoidedTotal = PlayerPrefs.GetInt("RockTrapsAvoidedTotal", 0);
		FishSetsCollectedTotal = PlayerPrefs.GetInt("FishSetsCollectedTotal", 0);
		DeathByHornetTotal = PlayerPrefs.GetInt("DeathByHornetTotal", 0);
		DeathByRedHornetTotal = PlayerPrefs.GetInt("DeathByRedHornetTotal", 0);
		DeathBySlugTotal = PlayerPrefs.GetInt("DeathBySlugTotal", 0);
		DeathBySpiderTotal = PlayerPrefs.GetInt("DeathBySpiderTotal", 0);
		DeathByHangingSpiderTotal = PlayerPrefs.GetInt("DeathByHangingSpiderTotal", 0);
		DeathByFallingSpiderTotal = PlayerPrefs.GetInt("DeathByFallingSpiderTotal", 0);
		DeathByWaterTotal = PlayerPrefs.GetInt("DeathByWaterTotal", 0);
		DeathByRockTrapsTotal = PlayerPrefs.GetInt("DeathByRockTrapsTotal", 0);
		DeathBySpikesTotal = PlayerPrefs.GetInt("DeathBySpikesTotal", 0);
		DeathsTotal = PlayerPrefs.GetInt("DeathsTotal", 0);
		ExtraLivesUsedTotal = PlayerPrefs.GetInt("ExtraLivesUsedTotal", 0);
		StartSpeedBoostsUsedTotal = PlayerPrefs.GetInt("StartSpeedBoostsUsedTotal", 0);
	}

	/// <summary>
	/// Saves all the stats (in Prefs).
	/// </summary>
	private void SaveStats()
	{
		// Only SetInt is called here; the values reach disk when PlayerPrefs.Save runs, as it does
		// at the end of OnLevelFinished. DistanceRanBest, ScoreBest and OrbsCollectedBest are
		// written by SaveBestStats instead.
		PlayerPrefs.SetInt("DistanceRanTotal", DistanceRanTotal);
		PlayerPrefs.SetInt("ScoreTotal", ScoreTotal);
		PlayerPrefs.SetInt("OrbsCollectedTotal", OrbsCollectedTotal);
		PlayerPrefs.SetInt("DayCyclesCompleted", DayCyclesCompleted);
		PlayerPrefs.SetInt("HornetsKilledTotal", HornetsKilledTotal);
		PlayerPrefs.SetInt("RedHornetsKilledTotal", RedHornetsKilledTotal);
		PlayerPrefs.SetInt("SlugsKilledTotal", SlugsKilledTotal);
		PlayerPrefs.SetInt("SpidersKilledTotal", SpidersKilledTotal);
		PlayerPrefs.SetInt("HangingSpidersKilledTotal", HangingSpidersKilledTotal);
		PlayerPrefs.SetInt("FallingSpidersKilledTotal", FallingSpidersKilledTotal);
		PlayerPrefs.SetInt("KeysCollectedTotal", KeysCollectedTotal);
		PlayerPrefs.SetInt("MysteryBoxesCollectedTotal", MysteryBoxesCollectedTotal);
		PlayerPrefs.SetInt("FriendsSavedBest", FriendsSavedBest);
		PlayerPrefs.SetInt("FriendsSavedTotal", FriendsSavedTotal);
		PlayerPrefs.SetInt("FriendsIgnoredBest", FriendsIgnoredBest);
		PlayerPrefs.SetInt("FriendsIgnoredTotal", FriendsIgnoredTotal);
		PlayerPrefs.SetInt("LightHoopsUsedBest", LightHoopsUsedBest);
		PlayerPrefs.SetInt("LightHoopsUsedTotal", LightHoopsUsedTotal);
		PlayerPrefs.SetInt("SpeedBoostLightHoopsUsedBest", SpeedBoostLightHoopsUsedBest);
		PlayerPrefs.SetInt("SpeedBoostLightHoopsUsedTotal", SpeedBoostLightHoopsUsedTotal);
		PlayerPrefs.SetInt("RockTrapsAvoidedTotal", RockTrapsAvoidedTotal);
		PlayerPrefs.SetInt("FishSetsCollectedTotal", FishSetsCollectedTotal);
		PlayerPrefs.SetInt("DeathByHornetTotal", DeathByHornetTotal);
		PlayerPrefs.SetInt("DeathByRedHornetTotal", DeathByRedHornetTotal);
		PlayerPrefs.SetInt("DeathBySlugTotal", DeathBySlugTotal);
		PlayerPrefs.SetInt("DeathBySpiderTotal", DeathBySpiderTotal);
		PlayerPrefs.SetInt("DeathByHangingSpiderTotal", DeathByHangingSpiderTotal);
		PlayerPrefs.SetInt("DeathByFallingSpiderTotal", DeathByFallingSpiderTotal);
		PlayerPrefs.SetInt("DeathByWaterTotal", DeathByWaterTotal);
		PlayerPrefs.SetInt("DeathByRockTrapsTotal", DeathByRockTrapsTotal);
		PlayerPrefs.SetInt("DeathBySpikesTotal", DeathBySpikesTotal);
		PlayerPrefs.SetInt("DeathsTotal", DeathsTotal);
		PlayerPrefs.SetInt("ExtraLivesUsedTotal", ExtraLivesUsedTotal);
		PlayerPrefs.SetInt("StartSpeedBoostsUsedTotal", StartSpeedBoostsUsedTotal);
	}

	/// <summary>
	/// This method updates the best stats, and saves them as well.
	/// </summary>
	public void SaveBestStats(bool reset)
	{
		// With reset true, the Max step is skipped. Freshly zeroed bests are then written as zero
		// rather than being raised again by leftover run values.
		if(!reset)
		{
			UpdateBestStats();
		}
		PlayerPrefs.SetInt("DistanceRanBest", DistanceRanBest);
		PlayerPrefs.SetInt("ScoreBest", ScoreBest);
		PlayerPrefs.SetInt("OrbsCollectedBest", OrbsCollectedBest);
	}

	/// <summary>
	/// Each best becomes the larger of its stored value and the current run's value. A best of 900
	/// with a run of 1,200 becomes 1,200, while a run of 700 leaves it at 900.
	/// </summary>
	private void UpdateBestStats()
	{
		DistanceRanBest = Mathf.Max(DistanceRanBest, DistanceRan);
		ScoreBest = Mathf.Max(ScoreBest, Score);
		OrbsCollectedBest = Mathf.Max(OrbsCollectedBest, OrbsCollected);
		FriendsSavedBest = Mathf.Max(FriendsSavedBest, ThisRun.FriendsSaved);
		FriendsIgnoredBest = Mathf.Max(FriendsIgnoredBest, ThisRun.FriendsIgnored);
		LightHoopsUsedBest = Mathf.Max(LightHoopsUsedBest, ThisRun.LightHoopsUsed);
		SpeedBoostLightHoopsUsedBest = Mathf.Max(SpeedBoostLightHoopsUsedBest, ThisRun.SpeedBoostLightHoopsUsed);
	}

	/// <summary>
	/// Resets to zero every stats you kept track of since the game was first installed on the device.
	/// </summary>
	public void CompleteReset()
	{
		// Zeroes bests and totals here; the per-run fields are cleared by ResetOneRunStats further
		// down.
		DistanceRanBest = 0;
		DistanceRanTotal = 0;
		ScoreBest = 0;
		ScoreTotal = 0;
		OrbsCollectedBest = 0;
		OrbsCollectedTotal = 0;
		DayCyclesCompleted = 0;
		HornetsKilledTotal = 0;
		RedHornetsKilledTotal = 0;
		SlugsKilledTotal = 0;
		SpidersKilledTotal = 0;
		HangingSpidersKilledTotal = 0;
		FallingSpidersKilledTotal = 0;
		KeysCollectedTotal = 0;
		MysteryBoxesCollectedTotal = 0;
		FriendsSavedBest = 0;
		FriendsSavedTotal = 0;
		FriendsIgnoredBest = 0;
		FriendsIgnoredTotal = 0;
		LightHoopsUsedBest = 0;
		LightHoopsUsedTotal = 0;
		SpeedBoostLightHoopsUsedBest = 0;
		SpeedBoostLightHoopsUsedTotal = 0;
		RockTrapsAvoidedTotal = 0;
		FishSetsCollectedTotal = 0;
		DeathByHornetTotal = 0;
		DeathByRedHornetTotal = 0;
		DeathBySlugTotal = 0;
		DeathBySpiderTotal = 0;
		DeathByHangingSpiderTotal = 0;
		DeathByFallingSpiderTotal = 0;
		DeathByWaterTotal = 0;
		DeathByRockTrapsTotal = 0;
		DeathBySpikesTotal = 0;
		DeathsTotal = 0;
		ExtraLivesUsedTotal = 0;
		StartSpeedBoostsUsedTotal = 0;
		// Bests are written with reset true so they stay zero, then the run is cleared and the
		// totals are written. This method itself does not call PlayerPrefs.Save.
		SaveBestStats(true);
		ResetOneRunStats();
		SaveStats();
	}

	#endregion
}
