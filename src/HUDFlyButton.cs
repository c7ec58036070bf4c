using UnityEngine;

public class HUDFlyButton : MonoBehaviour
{
	private float mMaxValidXPos;
	
	[Range(0.01f, 1.0f)]
	public float ScreenPercentage = 0.3f; //0 = extreme left, 1 = extreme right
	
	bool mButtonDown;
	
	public void Awake()
	{
		mMaxValidXPos = Screen.width * ScreenPercentage;
		Input.multiTouchEnabled = true; //iPhone doesn't turn this on by default
		Input.simulateMouseWithTouches = true; //iPhone doesn't turn this on by default
	}
	
	//
	// -- Detect touches
	//
	public void Update()
	{
		// Are the game or tutorial paused?
		if (Singleton<GameController>.Instance.IsGamePaused
			|| Singleton<StateManager>.Instance.State != StateManager.States.Game
			|| Singleton<GameController>.Instance.TimeSinceLevelStart < 0.2f
			|| Singleton<TutorialController>.Instance && Singleton<TutorialController>.Instance.IsShowingShootingTutorial()
			|| Singleton<DialogManager>.Instance.DialogActive)
		{
			return;
		}
		
		bool isAnyFingerDown = false;
		
		// Iterate over all current touches
		for ( int count = Input.touches.Length, i = 0; i < count; ++i )
		{
			// Inside the area
			if ( Input.touches[i].position.x <= mMaxValidXPos )
			{
				isAnyFingerDown = true;
				break;
			}
		}
		
		if (isAnyFingerDown)
		{
			FlyButtonOnDown(Vector2.zero);
		}
		else if (!isAnyFingerDown && mButtonDown)
		{
			FlyButtonOnRelease(Vector2.zero);
		}
	}
	
	//
	// -- Called when the button is pressed
	//
	private void FlyButtonOnDown(Vector2 pos)
	{
		Singleton<GameController>.Instance.Switch.TouchListener(true, Player.ButtonTypes.Move);
		mButtonDown = true;
	}
	
	//
	// -- Called when the button has been released
	//
	private void FlyButtonOnRelease(Vector2 pos)
	{
		Singleton<GameController>.Instance.Switch.TouchListener(false, Player.ButtonTypes.None);
		mButtonDown = false;
	}
}
