/*
 * Checks the core run: scrolling and speed-up, flying and falling, shooting and ammo, the one-time
 * tutorials and the paid extra-boost start. Most tests go through PlayPastTheTutorials, which puts
 * kStartARun and a first "screen" line ahead of the caller's lines. So screens[0] is always taken
 * three seconds into the run, and later indices follow the caller's own "screen" lines.
 */
using System.Text.RegularExpressions;
using Xunit;

public class RunTests
{
	static readonly string[] kStartARun = { "wait 1", "key Escape", "send StartScreen OnPlayPressed", "wait 3" };

	static string[] PlayPastTheTutorials(params string[] lines)
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1));
		return Session.Screens(Session.Play(prefs, [.. kStartARun, "screen", .. lines]));
	}

	/// <summary>
	/// Reads the three integer x values after "parallax" in the order printed; if the line is
	/// missing the groups are empty and float.Parse throws.
	/// </summary>
	static float[] Parallax(string screen)
	{
		Match xs = Regex.Match(screen, "parallax (-?[0-9]+) (-?[0-9]+) (-?[0-9]+)");
		return new[] { float.Parse(xs.Groups[1].Value), float.Parse(xs.Groups[2].Value), float.Parse(xs.Groups[3].Value) };
	}

	[Fact]
	public void PlayStartsARunThatSpeedsUpAndLaysTheTrack()
	{
		string[] screens = PlayPastTheTutorials("wait 10", "screen", "wait 0.1", "screen");
		Assert.StartsWith("state: Game", screens[1]);
		// Each parallax layer scrolls, the nearest fastest.
		float[] before = Parallax(screens[1]), after = Parallax(screens[2]);
		// In the 0.1 seconds between the two screens each layer moves left by less than the one
		// before it, and the last layer must still move.
		Assert.True(before[0] - after[0] > before[1] - after[1] && before[1] - after[1] > before[2] - after[2] && before[2] > after[2], screens[2]);
		// Three seconds in the track speed is at least 200, and by ten seconds in it has risen by
		// at least 10 more.
		Assert.InRange(Session.Number(screens[0], "track speed"), 200f, Session.Number(screens[1], "track speed") - 10f);
		Assert.InRange(Session.Number(screens[1], "distance"), Session.Number(screens[0], "distance") + 10f, 10000f);
		Assert.Matches("HUD/DistanceLabel: 0*[1-9]", screens[1]);
	}

	[Fact]
	public void HoldingTheLeftOfTheScreenFliesAndReleasingFalls()
	{
		string[] screens = PlayPastTheTutorials("touch 0.2", "wait 1", "screen", "release", "wait 3", "screen");
		float floor = Session.Number(screens[0], "height");
		Assert.Contains("switch: Flying", screens[1]);
		// A second of holding at 0.2 across must lift the player at least 100 above the running
		// height, but no higher than the ceiling.
		Assert.InRange(Session.Number(screens[1], "height"), floor + 100f, Session.Number(screens[1], "ceiling"));
		Assert.Contains("switch: Running", screens[2]);
		// Three seconds after release the player is back at exactly the running height.
		Assert.Equal(floor, Session.Number(screens[2], "height"));
	}

	[Fact]
	public void TouchingTheRightOfTheScreenShootsWhileAmmoLasts()
	{
		string[] screens = PlayPastTheTutorials("touch 0.8", "release", "wait 2", "screen");
		Assert.Contains("HUD/AmmoLabel: 10", screens[0]);
		// One shot takes ammo from 10 to 09, shown two digits wide.
		Assert.Contains("HUD/AmmoLabel: 09", screens[1]);
	}

	[Fact]
	public void TheTutorialsShowOnTheFirstRunAndNotAgain()
	{
		// Empty prefs leave both tutorials pending; the second Play reuses the file the first one
		// updated, so the flight tutorial must not return.
		string prefs = Session.NewPrefs();
		string first = Session.Play(prefs, [.. kStartARun, "screen", "touch 0.2", "wait 1", "release", "wait 20", "screen", "touch 0.8", "release", "wait 1"]);
		string[] screens = Session.Screens(first);
		Assert.Contains("Touch and hold to fly!", screens[0]);
		Assert.Contains("Tap the shoot button", screens[1]);
		Assert.DoesNotContain("Touch and hold to fly!", Session.Play(prefs, [.. kStartARun, "screen"]));
	}

	[Fact]
	public void TheExtraBoostStartCostsOrbsAndStartsFasterButNotWithTooFew()
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("OrbCurrency", 800),
			("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1));
		// With 800 orbs the first boosted start goes ahead and leaves 300, so it costs 500. The
		// second try, with 300, stays on the start screen.
		string[] screens = Session.Screens(Session.Play(prefs, "wait 1", "send StartScreen OnExtraBoostPlayPressed", "wait 3", "screen",
			"send HUD OnPausePressed", "send PauseState OnQuitPressed", "wait 1", "screen", "send StartScreen OnExtraBoostPlayPressed", "wait 1", "screen"));
		Assert.StartsWith("state: Game", screens[0]);
		Assert.InRange(Session.Number(screens[0], "track speed"), 500f, 800f);
		Assert.Contains("StartScreen/OrbCurrencyLabel: 300", screens[1]);
		Assert.StartsWith("state: Start", screens[2]);
	}
}
