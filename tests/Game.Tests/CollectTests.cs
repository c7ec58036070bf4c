using System.IO;
using Xunit;

// The collectables a run meets, each reached by an invincible run flying up and down until it shows.
public class CollectTests
{
	const string kInvincible = "send StateManager OnToggleInvincibilityPressed";
	static readonly string[] kZigzag = { "touch 0.2", "wait 0.5", "release", "send QuestDialog(Clone) OnYes" };

	static Session.Game Start(string prefs)
	{
		return new Session.Game(prefs, "wait 1", "send StartScreen OnPlayPressed", kInvincible);
	}

	static string NewPrefs()
	{
		return Session.NewPrefs(("DoneFlightTutorial", 1), ("DoneShootTutorial", 1), ("HasUnlockedUpdate2Features", 1), ("PlayedSinceUpdate2", 1));
	}

	// The quest manager's counts as Play Game Services holds them (pushed about once a second).
	static string QuestEvents(Session.Game game)
	{
		game.Screen("wait 2", "send StateManager OnQuestsPressed");
		return game.Output.ToString();
	}

	// Mortal again and the finger lifted, the player dies; the Fuse "Run Complete" event line holds the run's stats.
	static void EndRun(Session.Game game)
	{
		game.Screen("release", kInvincible);
		Assert.Contains("switch: Dead", game.Until("switch: Dead", 120, "send QuestDialog(Clone) OnYes"));
	}

	[Fact]
	public void AnAmmoCrateAddsAmmoAndItAndAKeyAreCountedAndReported()
	{
		using (Session.Game game = Start(NewPrefs()))
		{
			Assert.Contains("HUD/AmmoLabel: 15", game.Until("HUD/AmmoLabel: 15", 120, kZigzag));
			Assert.Matches("events: .*keys_collected=1 .*cherries_collected=5", QuestEvents(game));
			EndRun(game);
			Assert.Matches("Run Complete: .*Ammo Crates Collected=[1-9].*Keys Collected=1", game.Output.ToString());
		}
	}

	[Fact]
	public void ASpeedHoopBoostsTheTrackSpeed()
	{
		using (Session.Game game = Start(NewPrefs()))
		{
			string boosted = game.Until("sound: .*SpeedBoostActivated", 150, kZigzag);
			string[] screens = Session.Screens(game.Output.ToString());
			Assert.True(Session.Number(boosted, "track speed") > 1.5f * Session.Number(screens[^2], "track speed"));
			Assert.Matches("HUD/FlourishText: .", boosted);
			Assert.Matches("events: .*speed_boost_light_hoops_hit=1", QuestEvents(game));
			// The boost ends and the held speed comes back.
			Assert.True(Session.Number(game.Screen("wait 15"), "track speed") < Session.Number(boosted, "track speed"));
		}
	}

	[Fact]
	public void AfterAKeyTheFriendPieceComesAndTheFriendsAreSaved()
	{
		using (Session.Game game = Start(NewPrefs()))
		{
			Assert.Matches("sound: .*FriendsSaved", game.Until("sound: .*FriendsSaved", 150, kZigzag));
			EndRun(game);
			Assert.Matches("Run Complete: .*Friends Saved=2", game.Output.ToString());
		}
	}

	// A missed key brings the friend piece too; with no key the friends are ignored.
	[Fact]
	public void WithoutAKeyTheFriendsAreIgnored()
	{
		using (Session.Game game = Start(NewPrefs()))
		{
			Assert.Matches("sound: .*FriendsIgnored", game.Until("sound: .*FriendsIgnored", 150, "send QuestDialog(Clone) OnYes"));
			EndRun(game);
			Assert.Matches("Run Complete: .*Friends Ignored=[1-9][0-9]*, Friends Saved=0", game.Output.ToString());
		}
	}

	// A fish sign in the cave water brings a set of three jumping fish; running through all of them completes the set.
	[Fact]
	public void AWholeFishSetIsPraisedCountedAndReported()
	{
		using (Session.Game game = Start(NewPrefs()))
		{
			string fish = game.Until("piece Cave_Water_Fish", 900, "send QuestDialog(Clone) OnYes");
			string perfect = game.Until("HUD/FlourishText: Perfect!", 5);
			Assert.Contains("HUD/FlourishText: Perfect!", perfect);
			// Each fish carries a light orb worth a fish's points.
			Assert.Equal(Session.Number(fish, "orbs") + 3, Session.Number(perfect, "orbs"));
			Assert.Equal(Session.Number(fish, "score") + 3 * 5000, Session.Number(perfect, "score"));
			Assert.Matches("events: .*jumping_fish_light_orbs_collected=3\\b", QuestEvents(game));
			EndRun(game);
			Assert.Matches("Run Complete: .*Fish Sets Completed=1,", game.Output.ToString());
		}
	}

	[Fact]
	public void AFlightFlourishLoopsThePlayerAndCountsAsALightHoop()
	{
		using (Session.Game game = Start(NewPrefs()))
		{
			string loop = game.Until("switch: Flourish", 600, kZigzag);
			Assert.Contains("switch: Flourish", loop);
			// The loop gathers the flourish's four light orbs.
			Assert.Equal(Session.Number(Session.Screens(game.Output.ToString())[^2], "orbs") + 4, Session.Number(loop, "orbs"));
			EndRun(game);
			Assert.Matches("Run Complete: .*Light Hoops Used=[1-9]", game.Output.ToString());
		}
	}

	// The kite LordaLia lets go (from the first score with the Fuse KiteRequiredScore at 0), met by hovering about
	// the middle height (touching while the height, carried on by its last change, is under it), is the player's for
	// good: the prefs saved at the end of the run hold it.
	[Fact]
	public void TheKiteIsCollectedForGood()
	{
		string prefs = NewPrefs();
		File.WriteAllText(Path.ChangeExtension(prefs, "fuse.cfg"), "KiteRequiredScore=0\n");
		using (Session.Game game = Start(prefs))
		{
			string screen = game.Screen();
			float previous = Session.Number(screen, "height");
			for (int i = 0; i < 3000; i++)
			{
				float height = Session.Number(screen, "height");
				screen = game.Screen(2 * height - previous < 300 ? "touch 0.2" : "release", "send QuestDialog(Clone) OnYes", "wait 0.1");
				previous = height;
			}
			EndRun(game);
			game.Until("state: GameOver", 60);
		}
		Assert.Contains("i KiteCollected=1", File.ReadAllText(prefs));
	}
}
