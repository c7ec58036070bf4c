/*
 * An empty singleton type with no members of its own.
 */
using UnityEngine;

public class GameCircleAchievementsManager : Singleton<GameCircleAchievementsManager>
{
}
