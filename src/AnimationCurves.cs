using System;

/// <summary>
/// Easing curves over t in 0..1 (t outside is clamped): each returns 0 at t = 0 and 1 at t = 1.
/// EaseIn starts slowly, EaseOut ends slowly, EaseInOut does both.
/// </summary>
public static class AnimationCurves
{
	public static float EaseIn(float t, EasingType type)
	{
		t = Clamp01(t);
		switch (type)
		{
			case EasingType.Sine:
				return 1f - (float)Math.Cos(t * Math.PI * 0.5);
			case EasingType.Quadratic:
				return t * t;
			case EasingType.Cubic:
				return t * t * t;
			case EasingType.Quartic:
				return t * t * t * t;
			case EasingType.Quintic:
				return t * t * t * t * t;
			default:
				return t;
		}
	}

	public static float EaseOut(float t, EasingType type)
	{
		return 1f - EaseIn(1f - Clamp01(t), type);
	}

	public static float EaseInOut(float t, EasingType type)
	{
		t = Clamp01(t);
		if (t < 0.5f)
		{
			return EaseIn(t * 2f, type) * 0.5f;
		}
		return 1f - EaseIn((1f - t) * 2f, type) * 0.5f;
	}

	public static float EaseInOut(double t, EasingType type)
	{
		return EaseInOut((float)t, type);
	}

	private static float Clamp01(float t)
	{
		return t < 0f ? 0f : (t > 1f ? 1f : t);
	}
}
