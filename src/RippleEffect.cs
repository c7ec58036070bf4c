/*
 * Repeats a ripple on a sprite. After DelayTime seconds, the sprite scales from ScaleFrom to
 * ScaleTo and its alpha fades from AlphaFrom to AlphaTo over RippleLength seconds, then the cycle
 * wraps and starts again. Update drives it with RealTime.deltaTime.
 */
using System.Collections;
using UnityEngine;

public class RippleEffect : MonoBehaviour
{
	public UISprite Ripple;
	public Vector3 ScaleFrom = Vector3.zero;
	public Vector3 ScaleTo = Vector3.one;
	
	public float AlphaFrom = 1f;
	public float AlphaTo = 0;
	
	public float RippleLength = 1f;
	public float DelayTime = 1;
	
	private float mTimer = 0;
	private bool mDelaying = true;
	private Color mRippleColour;
	private float mStep;
	
	private void Awake()
	{
		// Keeps the sprite's starting colour so only its alpha is changed.
		mRippleColour = Ripple.color;
	}

	/// <summary>
	/// Coroutine form of the same loop: it waits DelayTime with WaitForSeconds and advances by
	/// Time.fixedDeltaTime each frame.
	/// </summary>
	IEnumerator StartRipple()
	{
		float step = 1f / RippleLength;
		
		if (DelayTime > 0)
		{
			mRippleColour.a = 0;
			Ripple.color = mRippleColour;
			yield return new WaitForSeconds(DelayTime);
		}
		
		while(true)
		{
			transform.localScale = Vector3.Lerp(ScaleFrom, ScaleTo, mTimer);
			
			mRippleColour.a = Mathf.Lerp(AlphaFrom, AlphaTo, mTimer);
			
			Ripple.color = mRippleColour;
			
			mTimer += step * Time.fixedDeltaTime;
			if (mTimer > 1)
			{
				mTimer--;
			}
			
			yield return null;
		}
	}
	
	private void OnEnable()
	{
		// Hides the ripple and restarts the delay on every enable. mStep is worked out here, so a
		// change to RippleLength takes effect on the next enable.
		mRippleColour.a = 0;
		Ripple.color = mRippleColour;
		
		transform.localScale = Vector3.one;
		
		mTimer = 0f;
		
		mDelaying = true;
		
		mStep = 1f / RippleLength;
	}
	
	private void Update()
	{
		// mTimer first counts delay seconds, then is reset to 0 and reused as the 0-to-1 blend
		// value.
		if (mDelaying)
		{
			if (mTimer >= DelayTime)
			{
				mDelaying = false;
				mTimer = 0f;
			}
			else
			{
				mTimer += RealTime.deltaTime;
				return;
			}
		}
		
		transform.localScale = Vector3.Lerp(ScaleFrom, ScaleTo, mTimer);
		
		mRippleColour.a = Mathf.Lerp(AlphaFrom, AlphaTo, mTimer);
		
		Ripple.color = mRippleColour;
		
		// With RippleLength 2, mStep is 0.5, so one ripple takes 2 seconds. Subtracting 1 past the
		// end keeps the overshoot, e.g. 1.02 becomes 0.02.
		mTimer += mStep * RealTime.deltaTime;
		if (mTimer > 1)
		{
			mTimer--;
		}
	}
}
