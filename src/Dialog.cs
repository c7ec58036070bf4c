using UnityEngine;
using System;

public class Dialog : MonoBehaviour
{
	//-------------------------------------------------------------------------------
	// Public Vars
	//-------------------------------------------------------------------------------

	public UILabel Body;
	public UILabel YesButtonLabel;
	public UILabel NoButtonLabel;
	public GameObject CancelButton;
	public UISprite Background;
	public GameObject Logo;

	//-------------------------------------------------------------------------------
	// Private Vars
	//-------------------------------------------------------------------------------

	Vector2 mInitialSize;
	float mMessageWidth;
	protected Action mOnYes;
	protected Action mOnNo;
	float mLogoPos;
	float mCancelPos;
	protected float mSizeDiff;

	//-------------------------------------------------------------------------------
	// Functions
	//-------------------------------------------------------------------------------

	public virtual void Awake()
	{
		mInitialSize = Background.localSize;
		mMessageWidth = Body.width;
		mLogoPos = Logo.transform.localPosition.x;

		Vector2 newSize = mInitialSize;
		newSize.x *= Singleton<DialogManager>.Instance.AspectScaling;

		Background.SetDimensions((int)newSize.x, (int)newSize.y);

		mSizeDiff = newSize.x - mInitialSize.x;

		// 2D sprites have their pivot points in the center, so move the logo left by half the size difference
		Vector3 pos = Logo.transform.localPosition;
		pos.x = mLogoPos - mSizeDiff / 2;
		Logo.transform.localPosition = pos;

		// Unity probably wants us to floor the value here... Add an extra pixel if needed!
		Body.width = Mathf.CeilToInt(mMessageWidth * Singleton<DialogManager>.Instance.AspectScaling);

		if (CancelButton != null)
		{
			mCancelPos = CancelButton.transform.localPosition.x;
			// 2D sprites have their pivot points in the center, so move the cancel button right by half the size difference
			Vector3 cancelPosition = CancelButton.transform.localPosition;
			cancelPosition.x = mCancelPos + mSizeDiff / 2f;
			CancelButton.transform.localPosition = cancelPosition;
		}
	}

	//-------------------------------------------------------------------------------
	public virtual void Display(string body, string yesButton, string noButton, Action onYes, Action onNo)
	{
		Body.text = body;
		if (YesButtonLabel != null)
		{
			YesButtonLabel.text = yesButton;
		}
		if (NoButtonLabel != null)
		{
			NoButtonLabel.text = noButton;
		}

		mOnYes = onYes;
		mOnNo = onNo;
	}

	//-------------------------------------------------------------------------------
	public virtual void OnYes()
	{
		if (mOnYes != null)
		{
			mOnYes();
		}

		Singleton<DialogManager>.Instance.InputBlocker.SetActive(false);

		CloseDialog();
	}

	//-------------------------------------------------------------------------------
	public virtual void OnNo()
	{
		if (mOnNo != null)
		{
			mOnNo();
		}

		Singleton<DialogManager>.Instance.InputBlocker.SetActive(false);

		CloseDialog();
	}

	//-------------------------------------------------------------------------------
	protected virtual void CloseDialog()
	{
		Singleton<DialogManager>.Instance.DialogActive = false;
		Destroy(gameObject);
	}
}
