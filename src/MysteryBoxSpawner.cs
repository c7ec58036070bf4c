/*
 * Decides when a mystery box may spawn and places it, building on CollectableSpawner. Spawn first
 * recomputes SpawnChance and MinSpawnTime from how many boxes the player owns, then defers to the
 * base class. On success it counts the box, marks one as active so ShouldSpawn refuses another,
 * and positions it. A level restart clears the counters and the active flag.
 */
using UnityEngine;
using System;

public class MysteryBoxSpawner : CollectableSpawner
{
	public int MysteryBoxesSpawned { get; private set; }

	[HideInInspector]
	public bool MysteryBoxActive = false;

	// initial value of the spawn chance
	public float InitialSpawnChance = 100.0f;
	
	// initial value of the minimum spawn time
	public float InitialMinSpawnTime = 15.0f;

	// how much to reduce the spawn chance for each additional mystery box owned
	public float QuantitySpawnChanceVariance = 10.0f;
	
	// How much to increase the min spawn time for each additional mystery box owned
	public float QuantitySpawnTimeMultiplier = 1.3f;
	
	// Maximum number of mystery boxes that will spawn
	public int HardCap = 9;

	protected virtual void OnLevelRestarted()
	{
		MysteryBoxActive = false;
		MysteryBoxesSpawned = 0;
		Reset();
		SetSpawnChance();
	}

	public static MysteryBoxSpawner Instance { get; private set; }

	void Awake()
	{
		MysteryBoxSpawner.Instance = this;
	}
	
	void Start()
	{
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
		// Replaces the inspector value: with 100 and a cap of 9, each owned box costs about 11.1
		// points of chance.
		QuantitySpawnChanceVariance = InitialSpawnChance / HardCap;
	}
	
	void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	public override bool ShouldSpawn(bool ignoreSpawnChance)
	{
		// Within this class MysteryBoxActive is cleared only on level restart, so one spawned box
		// blocks any other until then.
		return base.ShouldSpawn(ignoreSpawnChance)
							&& Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features
							&& Singleton<GameController>.Instance.NumMysteryBoxesOwned < HardCap
							&& !MysteryBoxActive;
	}
	
	public override GameObject Spawn(Vector2 pos, bool fromSlug, bool ignoreSpawnChance)
	{	
		SetSpawnChance();

		if(base.Spawn(pos, fromSlug, ignoreSpawnChance) && LastSpawnedObject != null)
		{
			MysteryBoxesSpawned++;
			MysteryBoxActive = true;

			var mysteryBoxCollectable = LastSpawnedObject.GetComponent<MysteryBoxCollectable>();
			if(mysteryBoxCollectable)
			{
				if(!ignoreSpawnChance) // Mysterybox crate(put) spawned, could happen on an awkward moment otherwise, like cutting the camera just before the slug enters the caves.
				{
					pos.y = GetYPosition();
					LastSpawnedObject.transform.position = new Vector3(pos.x, pos.y, -50.0f);
				}

				mysteryBoxCollectable.Position(pos);
			}
			
			return LastSpawnedObject;
		}
		return LastSpawnedObject;
    }

	float GetYPosition()
	{
		// Result lies between 0.3 and 0.7 of the screen height: for a height of 640, bottomPart is
		// 256 and the offset 192, giving 192 to 448.
		float bottomPart = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.4f;
		float firstPartPosition = (Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height - bottomPart) * 0.5f;

		return UnityEngine.Random.Range(0, bottomPart) + firstPartPosition;
	}

	void SetSpawnChance()
	{
		// Owning 3 boxes gives a chance of 100 - 33.3 = 66.7 and a minimum time of 15 * 1.3 * 3 =
		// 58.5; owning none keeps 15.
		SpawnChance = InitialSpawnChance - (QuantitySpawnChanceVariance * Singleton<GameController>.Instance.NumMysteryBoxesOwned);
		MinSpawnTime = InitialMinSpawnTime * (Singleton<GameController>.Instance.NumMysteryBoxesOwned  > 0 ? QuantitySpawnTimeMultiplier * Singleton<GameController>.Instance.NumMysteryBoxesOwned : 1);
	}
}
