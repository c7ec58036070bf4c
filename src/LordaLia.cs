/*
 * Moves a pooled kite off the top of the screen once it scrolls left of 0.7 screen widths. Using
 * SmoothDamp, vertical speed eases toward 100 and horizontal speed toward 1.5 times the
 * countryside parallax times the track speed. When the object's y reaches 1.1 screen heights, it
 * returns to GOPool. Init must run first, to reset the speeds and flag the kite as shown this run.
 */
using UnityEngine;

public class LordaLia : MonoBehaviour
{
	public GameObject Kite;

	private bool mActive;

	private Vector3 mNewPos;

	private float mYAcceleration;

	private float mYCurrentVelocity;

	private float mXAcceleration;

	private float mXCurrentVelocity;

	private float mMaxXSpeed;

	private float mReleaseDistance;

	private bool mHasReleased;

	private float mReleaseTime;

	public void Init()
	{
		mMaxXSpeed = 1.5f * Singleton<LevelController>.Instance.Background3.CountrysideParallaxSpeed * Singleton<GameController>.Instance.TrackSpeed;
		mReleaseDistance = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.7f;
		mYAcceleration = 0f;
		mXAcceleration = 0f;
		mXCurrentVelocity = 0f;
		mYCurrentVelocity = 0f;
		Singleton<GameController>.Instance.KiteShownThisRun = true;
		mActive = false;
		mHasReleased = false;
	}

	private void Update()
	{
		if (!mHasReleased && base.transform.position.x < mReleaseDistance)
		{
			mHasReleased = true;
			mReleaseTime = Time.time;
		}
		if (!mHasReleased)
		{
			return;
		}
		if (base.transform.position.y < Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 1.1)
		{
			mNewPos = Kite.transform.position;
			mYAcceleration = Mathf.SmoothDamp(mYAcceleration, 100f, ref mYCurrentVelocity, 0.05f);
			mNewPos.y += mYAcceleration * Time.deltaTime;
			mXAcceleration = Mathf.SmoothDamp(mXAcceleration, mMaxXSpeed, ref mXCurrentVelocity, 0.5f);
			mNewPos.x += mXAcceleration * Time.deltaTime;
			Kite.transform.position = mNewPos;
		}
		else
		{
			GOPool.Instance.Push(base.gameObject);
		}
		// Two seconds after release, it sets LevelController.KiteActive once.
		if (!mActive && !Singleton<LevelController>.Instance.KiteActive && Time.time - mReleaseTime > 2f)
		{
			Singleton<LevelController>.Instance.KiteActive = true;
			mActive = true;
		}
	}
}
