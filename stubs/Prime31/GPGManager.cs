// Stand-in for Prime31's Play Game Services events, GPGManager (plain stand-in, not the vendor's code).
// Fired by the PlayGameServices stand-in on the next frame.
using System;

#pragma warning disable 0067 // authenticationFailedEvent: the stand-in's sign-in always succeeds
public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<string> reloadDataForKeySucceededEvent;
	public static event Action<string> reloadDataForKeyFailedEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<GPGQuest> questCompletedEvent;

	internal static void FireAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
		{
			authenticationSucceededEvent(playerId);
		}
	}

	internal static void FireReloadDataForKeySucceeded(string key)
	{
		if (reloadDataForKeySucceededEvent != null)
		{
			reloadDataForKeySucceededEvent(key);
		}
	}

	internal static void FireReloadDataForKeyFailed(string key)
	{
		if (reloadDataForKeyFailedEvent != null)
		{
			reloadDataForKeyFailedEvent(key);
		}
	}

	internal static void FireUnlockAchievementFailed(string achievementId, string error)
	{
		if (unlockAchievementFailedEvent != null)
		{
			unlockAchievementFailedEvent(achievementId, error);
		}
	}

	internal static void FireQuestCompleted(GPGQuest quest)
	{
		if (questCompletedEvent != null)
		{
			questCompletedEvent(quest);
		}
	}
}
