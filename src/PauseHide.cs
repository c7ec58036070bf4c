/*
 * Hides its object while the game is paused and brings it back on resume, but only if it was
 * active when the pause began. With KeepDisabledOnReset, a level restart before the resume clears
 * that memory so the object stays hidden.
 */
using UnityEngine;

public class PauseHide : MonoBehaviour 
{
	private bool wasActive;
	public bool KeepDisabledOnReset = true;
	
	// Use this for initialization
	private void Start ()
	{
		EventsEngine.OnGamePaused += OnGamePaused;
		EventsEngine.OnGameResumed += OnGameResumed;
		if(KeepDisabledOnReset)
		{
			EventsEngine.OnLevelRestarted += OnLevelRestarted;
		}
	}
	
	private void OnDestroy ()
	{
		EventsEngine.OnGamePaused -= OnGamePaused;
		EventsEngine.OnGameResumed -= OnGameResumed;
		// Removing the restart handler is harmless even when Start never added it.
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}
	
	private void OnGamePaused()
	{
		if(gameObject.activeInHierarchy)
		{
			wasActive = true;
			gameObject.SetActive(false);
		}
	}
	
	private void OnGameResumed()
	{
		if(wasActive)
		{
			gameObject.SetActive(true);
			wasActive = false;
		}
	}
	
	private void OnLevelRestarted()
	{
		wasActive = false;
	}
}
