/*
 * Attaches pooled scenery and spawners to a track piece while it is in use, and returns them
 * afterwards. Setup reparents the piece, marks it active and in use, then pops one pooled sprite
 * for each scenery entry. Teardown pushes the sprites back, restores the original parent at local
 * zero and clears both flags.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PieceMetadata : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so it starts false on load and reflects only runtime use.
	/// </summary>
	[NonSerialized] public bool				IsInUse;
	
	public Piece 							PieceRef;
	
	[SerializeField] int	 				mSceneryCount = 0;
	public List<SceneryPieceMetadata> 		SceneryMetadata = new List<SceneryPieceMetadata>();

	[SerializeField] int					mPooledObjectSpawnersCount = 0;
	public List<PooledObjectSpawner> 		PooledObjectSpawners = new List<PooledObjectSpawner>();

	[SerializeField] Transform 				mOriginalParent;

	public void Setup(Transform newParent)
	{
		transform.parent = newParent;
		
		PieceRef.IsActive = true;
		IsInUse = true;
		
		for (int i = 0; i < mSceneryCount; ++i)
		{
			if (SceneryMetadata[i] != null)
			{
				SceneryMetadata[i].Setup(transform);
			}
		}
		
		for (int i = 0; i < mPooledObjectSpawnersCount; ++i)
		{
			if (PooledObjectSpawners[i])
			{
				PooledObjectSpawners[i].Setup();
			}
		}
	}
	
	public void Teardown()
	{
		for (int i = 0; i < mSceneryCount; ++i)
		{
			if (SceneryMetadata[i] != null)
			{	
				SceneryMetadata[i].Teardown();
			}
		}

		for (int i = 0; i < mPooledObjectSpawnersCount; ++i)
		{
			if (PooledObjectSpawners[i])
			{
				PooledObjectSpawners[i].Teardown();
			}
		}

		transform.parent 		 = mOriginalParent;
		transform.localPosition  = Vector3.zero;
		
		PieceRef.IsActive = false;
		IsInUse = false;
	}
}
