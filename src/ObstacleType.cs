/// <summary>
/// The obstacle a level piece carries. Most pieces carry none (LevelController picks pieces
/// that are neither Fish nor RockTrap).
/// </summary>
public enum ObstacleType
{
	None,
	RockTrap,
	Fish
}
