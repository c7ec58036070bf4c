/*
 * Rotates the object locally by m_rotationSpeed Euler degrees each frame, while an unpaused
 * GameController exists.
 */
using UnityEngine;

public class RotateObject : CachedBehaviour {

	public Vector3 m_rotationSpeed = Vector3.one;

	private void Update()
	{
		if(Singleton<GameController>.Instance && !Singleton<GameController>.Instance.IsGamePaused)
		{
			// The step is per frame, not scaled by time.
			transform.localRotation *= Quaternion.Euler(m_rotationSpeed);
		}
	}
}
