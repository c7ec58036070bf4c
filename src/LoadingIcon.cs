/*
 * Rotates this object about its forward axis at Speed degrees per second, using smoothed frame
 * time.
 */
using UnityEngine;

public class LoadingIcon : CachedBehaviour
{
	public float Speed = 10;
	private float mAngle;
	
	// Update
	void Update() 
	{
		
		transform.Rotate(Vector3.forward, Speed * Time.smoothDeltaTime);
	}
}
