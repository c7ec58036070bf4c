using UnityEngine;

public class Keyspawner : CollectableSpawner
{
	[HideInInspector]
	public int FriendsSpawned = 0;
	
	public int KeysSpawned { get;  private set; }

	public static Keyspawner Instance { get;  private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	protected virtual void OnLevelRestarted()
	{
		FriendsSpawned = 0;
		KeysSpawned = 0;
		Reset();
	}

	public override bool ShouldSpawn(bool ignoreSpawnChance)
	{
		bool shouldSpawn = base.ShouldSpawn(ignoreSpawnChance);

		// If we've already spawned a Key when we don't have a friend, don't bother spawning more keys.
		// OR
		// If the Switch already has a Key, don't spawn more keys.
		if (shouldSpawn)
		{
			shouldSpawn = KeysSpawned <= FriendsSpawned && !Singleton<GameController>.Instance.Switch.HasKey;
		}

		return shouldSpawn;
	}

	public override GameObject Spawn(Vector2 pos, bool fromSlug, bool ignoreSpawnChance)
	{
		GameObject go = base.Spawn(pos, fromSlug, ignoreSpawnChance);

		if (go != null)
		{
			KeysSpawned++;
		}

		return go;
	}

	public void OnKeyReset()
	{
		// NOTE: Review this if you choose to implement a lead time of the player's flight switch (defined in Pieces1.cs -> GetRandomPiece)
		mLastSpawnedTime = Time.time;
	}
}
