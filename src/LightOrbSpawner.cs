/*
 * Spawns waves of pooled light orbs ahead of the player. Spawn is called with a candidate x
 * position and limits itself by time and distance before building a wave. An empty parent object
 * is created and orbs are popped from GOPool by the prefab's name and parented under it. Their
 * collider bounds are gathered, and the parent is then moved to a random height that keeps the
 * whole wave between floor and ceiling. SetSpawnRanges switches between normal and turbo counts
 * and intervals, and Update destroys wave parents once all their orbs have left them.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightOrbSpawner : Singleton<LightOrbSpawner>
{
	public GameObject LightOrbPrefab;

	[Range(2, 30)]
	public int normalMinOrbsPerWave = 8;
	
	[Range(2, 30)]
	public int normalMaxOrbsPerWave = 12;

	[Range(2, 24)]
	public int TurboMinOrbsPerWave = 15;

	[Range(2, 24)]
	public int TurboMaxOrbsPerWave = 24;

	public float OrbSpacing = 40f;

	/// <summary>
	/// Gap in seconds that Spawn actually uses; SetSpawnRanges overwrites it with
	/// normalSpawnInterval or TurboSpawnInterval.
	/// </summary>
	private float SpawnInterval = 5f; // 5 secs
	public float normalSpawnInterval = 5f; // 5 secs
	public float TurboSpawnInterval;
	
	/// <summary>
	/// Holds the Time.time of the last spawn, not an elapsed time; Spawn measures the current time
	/// against it.
	/// </summary>
	private float mLastSpawnTime = 0;
	private Bounds mBounds = new Bounds();
	private List<GameObject> mWaveParents = new List<GameObject>();
	private GameObject mNextGO;

	private int mMinOrbsPerWave = 8;
	private int mMaxOrbsPerWave = 12;

	private string mLightOrbPrefabName;
	
	private bool mIsSpikes;

	private bool mIsUsingTurbo;

	// Use this for initialization
	void Start()
	{
		// Get name from prefab
		mLightOrbPrefabName = LightOrbPrefab.name;

		EventsEngine.OnLevelFinished += OnLevelFinished;
	}

	void OnDestroy()
	{
		EventsEngine.OnLevelFinished -= OnLevelFinished;
	}

	void OnLevelFinished()
	{
		mIsUsingTurbo = false;
	}

	public bool Spawn(float xPos)
	{
		// Spawn at certain intervals and make sure we're clear of the slug
		if (Time.time - mLastSpawnTime > SpawnInterval && xPos > 1136)
		{
			// The spikes flag is read from the last active piece and later picks the ceiling and
			// floor used to place the wave.
			mIsSpikes = Singleton<LevelController>.Instance.ActivePieces[Singleton<LevelController>.Instance.ActivePieces.Count - 1].PieceRef.IsSpikes;

			mLastSpawnTime = Time.time;

			if(mIsUsingTurbo)
			{
				GenerateTurboWave(xPos);
			}
			else
			{
				// Spawn light cluster at given position
				GenerateWave(xPos);
			}

			return true;
		}

		return false;
	}

	private void GenerateTurboWave(float xPos)
	{
		// Randomly choose wave type
		bool isWideWave = UnityEngine.Random.Range(0, 2) == 0;
		
		int waveHeight = isWideWave ? 6 : 4; // Height in Orbs(up and down)
		// The mask picks which rows j get an orb: 51 is binary 110011, so a six-row wave fills
		// rows 0, 1, 4 and 5, and 9 is 1001, filling rows 0 and 3 of four.
		int waveMask = isWideWave ? 51 : 9;
		
		GenerateWave(xPos, waveHeight, waveMask);
	}

	void GenerateWave(float xPos)
	{
		// Integer Random.Range excludes its upper bound, so normal waves are one or two rows high,
		// and mask 7 (rows 0 to 2) keeps every row.
		GenerateWave(xPos, UnityEngine.Random.Range(1, 3), 7);
	}

	void GenerateWave(float xPos, int waveHeight, int waveMask)
	{
		// Calculate starting position on screen
		// Calculate vertical wave parameters
		Vector3 pos = new Vector3(xPos, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height / 2f, Singleton<LevelController>.Instance.Gameplay.From);
		bool isHorizontal = UnityEngine.Random.Range(0, 2) == 0;
		int numOrbs = UnityEngine.Random.Range(mMinOrbsPerWave, mMaxOrbsPerWave + 1);
		float direction = UnityEngine.Random.Range(0, 2) == 0 ? 1f : -1f;
		float interval = 1f / (float)numOrbs;
		float time = 0f;
		
		// Create light wave group
		GameObject lightWaveContainerGO = new GameObject("Wave Parent");
		Transform lightWaveContainerT = lightWaveContainerGO.transform;
		lightWaveContainerT.position = pos;
		
		// Create bounds for the wave
		mBounds.center = lightWaveContainerT.position;
		mBounds.size = Vector3.one;
		
		// Spawn the orb prefabs
		for (int i = 0; i < numOrbs; ++i)
		{
			for (int j = 0; j < waveHeight; ++j)
			{
				float theMultiplier = Singleton<LevelController>.Instance.SpawningCurrentTheme == PieceTheme.TheCaves ? 2f : 3f;
				float offsetY = AnimationCurves.EaseInOut(time, EasingType.Sine) * theMultiplier * OrbSpacing;
				// Each row j is shifted by OrbSpacing*j less half a spacing; with spacing 40, rows
				// sit at -20, 20, 60 from the eased curve value.
				offsetY += OrbSpacing * j - OrbSpacing / 2f;
				offsetY *= direction;
				
				// Create light orb from pool
				if ((waveMask & (1 << j)) != 0)
				{
					mNextGO = GOPool.Instance.Pop(mLightOrbPrefabName);
					if (isHorizontal)
					{
						mNextGO.transform.position = pos + new Vector3(OrbSpacing * i, OrbSpacing * j * direction);
					}
					else
					{
						mNextGO.transform.position = pos + new Vector3(OrbSpacing * i, offsetY);
					}
					mNextGO.transform.parent = lightWaveContainerT;
					
					// Increment bounds
					mBounds.Encapsulate(mNextGO.collider.bounds);
				}
			}
			time += interval;
		}
		
		// Ensure wave is spawned at a good random y-location
		float posY = 0f;
		float ceilingHeight = mIsSpikes ? 409 : Singleton<LevelController>.Instance.SpawningCurrentTheme == PieceTheme.TheCaves ? Singleton<GameController>.Instance.CeilingHeight - 50f : Singleton<GameController>.Instance.CeilingHeight;
		// Correct floor position in spikes to match up the different ground collider
		float floorPos = mIsSpikes ? 225 : Singleton<GameController>.Instance.DefaultFloorPos;
		// Bounds were measured before the move, so these limits put the wave's bottom on floorPos
		// or its top on ceilingHeight; a parent at 320 with bounds 280 to 400, floor 100 and
		// ceiling 600 gives 140 to 520.
		float lowerBound = lightWaveContainerT.position.y - (mBounds.center.y - mBounds.size.y / 2f - floorPos);
		float upperBound = lightWaveContainerT.position.y + (ceilingHeight - (mBounds.center.y + mBounds.size.y / 2));
		
		posY = UnityEngine.Random.Range(lowerBound, upperBound);
		lightWaveContainerT.position = new Vector3(lightWaveContainerT.position.x, posY, lightWaveContainerT.position.z);
		
		// Add to list of queued waves to delete
		mWaveParents.Add(lightWaveContainerGO);
	}

	public void SetSpawnRanges(bool turbo)
	{
		mIsUsingTurbo = turbo;

		mMinOrbsPerWave = turbo ? TurboMinOrbsPerWave : normalMinOrbsPerWave;
		mMaxOrbsPerWave = turbo ? TurboMaxOrbsPerWave : normalMaxOrbsPerWave;
		SpawnInterval = turbo ? TurboSpawnInterval : normalSpawnInterval;
	}

	void Update()
	{
		// Delete wave parents with no children (empty)
		for(int i = 0; i < mWaveParents.Count; ++i)
		{
			if(mWaveParents[i] != null)
			{
				// An orb returned through GOPool.Push is reparented under its pool, so a parent
				// with no children has given up all its orbs; Destroy takes effect at frame end,
				// so the null sweep drops it on a later Update.
				if(mWaveParents[i].transform.childCount == 0)
				{
					Destroy(mWaveParents[i]);
				}
			}
		}
		
		// Remove destroyed wave parents from list
		mWaveParents.RemoveAll(item => item == null);
	}
}
