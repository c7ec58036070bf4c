/*
 * Occasionally places a randomly chosen flight flourish at a given x position, with a height that
 * depends on the flourish's loop direction, and reports whether one was placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlourishSpawner : Singleton<FlourishSpawner>
{
	public float SpawnChance = 5.0f;
	public List<GameObject> FlourishPrefabs = new List<GameObject>();

	public bool Spawn(float xPos)
	{
		// Positions up to 2000 count as the start of the run and never get a flourish.
		bool isGameStart = (xPos <= 2000.0f);

		// Random.Range(0, 100) gives 0 to 99, so SpawnChance 5 passes 5 of 100 rolls; pieces
		// favoured for rock traps or fish also block it.
		bool spawn = (Random.Range(0, 100) < SpawnChance && !isGameStart &&
					  !Singleton<LevelController>.Instance.mFavourRockTrapsPiece && !Singleton<LevelController>.Instance.mFavourFishPiece);
		
		if (spawn)
		{
			Piece pieceRef = Singleton<LevelController>.Instance.GetPieceAtPosition(xPos);
			
			// Flourishes can't spawn on spikes or where performing a speed-hoop
			if (!pieceRef.IsSpikes && !Singleton<GameController>.Instance.PerformingSpeedHoop)
			{
				int whichFlourish = Random.Range(0, FlourishPrefabs.Count);
				
				GameObject flourishObject = GOPool.Instance.Pop(FlourishPrefabs[whichFlourish].name);

				FlightFlourish flourish = flourishObject.GetComponent<FlightFlourish>();
				
				float yPos = 0.0f;
				
				// Down loops go in the upper half, between mid-screen plus 50 and the ceiling
				// minus 50; other loops go between the floor plus 150 and mid-screen.
				if (flourish.m_loopType == FlightFlourish.LoopType.Down)
				{
					yPos = Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height / 2.0f + 50.0f, Singleton<GameController>.Instance.CeilingHeight - 50.0f);
				}
				else
				{
					yPos = Random.Range(Singleton<GameController>.Instance.DefaultFloorPos + 150.0f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height / 2.0f);
				}
				
				flourish.Init(new Vector3(xPos, yPos, Singleton<LevelController>.Instance.Gameplay.From));
				
				return true;
			}
		}
		
		// Also reached when the roll fails or the piece has spikes or a speed hoop is running.
		return false;
	}
}
