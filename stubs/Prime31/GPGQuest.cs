// Stand-in for Prime31's GPGQuest and its milestone (plain stand-in, not the vendor's code): a completed quest
// as GPGManager.questCompletedEvent hands it over, with the reward data of its milestone.
public class GPGQuest
{
	public GPGQuestMilestone currentMilestone;
}

public class GPGQuestMilestone
{
	public string rewardData;
}
