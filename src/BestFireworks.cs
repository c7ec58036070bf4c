/*
 * A pooled fireworks effect that returns itself to GOPool when its particles die out, when the
 * game leaves the GameOver state, or when a level finishes or restarts; Reset must be called to
 * subscribe to those level events.
 */
using UnityEngine;

public class BestFireworks : MonoBehaviour
{
	//-------------------------------------------------------------------------------
	// Public Vars
	//-------------------------------------------------------------------------------

	public ParticleSystem 		Fireworks;

	//-------------------------------------------------------------------------------
	// Functions
	//-------------------------------------------------------------------------------

	public void Reset(GameObject parent)
	{
		EventsEngine.OnLevelFinished+= OnLevelFinished;
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	public void Update()
	{
		// While paused, the effect is kept even if its particles have stopped.
		if (Singleton<GameController>.Instance.IsGamePaused)
		{
			return;
		}

		if (!Fireworks.IsAlive(false))
		{
			Retire();
			return;
		}

		if (Singleton<StateManager>.Instance.State != StateManager.States.GameOver)
		{
			Retire();
			return;
		}
	}

	//-------------------------------------------------------------------------------
	void Retire()
	{
		if (gameObject != null)
		{
			if (gameObject.activeInHierarchy)
			{
				GOPool.Instance.Push(gameObject);
			}
		}
		
		// Unsubscribing a handler that is not subscribed does nothing, so Retire can run more than
		// once.
		EventsEngine.OnLevelFinished-= OnLevelFinished;
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}
	
	//-------------------------------------------------------------------------------
	void OnLevelFinished()
	{                      
		Retire();
	}
	
	//-------------------------------------------------------------------------------
	void OnLevelRestarted()
	{
		Retire();
	}
}
