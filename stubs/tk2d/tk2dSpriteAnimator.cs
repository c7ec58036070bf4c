// Stand-in for 2D Toolkit's tk2dSpriteAnimator (2D sprite plugin stand-in; not the real plugin).
using UnityEngine;

/// Plays a clip of an animation library on the sprite beside it: holds which clip and whether
/// it is playing. No frames change.
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int defaultClipId;

	/// Play the default clip on Start.
	public bool playAutomatically;

	bool mPlaying;

	public bool IsPlaying { get { return mPlaying; } }

	/// Adds an animator for the library's clip to the object.
	public static tk2dSpriteAnimator AddComponent(GameObject go, tk2dSpriteAnimation anim, int clipId)
	{
		tk2dSpriteAnimator animator = go.AddComponent<tk2dSpriteAnimator>();
		animator.Library = anim;
		animator.defaultClipId = clipId;
		return animator;
	}

	void Start()
	{
		if (playAutomatically)
		{
			mPlaying = true;
		}
	}
}
