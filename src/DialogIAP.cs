/*
 * A purchase dialog that, once Yes is pressed, swaps its buttons for a spinning indicator and
 * waits for the store; it closes through OnNo after TimeOutTime seconds unless ResetTimeStamp
 * pushes the deadline back.
 */
using UnityEngine;

public class DialogIAP : Dialog
{
	//-------------------------------------------------------------------------------
	// Public Vars
	//-------------------------------------------------------------------------------
	
	public GameObject Spinner;
	public GameObject YesButton;
	public GameObject NoButton; 
	public float TimeOutTime = 7.0f; // Timeout period before IAP purchasing dialog is closed.
	
	//-------------------------------------------------------------------------------
	// Private Vars
	//-------------------------------------------------------------------------------

	bool mWaiting = false;
	float mShareTime;
	
	//-------------------------------------------------------------------------------
	// Functions
	//-------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		Spinner.SetActive(false);
		
		Vector3 spinnerPosition = Spinner.transform.localPosition;
		// Shifted right by half the background's width growth from the base Awake, like the cancel
		// button.
		spinnerPosition.x = Spinner.transform.localPosition.x + mSizeDiff / 2f;
		Spinner.transform.localPosition = spinnerPosition;
	}
	
	//-------------------------------------------------------------------------------
	public override void OnYes()
	{
		// Unlike the base OnYes, the dialog stays open and the input blocker stays on; a later
		// OnNo, from a purchase callback or the timeout, closes it.
		if (mOnYes != null)
		{
			mOnYes();
		}
		
		// Display IAP spinner instead of the buttons while waiting for the store's response
		mWaiting = true;
		mShareTime = Time.realtimeSinceStartup;
		CancelButton.SetActive(false);
		YesButton.SetActive(false);
		NoButton.SetActive(false);
		Spinner.SetActive(true);
	}

	//-------------------------------------------------------------------------------
	void Update()
	{
		if(mWaiting)
		{
			Spinner.transform.Rotate(Vector3.forward, 180.0f * RealTime.deltaTime);
			// realtimeSinceStartup is unaffected by Time.timeScale, so the timeout still runs
			// while the game is paused.
			if (Time.realtimeSinceStartup - mShareTime >= TimeOutTime)
			{
				OnNo();
			}
		}
	}

	public void ResetTimeStamp()
	{
		if(mWaiting)
		{
			mShareTime = Time.realtimeSinceStartup;
		}
	}
}
