/*
 * Checks that a paused run's distance stands still and grows again on resume. It also checks that
 * going to the background pauses the run and stores the best distance, and that retry starts a
 * fresh run.
 */
using Xunit;

public class PauseTests
{
	[Fact]
	public void PauseStopsTheRunAndResumeGoesOnFromThere()
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1));
		string[] screens = Session.Screens(Session.Play(prefs, "wait 1", "key Escape", "send StartScreen OnPlayPressed", "wait 5",
			"send HUD OnPausePressed", "wait 1", "screen", "wait 3", "screen", "send HUD OnPausePressed", "wait 2", "screen"));
		Assert.StartsWith("state: Pause", screens[0]);
		Assert.Contains("PauseState/BestScore", screens[0]);
		// The distance must not change across the three seconds spent paused.
		Assert.Equal(Session.Number(screens[0], "distance"), Session.Number(screens[1], "distance"));
		Assert.StartsWith("state: Game", screens[2]);
		// Two seconds after the second pause press the run is back in the game state and at least
		// 1 further on.
		Assert.InRange(Session.Number(screens[2], "distance"), Session.Number(screens[1], "distance") + 1f, 10000f);
	}

	[Fact]
	public void GoingToTheBackgroundPausesTheRunSavesTheBestsAndRetryStartsAgain()
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1));
		string[] screens = Session.Screens(Session.Play(prefs, "wait 1", "key Escape", "send StartScreen OnPlayPressed", "wait 8",
			"pause", "resume", "wait 1", "screen", "send PauseState OnRetryPressed", "wait 1", "screen"));
		Assert.StartsWith("state: Pause", screens[0]);
		// The backreference makes the pause screen's best distance equal the HUD distance, a value
		// from 10 to 99 shown four digits wide, so the best was saved on going to the background.
		Assert.Matches("HUD/DistanceLabel: (00[1-9][0-9])\\n(.*\\n)*  PauseState/BestDistance: \\1\\n", screens[0]);
		Assert.StartsWith("state: Game", screens[1]);
		// After retry the new run must be at least 5 behind where the paused run stood, so it
		// restarted rather than resumed.
		Assert.InRange(Session.Number(screens[1], "distance"), 0f, Session.Number(screens[0], "distance") - 5f);
	}
}
