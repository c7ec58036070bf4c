// Stand-in for Prime31's Play Game Services plugin call surface, PlayGameServices (plain stand-in, not the
// vendor's code). Sign-in always succeeds. Achievements, leaderboard scores, events and quests are kept in memory
// (the achievements and quests that exist are defined by the host, as a game's console would define them); the
// answers arrive through GPGManager's events on the next frame; the overlays print one line saying what they show.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class PlayGameServices
{
	private const string kPlayerId = "player";

	private class Quest
	{
		public string QuestId;
		public string EventId;
		public int Target;
		public int Progress;
		public bool Completed;
		public string RewardData;
	}

	private static bool sSignedIn;
	private static List<GPGAchievementMetadata> sAchievements = new List<GPGAchievementMetadata>();
	private static Dictionary<string, long> sScores = new Dictionary<string, long>();
	private static Dictionary<string, long> sEvents = new Dictionary<string, long>();
	private static List<Quest> sQuests = new List<Quest>();

	// Host side: defines an achievement (numberOfSteps 0 = a one-step achievement that is only unlocked).
	public static void DefineAchievement(string achievementId, int numberOfSteps)
	{
		GPGAchievementMetadata a = new GPGAchievementMetadata();
		a.achievementId = achievementId;
		a.numberOfSteps = numberOfSteps;
		sAchievements.Add(a);
	}

	// Host side: defines a quest that completes when the event eventId has been incremented target times after
	// this call; rewardData is the JSON its milestone hands over (e.g. {"BonusOrbs":"100"}).
	public static void DefineQuest(string questId, string eventId, int target, string rewardData)
	{
		Quest q = new Quest();
		q.QuestId = questId;
		q.EventId = eventId;
		q.Target = target;
		q.RewardData = rewardData;
		sQuests.Add(q);
	}

	// Host side: forgets the sign-in, every definition, score, event count and quest progress.
	public static void Reset()
	{
		sSignedIn = false;
		sAchievements.Clear();
		sScores.Clear();
		sEvents.Clear();
		sQuests.Clear();
	}

	public static void authenticate()
	{
		Host.Later(SignIn);
	}

	public static void attemptSilentAuthentication()
	{
		Host.Later(SignIn);
	}

	private static void SignIn()
	{
		sSignedIn = true;
		GPGManager.FireAuthenticationSucceeded(kPlayerId);
	}

	public static void reloadAchievementAndLeaderboardData()
	{
		const string key = "achievementsAndLeaderboards";
		Host.Later(() =>
		{
			if (sSignedIn)
			{
				GPGManager.FireReloadDataForKeySucceeded(key);
			}
			else
			{
				GPGManager.FireReloadDataForKeyFailed(key);
			}
		});
	}

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		List<GPGAchievementMetadata> copies = new List<GPGAchievementMetadata>(sAchievements.Count);
		for (int i = 0; i < sAchievements.Count; i++)
		{
			GPGAchievementMetadata a = sAchievements[i];
			GPGAchievementMetadata c = new GPGAchievementMetadata();
			c.achievementId = a.achievementId;
			c.numberOfSteps = a.numberOfSteps;
			c.completedSteps = a.completedSteps;
			c.progress = a.progress;
			copies.Add(c);
		}
		return copies;
	}

	private static GPGAchievementMetadata FindAchievement(string achievementId)
	{
		for (int i = 0; i < sAchievements.Count; i++)
		{
			if (sAchievements[i].achievementId == achievementId)
			{
				return sAchievements[i];
			}
		}
		return null;
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		GPGAchievementMetadata a = FindAchievement(achievementId);
		if (!sSignedIn || a == null)
		{
			string error = !sSignedIn ? "not signed in" : "unknown achievement";
			Host.Later(() => GPGManager.FireUnlockAchievementFailed(achievementId, error));
			return;
		}
		if (a.progress >= 1f)
		{
			return;
		}
		a.completedSteps = a.numberOfSteps;
		a.progress = 1f;
		if (showsCompletionNotification)
		{
			Debug.Log("PlayGameServices: achievement unlocked: " + achievementId);
		}
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		GPGAchievementMetadata a = FindAchievement(achievementId);
		if (!sSignedIn || a == null || a.numberOfSteps <= 0 || a.progress >= 1f)
		{
			return;
		}
		a.completedSteps = Math.Min(a.numberOfSteps, a.completedSteps + Math.Max(0, numSteps));
		a.progress = (float)a.completedSteps / a.numberOfSteps;
		if (a.completedSteps >= a.numberOfSteps)
		{
			Debug.Log("PlayGameServices: achievement unlocked: " + achievementId);
		}
	}

	public static void showAchievements()
	{
		StringBuilder text = new StringBuilder("PlayGameServices: showing achievements:");
		if (sAchievements.Count == 0)
		{
			text.Append(" (none)");
		}
		for (int i = 0; i < sAchievements.Count; i++)
		{
			GPGAchievementMetadata a = sAchievements[i];
			text.Append(i == 0 ? " " : ", ").Append(a.achievementId).Append(' ');
			if (a.numberOfSteps > 0)
			{
				text.Append(a.completedSteps).Append('/').Append(a.numberOfSteps);
			}
			else
			{
				text.Append(a.progress >= 1f ? "unlocked" : "locked");
			}
		}
		Debug.Log(text.ToString());
	}

	// Keeps the best (highest) score of each leaderboard.
	public static void submitScore(string leaderboardId, long score)
	{
		if (!sSignedIn)
		{
			return;
		}
		long best;
		if (!sScores.TryGetValue(leaderboardId, out best) || score > best)
		{
			sScores[leaderboardId] = score;
		}
	}

	public static void showLeaderboards()
	{
		StringBuilder text = new StringBuilder("PlayGameServices: showing leaderboards:");
		if (sScores.Count == 0)
		{
			text.Append(" (none)");
		}
		bool first = true;
		foreach (KeyValuePair<string, long> score in sScores)
		{
			text.Append(first ? " " : ", ").Append(score.Key).Append(" best ").Append(score.Value);
			first = false;
		}
		Debug.Log(text.ToString());
	}

	// The events are kept in memory already; nothing to load.
	public static void loadAllEvents()
	{
	}

	// Counts the event and moves on the quests that follow it; a quest reaching its target completes (its
	// milestone claimed at once) and is handed to GPGManager.questCompletedEvent on the next frame.
	public static void incrementEvent(string eventId, int steps)
	{
		if (!sSignedIn || steps <= 0)
		{
			return;
		}
		long count;
		sEvents.TryGetValue(eventId, out count);
		sEvents[eventId] = count + steps;

		for (int i = 0; i < sQuests.Count; i++)
		{
			Quest q = sQuests[i];
			if (q.Completed || q.EventId != eventId)
			{
				continue;
			}
			q.Progress = Math.Min(q.Target, q.Progress + steps);
			if (q.Progress >= q.Target)
			{
				q.Completed = true;
				GPGQuest quest = new GPGQuest();
				quest.currentMilestone = new GPGQuestMilestone();
				quest.currentMilestone.rewardData = q.RewardData;
				Debug.Log("PlayGameServices: quest completed: " + q.QuestId);
				Host.Later(() => GPGManager.FireQuestCompleted(quest));
			}
		}
	}

	public static void showQuestList()
	{
		StringBuilder text = new StringBuilder("PlayGameServices: showing quests:");
		if (sQuests.Count == 0)
		{
			text.Append(" (none)");
		}
		for (int i = 0; i < sQuests.Count; i++)
		{
			Quest q = sQuests[i];
			text.Append(i == 0 ? " " : ", ").Append(q.QuestId).Append(' ').Append(q.Progress).Append('/').Append(q.Target);
			if (q.Completed)
			{
				text.Append(" completed");
			}
		}
		text.Append("; events:");
		if (sEvents.Count == 0)
		{
			text.Append(" (none)");
		}
		foreach (KeyValuePair<string, long> e in sEvents)
		{
			text.Append(' ').Append(e.Key).Append('=').Append(e.Value);
		}
		Debug.Log(text.ToString());
	}
}
