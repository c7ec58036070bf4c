/*
 * Makes the sprite on this object breathe and sway: its scale ping-pongs between 1.0 and 1.05
 * while its Z rotation swings on a sine wave, both driven from Update every frame.
 */
using UnityEngine;

public class AnimateButton : MonoBehaviour
{
	public GameObject			ButtonToAnimate;

	private bool 				mButtonDir		= false;
	private float				mButtonT		= 0;
	private float				mButtonRotT		= 0;
	private Vector3				mHighScale		= Vector3.zero;
	private Vector3				mLowScale		= Vector3.zero;

	private float				mStartTime		= 0;
	private float				mTimeToExit		= 5.0f;

	// Use this for initialization
	void OnEnable()
	{
		mButtonDir		= false;
		mButtonT		= 0;
		mButtonRotT		= 0;
	}

	// Update is called once per frame
	void Update()
	{
		Animate();
	}

	void Animate()
	{
		// With mStartTime 0 and mTimeToExit 5, k is Time.time/5 clamped to 0..1, so the scale
		// pulse speeds up over the first five seconds of play; at k = 1 each half-swing takes 0.5
		// s.
		float k = (Time.time - mStartTime)/(mTimeToExit - mStartTime);
		float sz = 1.0f;
		mLowScale = new Vector3(sz,sz,sz);
		sz = 1.05f;
		mHighScale = new Vector3(sz,sz,sz);

		k = Mathf.Clamp(k, 0.0f, 1.0f);

		UISprite spr = gameObject.GetComponent<UISprite>();
		if (spr)
		{
			Vector3 localScale;
			float t;
			if (mButtonDir)
			{
				mButtonT += k*2.0f*Time.deltaTime;
				mButtonT = Mathf.Clamp(mButtonT, 0.0f, 1.0f);
				localScale = Vector3.Lerp(mHighScale, mLowScale, mButtonT);
				if (mButtonT >= 1.0f)
				{
					mButtonDir = false;
					mButtonT = 0;
				}
			}
			else
			{
				mButtonT += k*2.0f*Time.deltaTime;
				mButtonT = Mathf.Clamp(mButtonT, 0.0f, 1.0f);
				localScale = Vector3.Lerp(mLowScale, mHighScale, mButtonT);
				if (mButtonT >= 1.0f)
				{
					mButtonDir = true;
					mButtonT = 0;
				}
			}

			mButtonRotT += Time.deltaTime*0.5f;
			float angle = 0.1f;
			Quaternion rot = (spr.transform.localRotation);
			// The swing is ±0.1 rad (about 5.7°) with a 4 s period, starting at -5.7° when
			// mButtonRotT is 0.
			t = Mathf.Sin(mButtonRotT*Mathf.PI - Mathf.PI*0.5f)* Mathf.Rad2Deg*angle;
			rot.eulerAngles = new Vector3(0.0f,0.0f,t);
			spr.transform.localRotation = rot;
			spr.transform.localScale = localScale;
		}
	}
}
