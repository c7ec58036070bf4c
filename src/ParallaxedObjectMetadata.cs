/*
 * Activates a parallaxed object when LevelController places it. Setup reparents the object, turns
 * on and initialises its ParallaxedObject, then borrows pooled sprites and starts its spawners.
 * Teardown returns all of these and parks the object at local zero under its original parent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxedObjectMetadata : MonoBehaviour
{
	public ParallaxedObject PORef;
	
	[SerializeField] int	 				mSceneryCount = 0;
	public List<SceneryPieceMetadata> 		SceneryMetadata = new List<SceneryPieceMetadata>();

	[SerializeField] int					mPooledObjectSpawnersCount = 0;
	public List<PooledObjectSpawner> 		PooledObjectSpawners = new List<PooledObjectSpawner>();

	[SerializeField] Transform 				mOriginalParent;
	
	public void Setup(Transform newParent)
	{
		transform.parent = newParent;
		
		PORef.IsActive = true;
		PORef.Init();
		
		// The loops run to the serialized counts rather than the list Count, and they skip null
		// entries.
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

		// Local zero under the original parent is where the object stays while it is unused.
		transform.parent 		 = mOriginalParent;
		transform.localPosition  = Vector3.zero;
		
		PORef.IsActive = false;
	}
}
