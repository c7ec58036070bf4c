/*
 * Singleton that switches one assigned scene Light on or off, ignoring calls when none is
 * assigned.
 */
using UnityEngine;


public class LevelLighting : Singleton<LevelLighting>
{
	public Light Lighting;


	public void Enable(bool enable)
	{
		if (Lighting)
			Lighting.enabled = enable;
	}
}
