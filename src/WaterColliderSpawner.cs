/*
 * After each pop, applies the inspector trigger flag, center and size to the pooled object's
 * BoxCollider, skipping objects without one.
 */
using UnityEngine;

public class WaterColliderSpawner : PooledObjectSpawner
{
	public bool ColliderIsTrigger = false;
	public Vector3 ColliderCenter = Vector3.one * 0.5f;
	public Vector3 ColliderSize = Vector3.one * 1f;
	
	public override void PostPop()
	{
		BoxCollider bc = mPooledGO.collider as BoxCollider;
		if (bc)
		{
			bc.isTrigger = ColliderIsTrigger;
			bc.center = ColliderCenter;
			bc.size = ColliderSize;
		}
	}
}
