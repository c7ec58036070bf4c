/*
 * Scrolls the credits upward at a fixed per-frame step from just below the screen until they pass
 * the top, then ends the credits music and returns to the previous state.
 */
using System.Collections;
using UnityEngine;

public class CreditsList : MonoBehaviour
{
	//-------------------------------------------------------------------------------
	// Public Vars
	//-------------------------------------------------------------------------------
	
	public UIRoot 			UIRootRef;

	public GameObject		CreditsImageEntryPrefab;
	public GameObject		CreditsTextEntryPrefab;
	public TextAsset		Credits;

	public float			LineSpacing;
	public float 			Heading1TextSize;
	public float 			Heading2TextSize;
	public float 			NormalTextSize;
	public float 			ScrollSpeed;
	public float			TotalHeight;

	//-------------------------------------------------------------------------------
	// Private vars
	//-------------------------------------------------------------------------------
	float				mScreenHeight		= 0f;
	float				mDeltaTime			= 1.0f/30.0f;

	//-------------------------------------------------------------------------------
	// Events
	//-------------------------------------------------------------------------------
	void OnEnable()
	{
		// Frame time is taken as 1/targetFrameRate rather than measured, e.g. 30 fps with
		// ScrollSpeed 60 moves 2 units per frame.
		mDeltaTime = 1.0f / Application.targetFrameRate;
		transform.localPosition = new Vector3(0.0f, -50f, 0.0f);

		mScreenHeight	= UIRootRef.manualHeight;

		
		// Started by name so OnDisable can stop it by the same name.
		StartCoroutine("ScrollList");
	}
	
	//-------------------------------------------------------------------------------
	void OnDisable()
	{
		StopCoroutine("ScrollList");
	}

	//-------------------------------------------------------------------------------
	IEnumerator ScrollList()
	{

		Vector3 pos = transform.localPosition;
		// E.g. TotalHeight 3000 and manualHeight 1280 give 3000 + 1280 + 128 = 4408.
		float offScreenYPos = TotalHeight + mScreenHeight + mScreenHeight * 0.1f; // 10% below the credits should work for all devices.

		while (transform.localPosition.y < offScreenYPos)
		{
			pos.y += ScrollSpeed*mDeltaTime;
			transform.localPosition = pos;
			yield return null;
		}
		// Runs only when the loop ends, not when disabling stops the coroutine early.
		Singleton<SoundManager>.Instance.OnCreditsFinished();
		Singleton<StateManager>.Instance.SetLastState();
	}
}
