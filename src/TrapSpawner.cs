/*
 * Places pooled traps inside a level piece: either a run of rock traps spread along the piece, or
 * one randomly chosen fish formation.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapSpawner : Singleton<TrapSpawner>
{
	public GameObject RockTrapPrefab;
	public List<GameObject> FishTraps;

	public float RockTrapStartPos = 315;
	public float RockTrapEndPos = 1415;
	public float RockTrapMinDiff = 200;
	public float RockTrapMaxDiff = 400;
	public float MinHeight = 155;
	public float MaxHeight = 165;

	public void SpawnRockTraps(float pieceXPos, Transform parent)
	{
		// Generate trap positions within the piece
		bool keepSpawning = true;
		// With pieceXPos 0 and the defaults, the first rock lands between 315 and 515, and no rock
		// goes past 1415.
		float startPos = UnityEngine.Random.Range(pieceXPos + RockTrapStartPos, pieceXPos + RockTrapStartPos + RockTrapMinDiff);
		float endPos = pieceXPos + RockTrapEndPos;

		while(keepSpawning)
		{
			// Spawn rock trap
			GameObject wall = GOPool.Instance.Pop(RockTrapPrefab.name);
			wall.transform.position = new Vector3(startPos, 160, RockTrapPrefab.transform.position.z);
			wall.transform.parent = parent;

			var rock = wall.GetComponent<FallingRock>();
			if(rock)
			{
				rock.IsDynamic = true;
			}

			// Set for next iteration
			if((endPos - startPos) < RockTrapMinDiff)
			{
				keepSpawning = false;
			}
			else
			{
				startPos = UnityEngine.Random.Range(startPos + RockTrapMinDiff, (startPos + RockTrapMaxDiff) > endPos ? endPos : (startPos + RockTrapMaxDiff));
			}
		}
	}
	
	public GameObject SpawnFish(float pieceXPos)
	{
		int type = UnityEngine.Random.Range(0, FishTraps.Count);
		GameObject trapGO = GOPool.Instance.Pop(FishTraps[type].name);
		// Only x comes from the piece; y is copied from the chosen prefab.
		trapGO.transform.position = new Vector3(pieceXPos, FishTraps[type].transform.position.y, Singleton<LevelController>.Instance.Gameplay.From);

		FishFormation fishFormation = trapGO.GetComponent<FishFormation>();
		
		if(fishFormation)
		{
			fishFormation.Init();
		}

		return trapGO;
	}
}
