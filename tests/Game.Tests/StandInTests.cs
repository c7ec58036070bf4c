/*
 * Each test starts the example in a fresh process on empty prefs, types a fixed script and splits
 * its output into screens, so screens[i] is what the i-th "screen" command printed.
 */
using Xunit;

// The rules the game rests on through the plugin stand-ins: billing answers unpaid, NGUI switches the screens.
public class StandInTests
{
	[Fact]
	public void BuyingRemoveAdsFailsAndTheAdsStay()
	{
		string[] screens = Session.Screens(Session.Play(Session.NewPrefs(), "wait 1", "key Escape", "send CommonGUI OnStorePressed", "wait 0.5",
			"screen", "send IAPDialog(Clone) OnYes", "wait 1", "screen", "key Escape", "wait 1", "screen"));
		Assert.Contains("dialog: IAPDialog(Clone)", screens[0]);
		Assert.Contains("Your purchase could not be completed.", screens[1]);
		// The trailing space keeps a longer name such as StoreButtonX from matching, so the store
		// button itself must still be listed after Escape.
		Assert.Matches("buttons:.* StoreButton ", screens[2]);
	}

	[Fact]
	public void SetStateSwitchesTheScreens()
	{
		string[] screens = Session.Screens(Session.Play(Session.NewPrefs(), "wait 1", "key Escape", "send StateManager OnOptionsPressed",
			"wait 0.5", "screen", "send StateManager OnBackPressed", "wait 0.5", "screen"));
		Assert.StartsWith("state: Options", screens[0]);
		Assert.Contains("OptionsState/ThemeText", screens[0]);
		// Checking that no StartScreen path appears shows the old screen was hidden, not just the
		// new one shown.
		Assert.DoesNotContain("StartScreen/", screens[0]);
		Assert.StartsWith("state: Start", screens[1]);
		Assert.Contains("StartScreen/BestScore", screens[1]);
		Assert.DoesNotContain("OptionsState/", screens[1]);
	}
}
