/// <summary>
/// The parallax layer a scenery object scrolls on. LevelController keeps one root and one last
/// object per layer in arrays of 5 indexed by this value, filling indices 1..4, so the layers
/// start at 1 (0 is no layer).
/// </summary>
public enum ParallaxLayer
{
	Background1 = 1,
	Background2 = 2,
	Background3 = 3,
	Foreground = 4
}
