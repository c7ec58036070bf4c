using Xunit;

public class BootTests
{
	[Fact]
	public void BootShowsTheStartScreenWithTheStoredBests()
	{
		Session.Boot(("ScoreBest", 12345), ("DistanceRanBest", 678), ("OrbsCollectedBest", 42));
		string screen = Session.Run("wait 1");
		Assert.Contains("state: Start", screen);
		Assert.Contains("StartScreen/BestScore: 12,345", screen);
		Assert.Contains("StartScreen/BestDistance: 0678", screen);
		Assert.Contains("StartScreen/BestOrbs: 0042", screen);
		Assert.Contains("OptionsButton", screen);
		Assert.Contains("StoreButton", screen);
		Assert.Contains("FacebookButton", screen);
	}
}
