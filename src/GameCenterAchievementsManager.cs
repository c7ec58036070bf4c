/*
 * Singleton with no members; it adds nothing to its Singleton base.
 */
using UnityEngine;
using Prime31;
using com.sellalio;


public class GameCenterAchievementsManager : Singleton<GameCenterAchievementsManager>
{
}
