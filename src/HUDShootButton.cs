using UnityEngine;

public class HUDShootButton : MonoBehaviour
{
	private float mMinValidXPos;
	private tk2dCamera mCam;
	
	[Range(0.01f, 1.0f)]
	public float ScreenPercentage = 0.7f; //0 = extreme left, 1 = extreme right
	
	
	void Start()
	{
		mCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
		mMinValidXPos = Screen.width - (Screen.width * ScreenPercentage);
	}
	
	void Update()
	{
		// Are the game or tutorial paused?
		if (Singleton<GameController>.Instance.IsGamePaused
			|| Singleton<StateManager>.Instance.State != StateManager.States.Game
			|| Singleton<GameController>.Instance.TimeSinceLevelStart < 0.2f
			|| Singleton<DialogManager>.Instance.DialogActive)
		{
			return;
		}
		
		// Iterate over all current touches
		for (int count = Input.touches.Length, i = 0; i < count; ++i)
		{
			// Check the phase state
			if (Input.touches[i].phase == TouchPhase.Began)
			{
				if (Input.touches[i].position.x > mMinValidXPos)
				{
					// Inside the valid area and it's the first time it has been
					// detected (began phase state)
					ShootButtonOnDown(Input.touches[i].position);
					break;
				}
			}
		}
	}
	
	
	private bool IsPressingPause(Vector3 pos)
	{
		pos.z = Singleton<HUD>.Instance.PauseButton.transform.position.z;
		
		if (Singleton<HUD>.Instance.PauseButton.collider.bounds.Contains(pos))
		{
			return true;
		}
		
		return false;
	}


	private void ShootButtonOnDown(Vector2 pos)
	{
		if (IsPressingPause(UICamera.currentCamera.ScreenToWorldPoint(pos)))
		{
			return;
		}
		
		pos.x *= (mCam.ScreenExtents.width / Screen.width);
		pos.y *= (mCam.ScreenExtents.height / Screen.height);
		Singleton<GameController>.Instance.Switch.TouchListener(false, Player.ButtonTypes.Shoot, pos);
	}
}
