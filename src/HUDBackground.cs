/*
 * Hides its UISprite on Awake and shows it only while the game is paused. The EventsEngine pause
 * and resume events, subscribed in Start, switch it on and off.
 */
using UnityEngine;

public class HUDBackground : MonoBehaviour
{
	private UISprite mSprite;
	
	
	private void Awake()
	{
		mSprite = GetComponent<UISprite>();
		mSprite.enabled = false;
	}
	
	
	private void Start()
	{
		EventsEngine.OnGamePaused += OnGamePaused;
		EventsEngine.OnGameResumed += OnGameResumed;
	}
	
	
	private void OnDestroy()
	{
		EventsEngine.OnGamePaused -= OnGamePaused;
		EventsEngine.OnGameResumed -= OnGameResumed;
	}
	
	
	public void OnGamePaused() { mSprite.enabled = true; }
	
	
	public void OnGameResumed(){ mSprite.enabled = false; }
}
