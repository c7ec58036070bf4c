// Stand-in for 2D Toolkit's tk2dCameraResolutionOverride (2D sprite plugin stand-in; not the real plugin).
using System;

/// How a tk2dCamera scales on a screen it matches.
[Serializable]
public class tk2dCameraResolutionOverride
{
	public enum MatchByType
	{
		/// Matches a screen of exactly width x height.
		Resolution,
		/// Matches any screen.
		Wildcard,
	}

	public enum AutoScaleMode
	{
		/// One world unit per screen pixel.
		None,
		/// The camera's native resolution fits the screen whole (the largest scale at which it fits).
		FitVisible,
		/// One world unit per screen pixel.
		PixelPerfect,
	}

	public enum FitMode
	{
		/// The view keeps its lower-left corner where it is.
		Constant,
	}

	public string name;
	public int width;
	public int height;
	public MatchByType matchBy = MatchByType.Resolution;
	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
	public FitMode fitMode = FitMode.Constant;

	internal bool Match(int screenWidth, int screenHeight)
	{
		return matchBy == MatchByType.Wildcard || (width == screenWidth && height == screenHeight);
	}
}
