/*
 * Places its object at a percentage of the screen, in UIRoot units. In the editor it also
 * recalculates the stored percentage whenever the object is dragged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HUDPosition : MonoBehaviour
{
	public Vector2 ScreenPercent;
	
	private UIRoot mRoot;	
	private float mRatio;
	private Vector3 mLastPos;
	
	
	private void Start()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		// UIRoot units per screen pixel. For example, 320 over 640 pixels gives 0.5.
		mRatio = mRoot.activeHeight / (float)Screen.height;
		
		if (Application.isPlaying)
		{
			SetPosition();
		}
	}
	
	
	private void Update()
	{
		if (!Application.isPlaying)
		{
			mRatio = mRoot.activeHeight / (float)Screen.height;

			// Store the Screen percent if the object position had
			// changed (i.e. in the editor)
			if (transform.localPosition != mLastPos)
			{
				// Turns the dragged position back into a percentage. For example, x of 240 on a
				// 960-pixel screen at ratio 0.5 gives 240 / 480 × 100 = 50.
				ScreenPercent.x = (transform.localPosition.x / (Screen.width * mRatio) * 100.0f);
				ScreenPercent.y = (transform.localPosition.y / (Screen.height * mRatio) * 100.0f);
			}
			
			// Set the position using the store Screen percent
			Vector3 newPos = new Vector3(0.0f, 0.0f, transform.localPosition.z);
			
			// A percentage of zero or below leaves that coordinate at 0.
			if (ScreenPercent.x > 0.0f)
			{
				newPos.x = (Screen.width * mRatio) / 100.0f * ScreenPercent.x;
			}
			
			if (ScreenPercent.y > 0.0f)
			{
				newPos.y = (Screen.height * mRatio) / 100.0f * ScreenPercent.y;
			}
			
			if (transform.position != newPos)
			{
				transform.localPosition = newPos;
			}
			
			mLastPos = transform.localPosition;
		}
	}
	
	
	private void SetPosition()
	{
		Vector3 newPos = new Vector3(0.0f, 0.0f, transform.localPosition.z);
		
		if (ScreenPercent.x > 0.0f)
		{
			newPos.x = (Screen.width * mRatio) / 100.0f * ScreenPercent.x;
		}
		
		if (ScreenPercent.y > 0.0f)
		{
			newPos.y = (Screen.height * mRatio) / 100.0f * ScreenPercent.y;
		}
		
		if (transform.position != newPos)
		{
			transform.localPosition = newPos;
		}
	}
}
