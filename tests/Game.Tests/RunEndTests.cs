using Xunit;

public class RunEndTests
{
	static string NewPrefs(int orbs)
	{
		return Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("OrbCurrency", orbs), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1));
	}

	// A run with no input, until the player dies and the offer of another life shows.
	static Session.Game UntilTheOffer(int orbs, out string offer)
	{
		Session.Game game = new Session.Game(NewPrefs(orbs), "wait 1", "send StartScreen OnPlayPressed");
		offer = game.Until("state: GetALife", 120);
		return game;
	}

	// Flown into a slug's slime with the extra-life ad off, the player is offered another life for orbs alone; bought,
	// the run goes on, and the slug met in the protection after it is no death.
	[Fact]
	public void AnotherLifeForOrbsGoesOnWithTheRun()
	{
		const string kInvincible = "send StateManager OnToggleInvincibilityPressed";
		string prefs = NewPrefs(5000);
		System.IO.File.WriteAllText(System.IO.Path.ChangeExtension(prefs, "fuse.cfg"), "Ads_ExtraLife_IsActive=false\n");
		using (Session.Game game = new Session.Game(prefs, "wait 1", "send StartScreen OnPlayPressed", kInvincible))
		{
			game.Until("SlugIdle", 600, "send QuestDialog(Clone) OnYes");
			game.UntilClose("SlugAttack", 10);
			game.Screen(kInvincible, "wait 0.1", "touch 0.2", "wait 0.8", "release");
			string offer = game.Until("state: GetALife", 10);
			Assert.Contains("you can continue your run for 500 Light Orbs.", offer);
			int deaths = game.Output.ToString().Split("Cause of Death").Length;
			string after = game.Screen("send GetALifeState OnBuyForOrbsPressed", "wait 5");
			Assert.StartsWith("state: Game", after);
			Assert.Contains("switch: Running", after);
			Assert.InRange(Session.Number(after, "distance"), Session.Number(offer, "distance") + 1f, 10000f);
			Assert.Equal(deaths, game.Output.ToString().Split("Cause of Death").Length);
		}
	}

	[Fact]
	public void TooFewOrbsBuyNoLifeAndTheCountdownEndsTheRun()
	{
		using (Session.Game game = UntilTheOffer(100, out string offer))
		{
			Assert.Contains("You do not have enough Light Orbs", game.Screen("send GetALifeState OnBuyForOrbsPressed", "wait 1"));
			Assert.Contains("GameOverState/OrbCurrencyLabel: " + (100 + Session.Number(offer, "orbs")), game.Until("state: GameOver", 30));
		}
	}

	[Fact]
	public void GameOverKeepsTheBestsForTheStartScreen()
	{
		using (Session.Game game = UntilTheOffer(0, out string offer))
		{
			string over = game.Until("state: GameOver", 30);
			Assert.Contains("GameOverState/ScoreTitle: New best score", over);
			// The first rank's flight badge shows how far the score has come to it; the next ranks' are not reached.
			Assert.Contains($"FlightBadge1/PercentCompleteLabel: {Session.Number(over, "score") / 500}%", over);
			Assert.DoesNotContain("FlightBadge2", over);
			string distance = System.Text.RegularExpressions.Regex.Match(over, "GameOverState/Distance: ([0-9]+)").Groups[1].Value;
			Assert.Matches("0*[1-9]", distance);
			string start = game.Screen("send GameOverState OnQuitPressed", "wait 2");
			Assert.StartsWith("state: Start", start);
			Assert.Contains("StartScreen/BestDistance: " + distance, start);
		}
	}

	// Before the start modes are unlocked, game over tells how far is left to run; past that distance in all runs it
	// unlocks them with the gift of orbs the game configuration names.
	[Fact]
	public void GameOverUnlocksTheStartModesPastTheirDistance()
	{
		foreach (int ranBefore in new[] { 0, 280 })
		{
			string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("PlayedSinceUpdate2", 1), ("DistanceRanTotal", ranBefore));
			System.IO.File.WriteAllText(System.IO.Path.ChangeExtension(prefs, "fuse.cfg"), "Update2FreeOrbs=250\n");
			using (Session.Game game = new Session.Game(prefs, "wait 1", "send StartScreen OnPlayPressed"))
			{
				string over = game.Until("dialog: ", 120);
				Assert.StartsWith("state: GameOver", over);
				Assert.Matches(ranBefore == 0 ? "Run another [0-9]+ m to unlock the start modes." : $"(?s)OrbCurrencyLabel: {250 + Session.Number(over, "orbs")}\\b.*You have unlocked the start modes!", over);
			}
		}
	}
}
