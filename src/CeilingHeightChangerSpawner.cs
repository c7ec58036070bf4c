/*
 * After each pop, tells the pooled object's CeilingHeightChanger whether it enters a cave and
 * applies the configured trigger, centre and size to its BoxCollider.
 */
using UnityEngine;

public class CeilingHeightChangerSpawner : PooledObjectSpawner
{
	public bool IsEnteringACave = false;

	public bool ColliderIsTrigger = false;
	public Vector3 ColliderCenter = Vector3.one * 0.5f;
	public Vector3 ColliderSize = Vector3.one;

	public override void PostPop()
	{
		// Set transition direction
		CeilingHeightChanger spawnRef = mPooledGO.GetComponent<CeilingHeightChanger>();
		// Each step runs only if the component exists, so a prefab lacking either is left
		// untouched.
		if (spawnRef)
		{
			spawnRef.IsEnteringACave = IsEnteringACave;
		}

		// Set the collider properties
		BoxCollider bc = mPooledGO.collider as BoxCollider;
		if (bc)
		{
			bc.isTrigger = ColliderIsTrigger;
			bc.center = ColliderCenter;
			bc.size = ColliderSize;
		}
	}
}
