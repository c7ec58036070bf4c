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

	// A run that flies up and down through the mystery box (collected at about 33 s, which completes the quest whose
	// dialog stops the run), then shows the quest dialog, takes its two rewards and goes on.
	static readonly string[] kCollectTheBox = [.. new[] { "wait 1", "send StartScreen OnPlayPressed", "wait 18" },
		.. Enumerable.Repeat(new[] { "touch 0.2", "wait 0.5", "release", "wait 0.5" }, 16).SelectMany(x => x),
		"screen", "send QuestDialog(Clone) OnYes", "wait 1", "send QuestDialog(Clone) OnYes", "wait 1", "screen"];

	// The run dies at about 150 m and, after the offer of another life runs out, shows the mystery box.
	static readonly string[] kToTheBox = [.. kCollectTheBox, "wait 80", "screen"];

	[Fact]
	public void ABoxCollectedInTheRunOpensAtItsEndAndGivesItsPrize()
	{
		string output = Session.Play(NewPrefs(), [.. kToTheBox, "send MysteryState OnChestPressed", "wait 2", "screen", "wait 10", "screen"]);
		string[] screens = Session.Screens(output);
		Assert.StartsWith("state: MysteryBox", screens[2]);
		Assert.Contains("MysteryState/MysteryBoxCountLabel: x1", screens[2]);
		Assert.Contains("MysteryState/OrbLabel: 105", screens[2]);
		Assert.Contains("MysteryState/MysteryBoxCountLabel: x0", screens[3]);
		// A quest gave unlimited cherries next run, so the box gives none of those: plain cherries do not stack with them.
		Assert.Contains("MysteryState/RewardLabel: Bonus Cherries!", screens[3]);
		Assert.StartsWith("state: GameOver", screens[4]);
		Assert.Contains("GameOverState/OrbCurrencyLabel: 105", screens[4]);
	}

	[Fact]
	public void SellingTheBoxGivesFiftyOrbsAndNoPrize()
	{
		string output = Session.Play(NewPrefs(), [.. kToTheBox, "send MysteryState OnSellPressed", "wait 5", "screen"]);
		string[] screens = Session.Screens(output);
		Assert.DoesNotContain("Mystery Box Random", output);
		Assert.StartsWith("state: GameOver", screens[3]);
		Assert.Contains("GameOverState/OrbCurrencyLabel: 155", screens[3]);
	}

	[Fact]
	public void ACompletedQuestShowsItsRewardsAndGivesUnlimitedCherriesNextRun()
	{
		string output = Session.Play(NewPrefs(), [.. kToTheBox, "send MysteryState OnSellPressed", "wait 5", "send StateManager OnQuestsPressed",
			"send GameOverState OnQuitPressed", "wait 2", "send StartScreen OnPlayPressed", "wait 3", "screen"]);
		string[] screens = Session.Screens(output);
		Assert.Contains("PlayGameServices: quest completed: quest_mystery_box", output);
		Assert.Contains("dialog: QuestDialog(Clone)", screens[0]);
		Assert.Contains("QuestDialog(Clone)/OrbCurrencyLabel: 105", screens[0]);
		Assert.DoesNotContain("dialog:", screens[1]);
		Assert.Contains("HUD/AmmoLabel", screens[1]);
		Assert.Contains("showing quests: quest_mystery_box 1/1 completed, quest_distance ", output);
		Assert.StartsWith("state: Game", screens[3]);
		Assert.DoesNotContain("HUD/AmmoLabel", screens[3]);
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
		string shown = "showing achievements: Distance_1 1/10, Distance_2 1/100, Score_Level_1 0/10, Player_Death_Total_1 1/10, Player_Death_Spiders_1 1/5";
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
		string second = PlayARun(prefs, "send StateManager OnLeaderboardsPressed");
		Assert.Contains("LEADERBOARD_ID_BEST_DISTANCE best 101, LEADERBOARD_ID_TOTAL_DISTANCE best 101, LEADERBOARD_ID_BEST_SCORE best 0", second);
	}
}
