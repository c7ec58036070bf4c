/*
 * Starts the bubble particles after a random delay of 0 to 2 seconds from enabling, and plays the
 * cave bubble pop sound each time a burst of particles fully drains.
 */
using UnityEngine;

public class Bubbles : CachedBehaviour
{
	public ParticleSystem BubbleParticles;

	private bool mBubbleActive;

	private float mRandDelay;

	private bool mStarted;

	private float mStartTime;

	private void OnEnable()
	{
		BubbleParticles.Stop(true);
		mBubbleActive = false;
		mStarted = false;
		mRandDelay = Random.Range(0f, 2f);
		mStartTime = Time.time;
	}

	private void Update()
	{
		if (!mStarted)
		{
			if (Time.time - mStartTime >= mRandDelay)
			{
				BubbleParticles.Play();
				mStarted = true;
			}
		}
		else if (mBubbleActive)
		{
			if (BubbleParticles.particleCount == 0)
			{
				mBubbleActive = false;
				// The sound plays only near the screen: x above -10 and at most 1.1 screen widths,
				// e.g. up to 1056 on a 960-wide view.
				if (Singleton<GameController>.Instance && base.transform.position.x <= Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 1.1f && base.transform.position.x > -10f)
				{
					Singleton<SoundManager>.Instance.OnCaveBubblePopped();
				}
			}
		}
		else
		{
			// The pop check is armed only once particles exist, so a system that is still empty
			// does not count as popped.
			mBubbleActive = BubbleParticles.particleCount > 0;
		}
	}
}
