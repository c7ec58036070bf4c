using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// What the mystery box, quests, achievements and leaderboards rest on: the box's prize table, the achievements
	// the AchievementsManager checks, and the achievements and quests the Play Game Services console holds for the
	// game (defined once a process: the service keeps them across scene loads).
	public static partial class BootScene
	{
		static bool mServicesDefined;

		// Orb prizes, cherries, an extra life, a speed boost, an empty box and the next-run rewards, with the chance of
		// each below and at or above the controller's RewardPrizeBand (an extra life is likelier for the first boxes).
		static readonly (MysteryBoxController.eRewards reward, MysteryBoxController.RewardTypes type, float lower, float upper, float special, bool oneUse)[] kMysteryRewards = {
			(MysteryBoxController.eRewards.Orbs5, MysteryBoxController.RewardTypes.Normal, 20f, 5f, 0f, false),
			(MysteryBoxController.eRewards.Orbs10, MysteryBoxController.RewardTypes.Normal, 20f, 10f, 0f, false),
			(MysteryBoxController.eRewards.Orbs20, MysteryBoxController.RewardTypes.Normal, 15f, 15f, 0f, false),
			(MysteryBoxController.eRewards.Orbs50, MysteryBoxController.RewardTypes.Normal, 10f, 15f, 0f, false),
			(MysteryBoxController.eRewards.Orbs100, MysteryBoxController.RewardTypes.Normal, 5f, 10f, 0f, false),
			(MysteryBoxController.eRewards.Orbs250, MysteryBoxController.RewardTypes.Jackpot, 2f, 5f, 0f, false),
			(MysteryBoxController.eRewards.Orbs500, MysteryBoxController.RewardTypes.Jackpot, 1f, 3f, 0f, false),
			(MysteryBoxController.eRewards.Cherries, MysteryBoxController.RewardTypes.Normal, 8f, 8f, 0f, false),
			(MysteryBoxController.eRewards.Life, MysteryBoxController.RewardTypes.Jackpot, 5f, 5f, 30f, false),
			(MysteryBoxController.eRewards.SpeedBoost, MysteryBoxController.RewardTypes.Normal, 5f, 5f, 0f, false),
			(MysteryBoxController.eRewards.Empty, MysteryBoxController.RewardTypes.Nothing, 5f, 5f, 0f, false),
			(MysteryBoxController.eRewards.UnlimitedCherries, MysteryBoxController.RewardTypes.Normal, 2f, 4f, 0f, true),
			(MysteryBoxController.eRewards.DoubleOrbs, MysteryBoxController.RewardTypes.Normal, 2f, 4f, 0f, true)
		};

		// The achievements: an incremental one counts Value in IncrementStepCount steps, the others complete in one run.
		static readonly (string id, float value, int steps)[] kAchievements = {
			("Distance_1", 1000f, 10), ("Distance_2", 10000f, 100), ("Score_Level_1", 10000f, 10), ("Player_Death_Total_1", 10f, 10),
			("Player_Death_Spiders_1", 5f, 5), ("Pickups_Mystery_Box_Total_1", 10f, 10), ("Pickups_Light_Orbs_1", 50f, 0),
			("Pickups_Mystery_Box_1", 1f, 0), ("Distance_A_New_Day", 1f, 0)
		};

		// The quests: the event each follows, how many it takes and the milestone's reward.
		static readonly (string id, string eventId, int target, string reward)[] kQuests = {
			("quest_mystery_box", "mystery_boxes_collected", 1, "{\"BonusOrbs\":\"100\",\"UnlimitedCherries\":\"1\"}"),
			("quest_distance", "distance_travelled", 1000, "{\"DoubleOrbs\":\"1\"}")
		};

		static void Mystery()
		{
			// The Christmas present waits ahead of the player, at a pickup's height, until a run brings it along.
			mPrefabs["ChristmasPresent"].GetComponent<Present>().StartPos = new Vector3(1000f, 100f, 0f);
			MysteryBoxController box = Object.FindObjectOfType(typeof(MysteryBoxController)) as MysteryBoxController;
			foreach (var reward in kMysteryRewards)
			{
				box.MysteryRewards.Add(new MysteryBoxController.MysteryReward { Reward = reward.reward, RewardType = reward.type,
					LowerBandChance = reward.lower, UpperBandChance = reward.upper, SpecialChance = reward.special, OneUse = reward.oneUse });
			}

			AchievementsManager achievements = Object.FindObjectOfType(typeof(AchievementsManager)) as AchievementsManager;
			foreach (var achievement in kAchievements)
			{
				achievements.AchievementEntries.Add(new AchievementsManager.AchievementEntry { ID = achievement.id, GpgsID = achievement.id,
					Value = achievement.value, DebugValue = achievement.value, IsIncremental = achievement.steps > 0, IncrementStepCount = achievement.steps });
			}

			if (!mServicesDefined)
			{
				mServicesDefined = true;
				foreach (var achievement in kAchievements)
				{
					PlayGameServices.DefineAchievement(achievement.id, achievement.steps);
				}
				foreach (var quest in kQuests)
				{
					PlayGameServices.DefineQuest(quest.id, quest.eventId, quest.target, quest.reward);
				}
			}
		}
	}
}
