using System.Linq;
using Xunit;

// The unlimited-cherries reward in a run, a completed quest's reward on the next run, and the quests button offline.
public class RewardTests
{
	static string NewPrefs(params (string key, int value)[] more)
	{
		return Session.NewPrefs([("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1), .. more]);
	}

	const string kInvincible = "send StateManager OnToggleInvincibilityPressed";

	[Fact]
	public void TheUnlimitedCherriesRewardShootsOnWithoutCountingDown()
	{
		// Twelve shots in an invincible run, more than the ten a run starts with, each heard as it fires.
		string[] shots = Enumerable.Repeat(new[] { "touch 0.8", "release", "wait 1.2", "screen", "wait 1.3" }, 12).SelectMany(line => line).ToArray();
		string[] screens = Session.Screens(Session.Play(NewPrefs(("UnlimitedCherriesReward", 1)), ["wait 1", "send StartScreen OnPlayPressed", kInvincible, "wait 3", .. shots]));
		Assert.All(screens, screen => Assert.DoesNotContain("HUD/AmmoLabel", screen));
		Assert.All(screens, screen => Assert.Contains("HUD/InfiniteAmmoIcon: sprite InfiniteAmmo", screen));
		Assert.All(screens, screen => Assert.Matches(@"sound: .*SlingshotFired\b", screen));
	}

	[Fact]
	public void ACompletedQuestsUnlimitedCherriesComeWithTheNextRun()
	{
		// The box's quest (bonus orbs and unlimited cherries) completes mid-run: that run still counts its ammo. The
		// next run, after the quest list and a quit from the end of a run on the cave spikes, starts on the floor.
		using (Session.Game game = MysteryTests.ToTheBox(out string quest, out string box))
		{
			Assert.Matches("HUD/AmmoLabel: [0-9]+", quest);
			game.Until("state: GameOver", 10, "send MysteryState OnSellPressed");
			string next = game.Screen("send StateManager OnQuestsPressed", "send GameOverState OnQuitPressed", "wait 1", "send StartScreen OnPlayPressed", "wait 3");
			Assert.StartsWith("state: Game", next);
			Assert.Contains("switch: Running, height 70", next);
			Assert.Contains("HUD/InfiniteAmmoIcon: sprite InfiniteAmmo", next);
			Assert.DoesNotContain("HUD/AmmoLabel", next);
		}
	}

	[Fact]
	public void OfflineTheQuestsButtonShowsTheNoInternetAlert()
	{
		string output = Session.Play(NewPrefs(), "wait 1", "network off", "send StateManager OnQuestsPressed", "wait 1");
		Assert.Contains("Etcetera: alert: No internet connection.", output);
		Assert.DoesNotContain("showing quests", output);
	}
}
