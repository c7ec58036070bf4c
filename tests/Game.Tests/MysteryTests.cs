using System.Linq;
using Xunit;

// The mystery box, quests, achievements and leaderboards through the example's Boot scene (whose Play Game Services
// console holds the game's achievements and a quest that a collected mystery box completes).
public class MysteryTests
{
	static string NewPrefs(params (string key, int value)[] more)
	{
		return Session.NewPrefs([("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1), .. more]);
	}

	const string kInvincible = "send StateManager OnToggleInvincibilityPressed";

	// An invincible run that flies up and down until it collects a mystery box, which completes the quest whose dialog
	// stops the run; the dialog's two rewards are taken, the run goes on mortal and ends with the box to open.
	internal static Session.Game ToTheBox(out string quest, out string box)
	{
		Session.Game game = new Session.Game(NewPrefs(), "wait 1", "send StartScreen OnPlayPressed", kInvincible);
		quest = game.Until("dialog: QuestDialog", 600, "touch 0.2", "wait 0.5", "release");
		game.Screen("send QuestDialog(Clone) OnYes", "wait 1", "key Escape", "wait 1", kInvincible);
		box = game.Until("state: MysteryBox", 300);
		return game;
	}

	static int Orbs(string screen, string label)
	{
		return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, label + ": ([0-9]+)").Groups[1].Value);
	}

	[Fact]
	public void ABoxCollectedInTheRunOpensAtItsEndAndGivesItsPrize()
	{
		using (Session.Game game = ToTheBox(out string quest, out string box))
		{
			Assert.Contains("MysteryState/MysteryBoxCountLabel: x1", box);
			Assert.Contains("MysteryState/MysteryBoxCountLabel: x0", game.Screen("send MysteryState OnChestPressed", "wait 1"));
			string over = game.Until("state: GameOver", 30);
			// The prize is a reward for the next run, shown on the box's label, or orbs.
			Assert.True(game.Output.ToString().Contains("MysteryState/RewardLabel: ") || Orbs(over, "GameOverState/OrbCurrencyLabel") > Orbs(box, "MysteryState/OrbLabel"));
		}
	}

	[Fact]
	public void SellingTheBoxGivesFiftyOrbsAndNoPrize()
	{
		using (Session.Game game = ToTheBox(out string quest, out string box))
		{
			string over = game.Until("state: GameOver", 10, "send MysteryState OnSellPressed");
			Assert.DoesNotContain("Mystery Box Random", game.Output.ToString());
			Assert.Equal(Orbs(box, "MysteryState/OrbLabel") + 50, Orbs(over, "GameOverState/OrbCurrencyLabel"));
		}
	}

	[Fact]
	public void ACompletedQuestShowsItsRewardsAndTheQuestList()
	{
		using (Session.Game game = ToTheBox(out string quest, out string box))
		{
			Assert.Contains("PlayGameServices: quest completed: quest_mystery_box", game.Output.ToString());
			Assert.Contains("QuestDialog(Clone)/OrbCurrencyLabel", quest);
			Assert.Contains("HUD/AmmoLabel", quest);
			game.Until("state: GameOver", 10, "send MysteryState OnSellPressed");
			game.Screen("send StateManager OnQuestsPressed", "send GameOverState OnQuitPressed", "wait 2");
			Assert.Contains("showing quests: quest_mystery_box 1/1 completed, quest_distance ", game.Output.ToString());
		}
	}
}

public class AchievementAndLeaderboardTests
{
	// A run with no input, until game over (after the offer of another life), then the lines.
	static string PlayARun(string prefs, params string[] lines)
	{
		return Session.Play(prefs, ["wait 1", "send StartScreen OnPlayPressed", "wait 71", "wait 3", .. lines]);
	}

	[Fact]
	public void TheEndOfARunReportsAchievementsAndAResetDoesNotClearThem()
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1));
		string output = PlayARun(prefs, "send StateManager OnAchievementsPressed", "send StateManager OnScoreResetPressed",
			"send YesNoDialog(Clone) OnYes", "wait 1", "send StateManager OnAchievementsPressed");
		string shown = "showing achievements: Distance_1 1/10, Distance_2 1/100, Score_Level_1 1/10, Player_Death_Total_1 1/10, Player_Death_Spiders_1 1/5";
		Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output, shown).Count);
		Assert.Contains("PlayGameServices doesn't allow you to reset achievements", output);
	}

	[Fact]
	public void TheFirstRunSubmitsTheBestsOnceAndLaterRunsTheirOwnScores()
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1),
			("DistanceRanBest", 500), ("ScoreBest", 7000));
		string first = PlayARun(prefs, "send StateManager OnLeaderboardsPressed");
		Assert.Contains("LEADERBOARD_ID_BEST_DISTANCE best 500, LEADERBOARD_ID_TOTAL_DISTANCE best 0, LEADERBOARD_ID_BEST_SCORE best 7000", first);
		// The totals add the run just ended to the first run's.
		string second = Session.Play(prefs, "wait 1", "send StartScreen OnPlayPressed", "wait 5", "touch 0.2", "wait 1", "release", "wait 74", "send StateManager OnLeaderboardsPressed");
		Assert.Contains($"LEADERBOARD_ID_BEST_DISTANCE best {Stat(second, "Distance")}, LEADERBOARD_ID_TOTAL_DISTANCE best {Stat(first, "Distance") + Stat(second, "Distance")}, "
			+ $"LEADERBOARD_ID_BEST_SCORE best {Stat(second, "Score")}, LEADERBOARD_ID_TOTAL_SCORE best {Stat(first, "Score") + Stat(second, "Score")}, "
			+ $"LEADERBOARD_ID_BEST_ORBS best {Stat(second, "Orbs Collected")}, LEADERBOARD_ID_TOTAL_ORBS best {Stat(first, "Orbs Collected") + Stat(second, "Orbs Collected")}", second);
	}

	// A stat of the run that the Fuse "Run Complete" event reports.
	static int Stat(string output, string name)
	{
		return int.Parse(System.Text.RegularExpressions.Regex.Match(output, "Run Complete: .*[{ ]" + name + "=([0-9]+)").Groups[1].Value);
	}
}
