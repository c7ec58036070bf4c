/*
 * Animates a UIAnchor's relative offset in a straight line from one vector to another as the
 * tweener's factor goes from 0 to 1, then turns itself off. Without a UIAnchor, reading the offset
 * gives zero and writes are ignored. Begin starts the tween from the current offset.
 */
using UnityEngine;

/// <summary>
/// Tween the relative offset.
/// </summary>
[AddComponentMenu("NGUI/Tween/Offset")]
public class TweenOffset : UITweener
{
	public Vector2 from;
	public Vector2 to;

	Transform mTrans;
	UIAnchor mAnchor;


	/// <summary>
	/// Tween's current value.
	/// </summary>

	public Vector2 offset
	{
		get
		{
			if (mAnchor != null)
				return mAnchor.relativeOffset;

			return Vector2.zero;
		}
		set
		{
			if (mAnchor != null)
				mAnchor.relativeOffset = value;
		}
	}

	void Awake () { mAnchor = GetComponent<UIAnchor>(); }
	protected override void OnUpdate (float factor, bool isFinished)
	{
		// With from (0,0), to (10,4) and factor 0.25, the offset is (2.5,1).
		offset = from * (1f - factor) + to * factor;
		if (factor >= 1f)
			enabled = false;
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenOffset Begin (GameObject go, float duration, Vector2 offset)
	{
		TweenOffset comp = UITweener.Begin<TweenOffset>(go, duration);
		comp.from = comp.offset;
		comp.to = offset;

		// A zero or negative duration jumps straight to the end value.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
