using Xunit;

public class RunEndTests
{
	static string[] PlayUntilDeath(int orbs, params string[] lines)
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("OrbCurrency", orbs),
			("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1));
		return Session.Screens(Session.Play(prefs, ["wait 1", "send StartScreen OnPlayPressed", .. lines]));
	}

	[Fact]
	public void AnotherLifeForOrbsGoesOnWithTheRun()
	{
		// Flown up into a slug's slime, the player dies; the slug met in the protection after the life bought is no death.
		string[] screens = PlayUntilDeath(5000, "wait 16", "touch 0.2", "wait 1.5", "release", "wait 7", "screen", "send GetALifeState OnBuyForOrbsPressed", "wait 5", "screen");
		Assert.StartsWith("state: GetALife", screens[0]);
		Assert.DoesNotContain("Cause of Death", screens[0]);
		Assert.Contains("Continue your run for 500 Light Orbs.", screens[0]);
		Assert.StartsWith("state: Game", screens[1]);
		Assert.Contains("switch: Running", screens[1]);
		Assert.InRange(Session.Number(screens[1], "distance"), Session.Number(screens[0], "distance") + 1f, 10000f);
	}

	[Fact]
	public void TooFewOrbsBuyNoLifeAndTheCountdownEndsTheRun()
	{
		string[] screens = PlayUntilDeath(100, "wait 46", "screen", "send GetALifeState OnBuyForOrbsPressed", "wait 1", "screen", "wait 30", "screen");
		Assert.Contains("You do not have enough Light Orbs", screens[0]);
		Assert.StartsWith("state: GetALife", screens[1]);
		Assert.StartsWith("state: GameOver", screens[2]);
		Assert.Contains("GameOverState/OrbCurrencyLabel: 100", screens[2]);
	}

	[Fact]
	public void GameOverKeepsTheBestsForTheStartScreen()
	{
		string[] screens = PlayUntilDeath(0, "wait 46", "screen", "wait 5", "screen", "send GameOverState OnQuitPressed", "wait 2", "screen");
		Assert.StartsWith("state: GameOver", screens[1]);
		Assert.Contains("GameOverState/ScoreTitle: New best score!", screens[1]);
		string distance = System.Text.RegularExpressions.Regex.Match(screens[1], "GameOverState/Distance: ([0-9]+)").Groups[1].Value;
		Assert.Matches("0*[1-9]", distance);
		Assert.StartsWith("state: Start", screens[2]);
		Assert.Contains("StartScreen/BestDistance: " + distance, screens[2]);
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
				Assert.Matches(ranBefore == 0 ? "Run another [0-9]+ m to unlock the start modes." : "(?s)OrbCurrencyLabel: 250.*You have unlocked the start modes!", over);
			}
		}
	}
}
