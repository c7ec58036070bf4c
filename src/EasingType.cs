/// <summary>
/// The shape of an easing curve (see AnimationCurves): linear, or a sine or power curve of
/// rising order.
/// </summary>
public enum EasingType
{
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic
}
