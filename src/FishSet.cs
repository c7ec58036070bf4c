/*
 * Tracks one set of jumping fish at a time. Pieces register as they appear, FinishSet fixes the
 * set size, and each collected fish that deregisters adds to the count. When the list empties, a
 * fully collected set is recorded in stats and flourish text is shown, graded by the share
 * collected.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishSet : Singleton<FishSet>
{
	public Color PerfectColour = new Color(1f, 0.925f, 0.082f, 1f);

	public Color WellColour = new Color(0.204f, 0.725f, 0.149f, 1f);

	public Color PoorlyColour = new Color(0.082f, 1f, 0.925f, 1f);

	private int mFishInThisSet;

	private int mFishCollectedCount;

	private bool mResultDisplayed;

	private List<FishSetPiece> mFishes = new List<FishSetPiece>(6);

	public override void Awake()
	{
		base.Awake();
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	private void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	private void OnLevelRestarted()
	{
		mFishes.Clear();
		mFishInThisSet = 0;
		mFishCollectedCount = 0;
		mResultDisplayed = false;
	}

	public void FinishSet()
	{
		mFishInThisSet = mFishes.Count;
		mFishCollectedCount = 0;
	}

	public void RegisterFish(FishSetPiece fsp)
	{
		// A registration after a result was shown starts a new set, discarding the old list.
		if (mResultDisplayed)
		{
			mResultDisplayed = false;
			mFishes.Clear();
		}
		mFishes.Add(fsp);
	}

	public void DeregisterFish(FishSetPiece fsp)
	{
		bool removed = mFishes.Remove(fsp);
		if (removed && fsp.HasBeenCollected)
		{
			mFishCollectedCount++;
			Singleton<QuestManager>.Instance.CachedQuestEventEntries["jumping_fish_light_orbs_collected"].Value++;
		}
		// Only the removal that empties the list ends the set.
		if (removed && mFishes.Count <= 0)
		{
			if (mFishCollectedCount == mFishInThisSet)
			{
				Singleton<StatsController>.Instance.FishSetsCollectedTotal++;
				Singleton<StatsController>.Instance.ThisRun.FishSetsCollected++;
			}
			CalculateScore(0.5f);
		}
	}

	private void CalculateScore(float delay)
	{
		if (mResultDisplayed || !Singleton<GameController>.Instance.Switch.IsAlive())
		{
			return;
		}
		mResultDisplayed = true;
		// For example, 2 of 6 gives 33.3 percent (poor), 4 of 6 gives 66.7 (well) and 5 of 6 is
		// perfect. Zero collected shows nothing.
		float percentCollected = (float)mFishCollectedCount / (float)mFishInThisSet * 100f;
		if (percentCollected > 0f)
		{
			if (percentCollected <= 33.4f)
			{
				Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_04"), PoorlyColour, delay);
			}
			else if (percentCollected <= 66.7f)
			{
				Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_05"), WellColour, delay);
			}
			else
			{
				Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_06"), PerfectColour, delay);
			}
		}
	}
}
