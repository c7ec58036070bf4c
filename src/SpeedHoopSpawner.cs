/*
 * Now and then places a random speed hoop from the pool at a given x position, returning true when
 * it did.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpeedHoopSpawner : Singleton<SpeedHoopSpawner>
{
	private const float Z_OFFSET_FROM_SCENERY = 50f; //px

	public float SpawnChance = 10; // 10 out of 100
	public List<GameObject> LightHoopPrefabs = new List<GameObject>();
	public float RangeYLowFrac = 0.2f;
	public float RangeYHighFrac = 0.7f;
	
	public bool Spawn(float xPos)
	{
		bool result = false;
		
		// A hoop spawns only when none is working, the 0-99 roll is under SpawnChance, x is past
		// 2000 and the level is not favouring rock or fish pieces.
		if((SpeedHoop.mNumWorkingSpeedHoops == 0) && UnityEngine.Random.Range(0, 100) < SpawnChance && xPos > 2000 
		   && !Singleton<LevelController>.Instance.mFavourRockTrapsPiece && !Singleton<LevelController>.Instance.mFavourFishPiece) // Spawn
		{
			Piece piece = Singleton<LevelController>.Instance.GetPieceAtPosition(xPos);
			if(!piece.IsSpikes
			   && !Singleton<GameController>.Instance.PerformingSpeedHoop) // only spawn when not in spikes, proper guards against spawning speedhoops in spikes
			{	
				int hoopIndex = UnityEngine.Random.Range(0, LightHoopPrefabs.Count);
				GameObject hoopObject = GOPool.Instance.Pop(LightHoopPrefabs[hoopIndex].name);
				SpeedHoop hoop = hoopObject.GetComponent<SpeedHoop>();

				float ceilingHeight = Singleton<GameController>.Instance.CeilingHeight;
				float heightFraction = UnityEngine.Random.Range(RangeYLowFrac, RangeYHighFrac);
				// Height is a fraction of the ceiling: with a ceiling of 600 and the default
				// fractions, y falls between 120 and 420.
				float yPos = heightFraction * ceilingHeight;
		
				hoop.Init(new Vector3(xPos, yPos, Singleton<LevelController>.Instance.Gameplay.From - Z_OFFSET_FROM_SCENERY));
				result = true;
			}
		}

		return result;
	}
}
