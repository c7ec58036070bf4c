/*
 * After each pop, copies this spawner's height transition, floor type and collider settings onto
 * the pooled object.
 */
using UnityEngine;

public class FloorHeightChangerSpawner : PooledObjectSpawner
{
	public GameController.FloorTypes FloorType = GameController.FloorTypes.Grass;

	public FloorHeightChanger.HeightTypes TransitionFromType;
	public FloorHeightChanger.HeightTypes TransitionToType;

	public bool ColliderIsTrigger = false;
	public Vector3 ColliderCenter = Vector3.one * 0.5f;
	public Vector3 ColliderSize = Vector3.one;

	public override void PostPop()
	{
		// Set transition type
		FloorHeightChanger spawnRef = mPooledGO.GetComponent<FloorHeightChanger>();
		// Each block runs only when the component is present, so a prefab can carry any subset of
		// them.
		if (spawnRef)
		{
			spawnRef.TransitionFromType = TransitionFromType;
			spawnRef.TransitionToType = TransitionToType;
		}

		// Set floor type
		FloorTypeChanger floorRef = mPooledGO.GetComponent<FloorTypeChanger>();
		if (floorRef)
		{
			floorRef.FloorType = FloorType;
		}

		// Set the collider properties
		BoxCollider bc = mPooledGO.collider as BoxCollider;
		// The defaults give a unit box centred at (0.5, 0.5, 0.5), a cube spanning 0 to 1 on each
		// axis.
		if (bc)
		{
			bc.isTrigger = ColliderIsTrigger;
			bc.center = ColliderCenter;
			bc.size = ColliderSize;
		}
	}
}
