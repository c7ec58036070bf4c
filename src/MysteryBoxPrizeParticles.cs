/*
 * Moves a particle effect from where it was placed toward a point near the upper left of the given
 * camera's view, then stops, clears and hides it. Each enable puts it back at its starting local
 * position and starts the move after a one-second wait.
 */
using UnityEngine;
using System.Collections;


public class MysteryBoxPrizeParticles : CachedBehaviour
{
	public Camera MysteryCam;

	private Vector3 mInitialPos;
	private Vector3 mTargetPos;

	private float mStartTime;
	private Vector3 mStartPos;
	private float mTimer;


	private void Awake()
	{
		mInitialPos = transform.localPosition;
		// The target is worked out once, at viewport point (0.1, 0.85) and 40 units from the
		// camera, so later camera moves do not change it.
		mTargetPos = MysteryCam.ViewportToWorldPoint(new Vector3(0.1f, 0.85f, 40f));
	}


	private void OnEnable()
	{
		transform.localPosition = mInitialPos;
		StartCoroutine(MoveToTarget());
	}


	private IEnumerator MoveToTarget()
	{
		yield return new WaitForSeconds(1f);
		
		mTimer = 0f;
		mStartTime = Time.time;
		mStartPos = transform.position;

		// mTimer holds elapsed seconds, so the move takes about one second; at 0.5 s the quadratic
		// ease-in gives a factor below 0.5.
		while (mTimer <= 1f)
		{
			// increment the timer
			mTimer = Time.time - mStartTime;

			transform.position = Vector3.Lerp(mStartPos, mTargetPos, 
				AnimationCurves.EaseIn(mTimer, EasingType.Quadratic));

			yield return null;
		}

		// Clearing before hiding means the next enable shows no leftover particles.
		particleSystem.Stop(true);
		particleSystem.Clear(true);

		gameObject.SetActive(false);
	}
}
