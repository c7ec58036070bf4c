/*
 * Drives the options, credits and back-key flows through scripted sessions, then checks the
 * captured screens, the whole output and the prefs file left on disk. Each test builds a prefs
 * file, plays a line script through Session.Play and splits the output with Session.Screens. Each
 * screens[i] is the capture taken at the i-th "screen" line that actually ran, so the indices in
 * the asserts follow the order of those lines in the script.
 */
using System.IO;
using Xunit;

public class OptionsTests
{
	/// <summary>
	/// Prefs that skip both tutorials, mark the update-2 features as unlocked and played, and mark
	/// the options as visited; any extra key/value pairs are appended after these.
	/// </summary>
	static string NewPrefs(params (string key, int value)[] more)
	{
		return Session.NewPrefs([("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1),
			("VisitedOptions", 1), .. more]);
	}

	[Fact]
	public void OptionsMuteMakeInvincibleAndResetTheScores()
	{
		string prefs = NewPrefs(("DistanceRanBest", 77));
		// One script toggles audio and invincibility and asks for a score reset. It captures the
		// options screen while the yes/no dialog is still up, confirms, goes back and runs for 60
		// seconds. Confirming the reset turns the seeded best distance of 77 into 0000 on the
		// start screen.
		string output = Session.Play(prefs, "wait 1", "send StateManager OnOptionsPressed", "send StateManager OnAudioTogglePressed",
			"send StateManager OnToggleInvincibilityPressed", "send StateManager OnScoreResetPressed", "screen", "send YesNoDialog(Clone) OnYes",
			"send StateManager OnBackPressed", "screen", "send StartScreen OnPlayPressed", "wait 60", "screen",
			"send HUD OnPausePressed", "send PauseState OnQuitPressed", "wait 1", "key Escape");
		string[] screens = Session.Screens(output);
		Assert.StartsWith("state: Options", screens[0]);
		Assert.Contains("YesNoDialog(Clone)/Body: Are you sure?", screens[0]);
		Assert.Contains("AudioToggleButton: sprite AudioOff", screens[0]);
		Assert.Contains("PlayGameServices doesn't allow you to reset achievements", output);
		Assert.StartsWith("state: Start", screens[1]);
		Assert.Contains("StartScreen/BestDistance: 0000", screens[1]);
		Assert.Contains("switch: Running", screens[2]);
		Assert.Contains("sound: muted", screens[2]);
		// The muted choice outlives the session as an integer entry of 0 in the prefs file.
		Assert.Contains("i Toggle_Audio=0", File.ReadAllText(prefs));
	}

	[Fact]
	public void ThemeSwitchReloadsTheBootSceneInTheOtherTheme()
	{
		string prefs = NewPrefs(("HolidayOverrideByUser_Halloween", 1));
		string[] lines = { "wait 1", "send StateManager OnOptionsPressed", "screen", "send StateManager OnThemeSwitchPressed", "send YesNoDialog(Clone) OnYes",
			"wait 2", "screen" };
		string[] screens = Session.Screens(Session.Play(prefs, lines));
		Assert.Contains("OptionsState/ThemeText: Theme: Halloween", screens[0]);
		Assert.StartsWith("state: Start", screens[1]);
		// The first play switches away from the seeded Halloween override, so its key is gone from
		// the prefs file.
		Assert.DoesNotContain("HolidayOverrideByUser_Halloween", File.ReadAllText(prefs));
		// The same script on the same file switches back, and the override is written again as 1.
		Session.Play(prefs, lines);
		Assert.Contains("i HolidayOverrideByUser_Halloween=1", File.ReadAllText(prefs));
	}

	[Fact]
	public void CreditsListTheirTextWithMusicAndGoBack()
	{
		string[] screens = Session.Screens(Session.Play(NewPrefs(), "wait 1", "send StateManager OnCreditsPressed", "wait 3", "screen",
			"send CreditsState OnHomePressed", "wait 3", "screen", "send StateManager OnOptionsPressed", "send StateManager OnCreditsPressed", "key Escape", "wait 3", "screen"));
		Assert.StartsWith("state: Credits", screens[0]);
		Assert.Contains("CreditsList/Credit: Credits", screens[0]);
		Assert.Contains("CreditsList/Credit: Everyone who played", screens[0]);
		Assert.Contains("sound: BackgroundMusic", screens[0]);
		Assert.StartsWith("state: Start", screens[1]);
		Assert.StartsWith("state: Options", screens[2]);
		// screens[1..] holds the start and options screens reached after leaving credits; the
		// credits music must not carry over to either.
		Assert.All(screens[1..], screen => Assert.DoesNotContain("BackgroundMusic", screen));
	}

	[Fact]
	public void BackKeyClosesDialogsGoesBackAndQuits()
	{
		string prefs = Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1));
		// The script has five "screen" lines, but only four screens are expected. The last Escape
		// on the start screen quits, so the final "screen" line never runs.
		string output = Session.Play(prefs, "wait 1", "key Escape", "send StateManager OnOptionsPressed", "key Escape", "screen", "send StartScreen OnPlayPressed",
			"wait 5", "key Escape", "screen", "wait 1", "key Escape", "wait 80", "screen", "key Escape", "wait 1", "key Escape", "screen", "wait 1", "key Escape", "screen");
		string[] screens = Session.Screens(output);
		Assert.StartsWith("state: Start", screens[0]);
		Assert.DoesNotContain("dialog:", screens[0]);
		Assert.StartsWith("state: Pause", screens[1]);
		// Here the game over has a dialog up; the next two Escapes, one second apart, lead back to
		// the start screen.
		Assert.StartsWith("state: GameOver", screens[2]);
		Assert.Contains("dialog:", screens[2]);
		Assert.StartsWith("state: Start", screens[3]);
		Assert.Equal(4, screens.Length);
	}
}
