/*
 * Turns this object about its local Z axis at a fixed three degrees per second.
 */
using UnityEngine;

public class MysteryB_LightRays: CachedBehaviour
{	

	// Update
	void Update() 
	{
		
		transform.Rotate(0, 0, Time.deltaTime * 3);
	}
}
