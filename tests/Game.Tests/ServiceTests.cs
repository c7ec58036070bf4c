/*
 * Covers the store, ads, sharing, remote configuration, holidays and offline behaviour. Each test
 * writes a key=value configuration file beside the prefs, then scripts the start, run and
 * game-over screens. Short tests go through Play, which writes the file and calls Session.Play;
 * longer ones write it themselves and drive a Session.Game. The holiday and present expectations
 * switch on kChristmas, so they depend on the host clock.
 */
using System;
using System.IO;
using Xunit;

// Store, ads, sharing, remote configuration, holidays and no network, through the service stand-ins.
public class ServiceTests
{
	/// <summary>
	/// The prefs every test but the charity one starts from: both tutorials done, update-2 features
	/// unlocked and played.
	/// </summary>
	static readonly (string, int)[] kUpdate2 = { ("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1) };

	// Today is in the Christmas period (18 to 30 December), as Holidays reckons it.
	static readonly bool kChristmas = DateTime.Now.Month == 12 && DateTime.Now.Day >= 18 && DateTime.Now.Day < 31;

	// Plays with the Fuse configuration file (key=value lines) that the example reads beside the prefs file.
	static string Play(string prefs, string configuration, params string[] lines)
	{
		// The file name is the prefs path with its extension changed to fuse.cfg, and each call
		// overwrites it whole.
		File.WriteAllText(Path.ChangeExtension(prefs, "fuse.cfg"), configuration);
		return Session.Play(prefs, lines);
	}

	[Fact]
	public void RestorePurchasesAsksRestoresAndTheAdsStay()
	{
		// With the speed-boost ad configured on, the start screen after the restore still lists
		// the double-play ad and store buttons.
		string[] screens = Session.Screens(Play(Session.NewPrefs(kUpdate2), "Ads_SpeedBoost_IsActive=true\n", "wait 1", "send StateManager OnRestorePurchasesPressed",
			"wait 0.5", "screen", "send IAPDialog(Clone) OnYes", "wait 1", "screen", "key Escape", "wait 1", "screen"));
		Assert.Contains("Would you like to restore your purchases?", screens[0]);
		Assert.Contains("Your purchases have been restored.", screens[1]);
		Assert.Matches("buttons:.* DoublePlayAdButton .* StoreButton ", screens[2]);
	}

	[Fact]
	public void AdsPlayAtBootGameOverAndForTheRewards()
	{
		string prefs = Session.NewPrefs(kUpdate2);
		// AdFrequency=1 lets every location show an ad. The boot ad types name one provider with
		// weight 100, and game over names a provider with no weight.
		File.WriteAllText(Path.ChangeExtension(prefs, "fuse.cfg"), "AdFrequency=1\nAds_GameBoot_AdTypes=Fuse.100\nAds_GameOver_AdTypes=Chartboost\n");
		using Session.Game game = new Session.Game(prefs, "wait 1", "send StartScreen OnPlayPressed");
		game.Until("state: GetALife", 120);
		string resumed = game.Screen("send GetALifeState OnBuyForWatchAd", "wait 3");
		game.Until("state: GameOver", 120);
		string boosted = game.Screen("send GameOverState OnQuitPressed", "wait 2", "send StartScreen OnBoostPlayPressed", "wait 1");
		string output = game.Output.ToString();
		// Split yields one piece more than the matches, so this requires exactly one default ad
		// shown at boot.
		Assert.Equal(1, output.Split("Fuse: showing an ad at Default").Length - 1);
		// A provider named without a weight is the game over's own.
		Assert.Contains("Chartboost: showing an interstitial at GameOver", output);
		Assert.Contains("Vungle: showing a video ad at Default", output);
		Assert.Contains("Chartboost: showing an interstitial at SpeedBoost", output);
		// Each of the four ad locations, boot, extra life, game over and speed boost, must report
		// its ad closed.
		foreach (string location in new[] { "GameBoot", "ExtraLife", "GameOver", "SpeedBoost" })
		{
			Assert.Contains("Global Ad Controller: Ad was closed at location: " + location, output);
		}
		Assert.Contains("switch: Running", resumed);
		Assert.StartsWith("state: Game", boosted);
	}

	[Fact]
	public void NoAdPlaysWhereAdsAreRemoved()
	{
		// AdsRemoved=1 with the same boot ad set up; neither the boosted start nor the 49-second
		// run and its quit may show any ad.
		string output = Play(Session.NewPrefs([.. kUpdate2, ("AdsRemoved", 1)]), "AdFrequency=1\nAds_GameBoot_AdTypes=Fuse.100\n", "wait 1",
			"send StartScreen OnBoostPlayPressed", "wait 1", "screen", "send StartScreen OnPlayPressed", "wait 49", "screen",
			"send GameOverState OnQuitPressed", "wait 2");
		string[] screens = Session.Screens(output);
		Assert.DoesNotContain("showing a", output);
		Assert.Contains("player has paid to turn off adverts", output);
		// The store button is absent from the start screen once ads are removed.
		Assert.DoesNotContain(" StoreButton ", screens[0]);
		Assert.StartsWith("state: GameOver", screens[1]);
	}

	// Yes on the remove-ads question after the game-over ad: the purchase fails (unpaid) and the game stays on Game Over.
	[Fact]
	public void AFailedPurchaseAtGameOverStaysOnGameOver()
	{
		// Both frequencies at 1, so quitting from game over after the 80-second run raises the
		// remove-ads yes/no dialog that Yes then answers.
		string screen = Session.Screens(Play(Session.NewPrefs(kUpdate2), "AdFrequency=1\nAdvertMessageFrequency=1\n", "wait 1", "send StartScreen OnPlayPressed",
			"wait 80", "send GameOverState OnQuitPressed", "wait 1", "send YesNoDialog(Clone) OnYes", "wait 1", "screen"))[0];
		Assert.StartsWith("state: GameOver", screen);
		Assert.Contains("Your purchase could not be completed.", screen);
	}

	[Fact]
	public void SharingSignsInAndPostsForTheState()
	{
		// Sharing from start gives screens[0] and screens[1]. Sharing from game over after the
		// 51-second run posts the run's stats. The network goes off before the last Yes, which
		// gives screens[2].
		string output = Session.Play(Session.NewPrefs(kUpdate2), "wait 1", "send StateManager OnFacebookPressed", "wait 0.5", "screen",
			"send SocialDialog(Clone) OnYes", "wait 1", "screen", "key Escape", "send StartScreen OnPlayPressed", "wait 51",
			"send StateManager OnTwitterPressed", "wait 0.5", "send SocialDialog(Clone) OnYes", "wait 1", "key Escape", "send StateManager OnTwitterPressed",
			"wait 0.5", "network off", "send SocialDialog(Clone) OnYes", "wait 1", "screen");
		string[] screens = Session.Screens(output);
		Assert.Contains("SocialNetworking:Facebook: Logged in", output);
		Assert.Contains("SocialDialog(Clone)/Body: Come and play!", screens[0]);
		Assert.Contains("Facebook: posting: Come and play!", output);
		Assert.Contains("Thanks for sharing!", screens[1]);
		// The game-over post carries the run's score, a distance of at least 1 and the orbs
		// collected, all from that run.
		Assert.Matches("Twitter: posting: I just scored 0 points, ran [1-9][0-9]* m and collected 0 Light Orbs", output);
		Assert.Contains("Sharing failed.", screens[2]);
		Assert.DoesNotContain("Thanks for sharing!", screens[2]);
	}

	[Fact]
	public void TheCharityDialogSharesAndOpensTheCharityPage()
	{
		// The charity dialog opens the configured page in a web view, then its second button leads
		// to the sharing dialog, whose Yes posts.
		string output = Play(Session.NewPrefs(), "CharityURI=http://charity.test/page\n", "wait 1", "send CharityDialog(Clone) OnCharity1", "wait 0.5",
			"send CharityDialog(Clone) OnTwitter", "wait 0.5", "screen", "send SocialDialog(Clone) OnYes", "wait 1");
		Assert.Contains("Etcetera: web view: http://charity.test/page", output);
		Assert.Contains("dialog: SocialDialog(Clone)", Session.Screens(output)[0]);
		Assert.Contains("Twitter: posting: ", output);
	}

	[Fact]
	public void RemoteConfigurationReachesTheGame()
	{
		string prefs = Session.NewPrefs(kUpdate2);
		// The first line starts with #, and each later line must reach the game: price in the
		// store dialog, minimum track speed, speed-boost ad hidden, Christmas override stored.
		string[] screens = Session.Screens(Play(prefs, "# remote\nRemoveAdsPrice=1.49\nTrackSpeedMinimum=400\nAds_SpeedBoost_IsActive=false\nHolidayOverride=ChristmasOn\n",
			"wait 1", "send CommonGUI OnStorePressed", "wait 0.5", "screen", "send IAPDialog(Clone) OnNo", "wait 0.5",
			"screen", "send StartScreen OnPlayPressed", "wait 1", "screen"));
		Assert.Contains("remove all adverts for £1.49?", screens[0]);
		Assert.DoesNotContain("DoublePlayAdButton", screens[1]);
		// One second into the run the track speed is at least the configured minimum of 400.
		Assert.InRange(Session.Number(screens[2], "track speed"), 400f, 800f);
		Assert.Contains("i HolidayOverride_Christmas=1", File.ReadAllText(prefs));
	}

	[Fact]
	public void HolidaysComeFromTheDateAndTheOverrides()
	{
		string byDate = Session.NewPrefs(kUpdate2);
		string halloween = Session.NewPrefs([.. kUpdate2, ("HolidayOverrideByUser_Halloween", 1)]);
		string[] lines = { "wait 1", "send StateManager OnOptionsPressed", "wait 0.5", "screen" };
		// The same options script against two prefs files: one without an override, reckoned from
		// the clock, and one with the user's Halloween override.
		string dated = Session.Play(byDate, lines), overridden = Session.Play(halloween, lines);
		Assert.Contains("Theme: Classic", dated);
		// The theme text stays Classic either way, while the expected moon line switches on
		// kChristmas.
		Assert.Contains(kChristmas ? "moon NormalMoon, background RGBA(0.000, 0.500, 0.200, 1.000), decorations ChristmasDecorations" : "moon HalloweenMoon", dated);
		// The seen flag is written either way, as 1 in the Christmas period and 0 outside it.
		Assert.Contains("i SeenChristmas=" + (kChristmas ? 1 : 0), File.ReadAllText(byDate));
		Assert.Contains("Theme: Halloween", overridden);
		Assert.Contains("moon NormalMoon, background RGBA(1.000, 0.500, 0.000, 1.000), decorations HalloweenDecorations", overridden);
		Assert.Contains("i SeenHalloween=1", File.ReadAllText(halloween));
	}

	// In the Christmas period, with the remote ChristmasPresent on, the present waits on the track of the first run (to
	// Christmas music) and opens at its end as a mystery box of a thousand orbs; it is given once. Out of it, neither.
	[Fact]
	public void TheChristmasPresentIsGivenOnceAndOpensAsAMysteryBox()
	{
		string prefs = Session.NewPrefs(kUpdate2);
		File.WriteAllText(Path.ChangeExtension(prefs, "fuse.cfg"), "ChristmasPresent=true\n");
		// Two boots on one prefs file: the present must show on the first only, and only when
		// kChristmas holds.
		for (int boot = 0; boot < 2; boot++)
		{
			using (Session.Game game = new Session.Game(prefs, "wait 1", "send StartScreen OnPlayPressed", "wait 3"))
			{
				// The result is checked with Contains, so the Christmas clips must come up within
				// five seconds exactly when kChristmas holds.
				Assert.Equal(kChristmas, game.Until("ChristmasClips", 5).Contains("ChristmasClips"));
				string end = game.Until("state: (MysteryBox|GameOver)", 120);
				Assert.Equal(kChristmas && boot == 0, end.StartsWith("state: MysteryBox"));
				if (end.StartsWith("state: MysteryBox"))
				{
					Assert.Contains("MysteryState/RewardLabel: Merry Christmas!", game.Screen("send MysteryState OnChestPressed", "wait 3"));
					// Opening the present adds 1000 to the orb count shown when the box screen
					// came up.
					Assert.Contains("GameOverState/OrbCurrencyLabel: " + (1000 + Session.Number(end, "orbs")), game.Until("state: GameOver", 30));
				}
			}
		}
	}

	[Fact]
	public void WithoutTheNetworkTheButtonsSayNoInternetUntilItComesBack()
	{
		// Three presses while offline, then the network comes back, and after 11 seconds the store
		// opens with no price set in any configuration file.
		string output = Session.Play(Session.NewPrefs(kUpdate2), "wait 11", "network off", "send StateManager OnFacebookPressed",
			"send CommonGUI OnStorePressed", "send StateManager OnRestorePurchasesPressed", "wait 11", "network on", "wait 11", "send CommonGUI OnStorePressed",
			"wait 0.5", "screen");
		// Split count minus one is the number of alerts: one each for sharing, store and restore.
		Assert.Equal(3, output.Split("Etcetera: alert: No internet connection.").Length - 1);
		Assert.Contains("Chartboost: Reinitialising now that an internet connection has been established", output);
		Assert.Contains("remove all adverts for £0.69?", Session.Screens(output)[0]);
	}
}
