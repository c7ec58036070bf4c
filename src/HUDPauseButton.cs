/*
 * Pauses and resumes the game from NGUI press events. It fires the EventsEngine pause and resume
 * events and switches the configured object lists on or off.
 */
using System.Collections.Generic;
using UnityEngine;

public class HUDPauseButton : MonoBehaviour
{
	bool mResumeIsDelayed;
	
	public List<GameObject> ObjectsToEnableOnPause = new List<GameObject>();
	public List<GameObject> ObjectsToDisableOnPause = new List<GameObject>();
	
	public List<GameObject> ObjectsToEnableOnResume = new List<GameObject>();
	public List<GameObject> ObjectsToDisableOnResume = new List<GameObject>();
	
	
	void Update()
	{
		// A resume requested in OnPress is carried out here, on the next frame, not inside the
		// press handler.
		if (mResumeIsDelayed)
		{
            mResumeIsDelayed = false;
			ResumeGame();
		}
	}
	
	void OnPress(bool isDown)
	{
		// Only the press-down edge acts; the release is ignored.
		if (!isDown) return;
		
		if (Singleton<GameController>.Instance.IsGamePaused)
		{
			mResumeIsDelayed = true;
		}
		else
		{
			EventsEngine.PauseGame();
			
			for (int i = 0; i < ObjectsToEnableOnPause.Count; ++i)
			{
				ObjectsToEnableOnPause[i].SetActive(true);
			}
			
			for (int i = 0; i < ObjectsToDisableOnPause.Count; ++i)
			{
				ObjectsToDisableOnPause[i].SetActive(false);
			}
		}
	}
	
	
	void ResumeGame()
	{
		EventsEngine.ResumeGame();
		
		for (int i = 0; i < ObjectsToEnableOnResume.Count; ++i)
		{
			ObjectsToEnableOnResume[i].SetActive(true);
		}
		
		for (int i = 0; i < ObjectsToDisableOnResume.Count; ++i)
		{
			ObjectsToDisableOnResume[i].SetActive(false);
		}
	}
}
