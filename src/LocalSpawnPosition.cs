/*
 * Holds a local offset that LightOrbExplosion adds to an object's position when spawning orbs.
 */
using UnityEngine;

public class LocalSpawnPosition : CachedBehaviour
{
	public Vector3 Position = Vector3.zero;
}
