/*
 * Spins this object about its local Z axis at LightOrbSpinSpeed degrees per second.
 */
using UnityEngine;

public class LightOrb_UI_Spin : CachedBehaviour
{	
	public float LightOrbSpinSpeed = 20;

	// Update
	void Update() 
	{
		
		transform.Rotate(0, 0, Time.deltaTime * LightOrbSpinSpeed);
	}
}
