// Stand-in for NGUI's UITweener (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Base of the tweens. While enabled it moves a factor from 0 to 1 over `duration` seconds
/// (unscaled seconds when ignoreTimeScale is set) and hands it to OnUpdate each frame; a
/// one-shot tween disables itself when it reaches 1, a looping one starts again from 0.
public class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
	}

	public Style style = Style.Once;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	float mFactor;

	/// Gets (or adds) the tween of type T on the object, restarts it from the beginning and enables it.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();

		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.enabled = true;
		return comp;
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		mFactor += duration > 0f ? delta / duration : 1f;

		if (mFactor >= 1f && style == Style.Loop)
		{
			mFactor -= Mathf.Floor(mFactor);
		}

		if (mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// Applies the tween at the factor (0..1) at once.
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	/// Applies the factor (0..1) to what the tween drives.
	protected virtual void OnUpdate(float factor, bool isFinished)
	{
	}
}
