// Stand-in for Unity's audio: UnityEngine.AudioClip, AudioSource, AudioListener, AudioLowPassFilter, AudioReverbFilter,
// AudioReverbPreset (engine stand-in; not the real engine). Nothing is heard. A source plays its clip for the clip's
// length (real, unscaled time; a looped clip plays until stopped); it stops when its object is deactivated.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float mLength = 1f;

		public AudioClip() { }

		// Host side: a clip of that name and length (seconds).
		public AudioClip(string name, float length)
		{
			this.name = name;
			mLength = length;
		}

		public float length { get { return mLength; } }
	}

	public class AudioSource : Behaviour
	{
		internal AudioClip mClip;
		internal float mVolume = 1f;
		internal float mPitch = 1f;
		internal bool mLoop;
		internal bool mMute;
		internal bool mBypassListenerEffects;
		internal float mTime;
		internal bool mPlaying;
		internal float mDelay = -1f;

		public AudioClip clip { get { return mClip; } set { mClip = value; } }
		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
		public float pitch { get { return mPitch; } set { mPitch = value; } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool mute { get { return mMute; } set { mMute = value; } }
		public bool bypassListenerEffects { get { return mBypassListenerEffects; } set { mBypassListenerEffects = value; } }
		public float time { get { return mTime; } set { mTime = value; } }
		public bool isPlaying { get { return mPlaying; } }

		// Play resumes a paused clip, restarts a stopped one.
		public void Play()
		{
			mDelay = -1f;
			if (mClip == null || !isActiveAndEnabled) return;
			mPlaying = true;
		}

		public void PlayDelayed(float delay)
		{
			if (mClip == null || !isActiveAndEnabled) return;
			if (delay <= 0f) { Play(); return; }
			mPlaying = false;
			mDelay = delay;
		}

		public void Stop()
		{
			mPlaying = false;
			mDelay = -1f;
			mTime = 0f;
		}

		public void Pause()
		{
			mPlaying = false;
			mDelay = -1f;
		}

		// A one-shot does not change the source's own clip or state.
		public void PlayOneShot(AudioClip clip) { }

		internal void Advance(float dt)
		{
			if (!isActiveAndEnabled)
			{
				if (mPlaying || mDelay >= 0f) Stop();
				return;
			}
			if (AudioListener.pause) return;
			if (mDelay >= 0f)
			{
				mDelay -= dt;
				if (mDelay < 0f) mPlaying = true;
				return;
			}
			if (!mPlaying || mClip == null) return;
			mTime += dt * Mathf.Abs(mPitch);
			if (mTime < mClip.mLength) return;
			if (mLoop) mTime = mClip.mLength > 0f ? mTime % mClip.mLength : 0f;
			else Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class AudioLowPassFilter : Behaviour
	{
	}

	public enum AudioReverbPreset
	{
		Off = 0,
		User = 27,
	}

	public class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset { get; set; }
		public float dryLevel { get; set; }
		public float room { get; set; }
		public float roomHF { get; set; }
		public float roomLF { get; set; }
		public float decayTime { get; set; } = 1f;
		public float decayHFRatio { get; set; } = 0.5f;
		public float reflectionsLevel { get; set; }
		public float reflectionsDelay { get; set; }
		public float reverbLevel { get; set; }
		public float reverbDelay { get; set; }
		public float hfReference { get; set; } = 5000f;
		public float lFReference { get; set; } = 250f;
		public float diffusion { get; set; } = 100f;
		public float density { get; set; } = 100f;
	}
}
