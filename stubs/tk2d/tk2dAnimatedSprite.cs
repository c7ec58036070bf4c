// Stand-in for 2D Toolkit's tk2dAnimatedSprite (2D sprite plugin stand-in; not the real plugin).

/// A sprite that plays its animation: holds whether it is playing. No frames change.
public class tk2dAnimatedSprite : tk2dSprite
{
	/// Play on Start.
	public bool playAutomatically = true;

	bool mPlaying;

	public bool IsPlaying { get { return mPlaying; } }

	void Start()
	{
		if (playAutomatically)
		{
			Play();
		}
	}

	public void Play()
	{
		mPlaying = true;
	}

	public void Stop()
	{
		mPlaying = false;
	}
}
