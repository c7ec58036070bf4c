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

	// Mortal again, the player dies; the Fuse "Run Complete" event line holds the run's stats.
	static void EndRun(Session.Game game)
	{
		game.Screen(kInvincible);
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
}
