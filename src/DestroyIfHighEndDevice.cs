/*
 * Removes its GameObject on startup unless BootLoader marks the device as low-end.
 */
using UnityEngine;

public class DestroyIfHighEndDevice : MonoBehaviour
{
	private void Awake()
	{
		if (BootLoader.sLowEnd == false)
		{
			Destroy(gameObject);
		}
	}
}
