/*
 * Makes ammo rarer as the track speeds up by adding an extra minimum spawn time that scales with
 * speed before running the base spawn check.
 */
using UnityEngine;

public class AmmoSpawner : CollectableSpawner
{
	public static AmmoSpawner Instance { get;  private set; }

	public static float mSpawnTimeMaxAddForSpeed = 10.0f;

	void Awake()
	{
		Instance = this;
	}

	public override bool ShouldSpawn(bool ignoreSpawnChance)
	{
		// Don't collect ammo if player got some CHERRY UNLIMIE~T!
		if (Singleton<GameController>.Instance.UnlimitedCherriesNextRun)
		{
			return false;
		}

		float spdMin = Singleton<GameController>.Instance.TrackSpeedMinimum;
		float spdMax = Singleton<GameController>.Instance.TrackSpeedMaximum;
		// p is track speed as a fraction of the min-to-max range, e.g. min 10, max 20, speed 15
		// gives 0.5 and adds 5 seconds.
		float p = (Singleton<GameController>.Instance.TrackSpeed - spdMin) / (spdMax - spdMin);
		ExtraInternalMinSpawnTime(mSpawnTimeMaxAddForSpeed * p);

		return base.ShouldSpawn(ignoreSpawnChance);
	}
}
