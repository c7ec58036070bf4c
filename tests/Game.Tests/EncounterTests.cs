using System.Linq;
using Xunit;

public class EncounterTests
{
	const string kInvincible = "send StateManager OnToggleInvincibilityPressed";

	static string Play(params string[] lines)
	{
		return Play(0, lines);
	}

	static string NewPrefs(params (string key, int value)[] more)
	{
		return Session.NewPrefs([("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1), .. more]);
	}

	static string Play(int doubleOrbs, params string[] lines)
	{
		return Session.Play(NewPrefs(("OrbCurrency", 10), ("DoubleOrbReward", doubleOrbs)), ["wait 1", "send StartScreen OnPlayPressed", .. lines]);
	}

	// Invincible, it flies up and falls twelve times through the orb waves, then dies and the run ends.
	static string[] FlyThroughOrbs(int doubleOrbs)
	{
		string[] zigzag = Enumerable.Repeat(new[] { "touch 0.2", "wait 0.8", "release", "wait 1" }, 12).SelectMany(line => line).ToArray();
		return Session.Screens(Play(doubleOrbs, [kInvincible, "wait 3", .. zigzag, "screen", kInvincible, "wait 60", "screen"]));
	}

	[Fact]
	public void OrbsFlownThroughAddToTheCountScoreAndCurrencyTwiceWithDoubleOrbs()
	{
		string[] single = FlyThroughOrbs(0), twice = FlyThroughOrbs(1);
		int orbs = (int)Session.Number(single[0], "orbs");
		Assert.InRange(orbs, 1, 99);
		Assert.Contains($"orbs {orbs}, score {orbs * 1000}", single[0]);
		Assert.Contains($"HUD/OrbsLabel: {orbs:0000}", single[0]);
		Assert.Contains($"GameOverState/OrbCurrencyLabel: {10 + orbs}", single[1]);
		Assert.Contains($"orbs {2 * orbs}, score {orbs * 1000}", twice[0]);
		Assert.Contains($"GameOverState/OrbCurrencyLabel: {10 + 2 * orbs}", twice[1]);
	}

	// A touch in the middle of the screen shoots: the ground spider hit dies for its points and its kill, and bursts
	// into orbs that fly to the player; a bullet with nothing in its path hits nothing.
	[Fact]
	public void AShotGroundSpiderDiesForItsPointsAndBurstsItsOrbs()
	{
		using (Session.Game game = new Session.Game(NewPrefs(("OrbCurrency", 10)), "wait 1", "send StartScreen OnPlayPressed"))
		{
			game.UntilClose("SpiderWalk", 90);
			string before = game.Screen("wait 1.2", "touch 0.5", "release");
			string shot = game.Screen("wait 2");
			Assert.Contains("switch: Running", shot);
			Assert.Equal(Session.Number(before, "score") + 2500, Session.Number(shot, "score"));
			Assert.Equal(Session.Number(before, "orbs") + 3, Session.Number(shot, "orbs"));
			Assert.Matches("Spiders Killed=1,", game.Until("switch: Dead", 120) + game.Output);
		}
		Assert.Contains("score 0,", Session.Screens(Play("wait 3", "touch 0.8", "release", "wait 2", "screen", "quit"))[0]);
	}

	[Fact]
	public void ABaddieKillsThePlayerUnlessInvincibleAndOneGoneByCountsAsMissed()
	{
		string output = Play("wait 50", "screen");
		Assert.Contains("switch: Dead", Session.Screens(output)[0]);
		Assert.Matches("Cause of Death=Spider .*Hornets Missed=[1-9]", output);
		Assert.Contains("switch: Running", Session.Screens(Play(kInvincible, "wait 50", "screen"))[0]);
	}

	[Fact]
	public void AThemeChangeBringsItsPiecesAndFog()
	{
		string[] screens = Session.Screens(Play(kInvincible, "wait 30", "screen", "wait 20", "screen"));
		Assert.Contains("theme TheCountryside, sky Night, fog RGBA(0.400, 0.400, 0.200, 1.000)", screens[0]);
		Assert.Contains("theme TheForest, sky Night, fog RGBA(0.200, 0.400, 0.200, 1.000)", screens[1]);
	}

	// A rock-trap sign on the way out of the cave water brings the falling rocks: one passed counts as avoided, the
	// next, met at its height, kills, and the second death by them brings the hint at game over.
	[Fact]
	public void FallingRocksKillAndTheSecondDeathByThemBringsTheHint()
	{
		string prefs = NewPrefs(("DeathByRockTrapsTotal", 1));
		using (Session.Game game = new Session.Game(prefs, "wait 1", "send StartScreen OnPlayPressed", kInvincible))
		{
			game.Until("piece Cave_Water_To_Path_RockTrapSign", 900, "send QuestDialog(Clone) OnYes");
			game.UntilClose("piece Cave_RockTraps", 10);
			// Mortal, the player runs on the ground under the first rock, then flies at the rocks' height into the next.
			string screen = game.Screen(kInvincible, "wait 1.3");
			for (int i = 0; i < 100 && !screen.Contains("switch: Dead"); i++)
			{
				screen = game.Screen(Session.Number(screen, "height") < 160 ? "touch 0.2" : "release", "wait 0.1");
			}
			Assert.Matches("Cause of Death=Rock Traps .*Rock Traps Avoided=[1-9],", game.Output.ToString());
			Assert.Contains("Watch out for the sign", game.Until("Watch out for the sign", 60));
			Assert.Matches("i RockTrapsAvoidedTotal=[1-9]", System.IO.File.ReadAllText(prefs));
		}
	}

	[Fact]
	public void WaterAndSpikesInTheCavesKill()
	{
		using (Session.Game game = new Session.Game(NewPrefs(), "wait 1", "send StartScreen OnPlayPressed", kInvincible))
		{
			Assert.Matches("switch: Running, height -[0-9]+.*theme TheCaves", game.Until("switch: Running, height -[0-9]+.*theme TheCaves", 900, "send QuestDialog(Clone) OnYes"));
			game.Screen(kInvincible);
			Assert.Contains("switch: Dead", game.Until("switch: Dead", 10));
			Assert.Matches("Cause of Death=Cave (Spikes|Water)", game.Output.ToString());
		}
	}
}
