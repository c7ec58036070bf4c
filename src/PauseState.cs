/*
 * Fills the pause screen with the best score, distance and orb stats. Any best above zero is drawn
 * in the gold font, and the orb chest shows only once the update features are unlocked. Its
 * buttons retry, quit or reset stats, and the network check runs every frame while the screen is
 * shown.
 */
using UnityEngine;

public class PauseState : MonoBehaviour
{
	public UILabel BestDistance;
	public UILabel BestScore;
	public UILabel BestOrbs;
	public UILabel BestDistanceMeters;
	public UILabel OrbCurrencyLabel;
	public GameObject LightOrbChest;
	public PauseState()
	{
	}

	private void OnEnable()
	{
		// "N0" adds group separators with no decimals; "0000" pads to four digits, e.g. 42 becomes
		// "0042".
		BestScore.text = Singleton<StatsController>.Instance.ScoreBest.ToString("N0");
		BestDistance.text = Singleton<StatsController>.Instance.DistanceRanBest.ToString("0000");
		BestOrbs.text = Singleton<StatsController>.Instance.OrbsCollectedBest.ToString("0000");
		
		BestScore.bitmapFont = (Singleton<StatsController>.Instance.ScoreBest > 0) ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
		BestDistance.bitmapFont = (Singleton<StatsController>.Instance.DistanceRanBest > 0) ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
		BestDistanceMeters.bitmapFont = (Singleton<StatsController>.Instance.DistanceRanBest > 0) ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
		BestOrbs.bitmapFont = (Singleton<StatsController>.Instance.OrbsCollectedBest > 0) ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;

		if(!Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
		{
			LightOrbChest.SetActive(false);
		}
		else
		{
			LightOrbChest.SetActive(true);
			OrbCurrencyLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
		}

	}

	public void OnRetryPressed()
	{
		// Switches to the game state first, then finishes, restarts, resumes and starts the level,
		// in that order, to begin a new run.
		Singleton<StateManager>.Instance.SetState(StateManager.States.Game, true);
		
		EventsEngine.FinishLevel();
		EventsEngine.RestartLevel();
		EventsEngine.ResumeGame();
		EventsEngine.StartLevel();
	}

	public void OnQuitPressed()
	{		
		// Same sequence as retry but without StartLevel, returning to the start screen instead.
		Singleton<StateManager>.Instance.SetState(StateManager.States.Start, true);

		EventsEngine.FinishLevel();
		EventsEngine.RestartLevel();
		EventsEngine.ResumeGame();
	}

	public void OnResetAchievementsPressed()
	{
		// Clears the stats and the achievements together.
		Singleton<StatsController>.Instance.CompleteReset();
		Achievements.Reset();
	}
	
	private void Update()
	{
		// Runs every frame while the pause screen is active.
		NetworkConnectionChecker.Check();
	}
}
