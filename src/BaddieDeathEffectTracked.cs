/*
 * A death effect that snaps to a followed transform each frame instead of drifting with the track,
 * and drops that link when retired.
 */
using UnityEngine;

public class BaddieDeathEffectTracked : BaddieDeathEffect
{
	public Transform mTrackTransform;


	protected override void MoveEffect()
	{
		if (mTrackTransform && mTrackTransform.gameObject.activeInHierarchy)
		{
			transform.position = mTrackTransform.position;
		}
	}


	public override void Retire()
	{
		mTrackTransform = null;
		
		base.Retire();
	}
}
