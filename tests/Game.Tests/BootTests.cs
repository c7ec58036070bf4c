/*
 * Boots the game on prefs holding stored bests, waits a second, and checks the start screen shows
 * them (12345 as "12,345", 678 and 42 padded to four digits) and its buttons in order.
 */
using Xunit;

public class BootTests
{
	[Fact]
	public void BootShowsTheStartScreenWithTheStoredBests()
	{
		string prefs = Session.NewPrefs(("ScoreBest", 12345), ("DistanceRanBest", 678), ("OrbsCollectedBest", 42));
		string screen = Session.Play(prefs, "wait 1", "screen");
		Assert.Contains("state: Start", screen);
		Assert.Contains("StartScreen/BestScore: 12,345", screen);
		Assert.Contains("StartScreen/BestDistance: 0678", screen);
		Assert.Contains("StartScreen/BestOrbs: 0042", screen);
		Assert.Matches("buttons:.* StoreButton .*FacebookButton .*OptionsButton", screen);
	}
}
