/*
 * Removes its GameObject on startup when BootLoader marks the device as low-end.
 */
using UnityEngine;

public class DestroyIfLowEndDevice : MonoBehaviour 
{
	private void Awake()
	{
		if (BootLoader.sLowEnd)
		{
			Destroy(gameObject);
		}
	}
}
