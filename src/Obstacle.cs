/*
 * Sets how an obstacle affects the player, and on disable removes it from the Switch's colliding
 * objects when a controller and Switch exist.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public enum InteractionType
	{
		Death = 0,
		Hurt = 1,
		Slow = 2
	}

	public InteractionType Interaction;

	public bool m_drawCollisionBox;

	private void OnDisable()
	{
		if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.Switch != null)
		{
			Singleton<GameController>.Instance.Switch.RemoveCollidingObject(base.gameObject);
		}
	}
}
