/*
 * Turns renderers on or off for an object and all its descendants, depth first, leaving active
 * state and other components untouched.
 */
using UnityEngine;

public static class RecursiveActions
{
	public static void SetRenderState( GameObject GO, bool newValue )
	{
		if ( GO == null ) {
			return;
		}
		
		if (GO.renderer != null )
		{
			GO.renderer.enabled = newValue;
		}
		
		foreach( Transform child in GO.transform )
		{
			if ( null == child)
			{
				continue;
			}
			
			SetRenderState( child.gameObject,newValue);
		}
	}
}
