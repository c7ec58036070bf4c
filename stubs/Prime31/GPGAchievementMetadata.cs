// Stand-in for Prime31's GPGAchievementMetadata (plain stand-in, not the vendor's code): one achievement as the
// Play Game Services stand-in keeps it. getAllAchievementMetadata hands out copies.
public class GPGAchievementMetadata
{
	public string achievementId;
	public int numberOfSteps;
	public int completedSteps;
	public float progress;
}
