/*
 * Runs every sound in the game from one component: Awake adds a separate AudioSource per channel
 * to this GameObject, and game code calls the public On... callbacks to play clips on those
 * channels. Several endless coroutines poll other singletons each frame to drive ambience, the
 * flying loop, footsteps and the collectable sparkle. Pause, resume and stop reach the sound
 * effects through source lists, each paired with a bool list that records which sources were
 * playing when paused. Music fades are coroutines started and stopped by name, and each fade-in
 * call site first stops the matching fade-out, or the reverse, so two coroutines never write the
 * same volume. The nested holiday classes choose Normal, Halloween or Christmas clips from the
 * current holiday theme.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager>
{
    #region Private Constants

    /// <summary>
    /// Ceiling for the background music fades. The fade coroutines divide the current volume by
    /// this value to find how far a fade has already gone. OnCreditsPressed compares the volume to
    /// it exactly, which works because a finished fade-in assigns this constant.
    /// </summary>
    private const float kMaxBackgroundMusicVolume = 0.6f;
	/// <summary>
	/// Ceiling for the mystery box scene music fades, used the same way as the background music
	/// ceiling.
	/// </summary>
	private const float kMaxMysteryBoxSceneMusicVolume = 1.0f;
	
	#endregion

    #region Public Fields

    /// <summary>
    /// Neither filter is null-checked. Pause and resume toggle the low-pass filter; the credits and
    /// the mystery box scene save and restore both filters; OnThemeChange configures the reverb.
    /// </summary>
    public AudioReverbFilter ReverbFilter;
    public AudioLowPassFilter LowPassFilter;
	
	/// <summary>
	/// Seconds for a full fade between silence and the ceiling. The coroutines advance by 1 / this
	/// value per second, and the inspector range keeps the divisor at 0.1 or more.
	/// </summary>
	[Range(0.1f, 10.0f)]
	public float BackgroundMusicFadeTime = 2.0f;
	[Range(0.1f, 10.0f)]
	public float MysteryBoxSceneFadeTime = 2.0f;
	
	public AudioClip KeyCollected;
	public AudioClip AmmoCollected;
	public AudioClip MysteryBoxCollected;
	public AudioClip LightHoopUsed;
	public AudioClip SpeedBoostActivated;
	public AudioClip FishJump;
	public AudioClip CageUnlocking;
	public AudioClip CageOpening;
	public AudioClip CageOpened;
	
	public AudioClip RockTrapCuttingRope;	
	public AudioClip RockTrapRopeCut;
	public AudioClip SlingshotFired;
	public AudioClip SlingshotFiredNoAmmo;
	
	public AudioClip SwitchFlyingLoop;
	
	public AudioClip HornetFlyingLoop;
	public AudioClip HornetDeath;
	public AudioClip WitchLaughter;
	
	public AudioClip RedHornetFlyingLoop;
	public AudioClip RedHornetHit;
	
	public AudioClip SlugIdle;
	public AudioClip SlugAttack;
	public AudioClip SlugDeath;
	
	public AudioClip SpiderWalk;
	public AudioClip SpiderDeath;
	public AudioClip SpiderDangle;
	public AudioClip SpiderWebSnap;
	
	public AudioClip ButtonPressed;
	public AudioClip NewRank;
	public AudioClip KiteCollected;
	public AudioClip ExtraLifeHeartBeat;
	
	/// <summary>
	/// The clip is resolved through GetClip each time music starts, so it follows the holiday theme
	/// current at that moment.
	/// </summary>
	public HolidayAudioResource BackgroundMusic;
	/// <summary>
	/// OnSkyChange takes the whole list for the current holiday as the night ambience pool.
	/// </summary>
	public HolidayAudioResourceList NightAmbience;
	
	public AudioClip WindBlowingAmbience;
	public AudioClip DrippingWaterAmbience;
	public AudioClip RunningWaterAmbience;
	
	/// <summary>
	/// OnSkyChange assigns these lists to mAmbienceClips for PlayAmbience to draw from.
	/// </summary>
	public List<AudioClip> DayAmbience = new List<AudioClip>();
	public List<AudioClip> SunsetAmbience = new List<AudioClip>();
	
	public HolidayAudioResource LevelFinished;
	public AudioClip DeathGeneral;
	public AudioClip DeathBySpikesAndRocks;
	public AudioClip DeathByWater;
	
	public AudioClip CollectableSparkle;
	/// <summary>
	/// Change in sparkle volume per frame. With the default 0.016, going from silent to full takes
	/// 63 frames (1 / 0.016 = 62.5, rounded up).
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float CollectableSparkleFadeStep = 0.016f;
	
	/// <summary>
	/// AddAudioSources creates one source per clip when Awake runs. The list needs at least one
	/// clip and must keep that count afterwards, because OnLightOrbCollected indexes both arrays
	/// with the same rotating index.
	/// </summary>
	public List<AudioClip> LightOrbCollected = new List<AudioClip>();
	public List<AudioClip> LightHoopCheer = new List<AudioClip>();
	public List<AudioClip> FishLand = new List<AudioClip>();
	public List<AudioClip> FriendsSaved = new List<AudioClip>();
	public List<AudioClip> FriendsIgnored = new List<AudioClip>();
	public List<AudioClip> RockTrapBoulderSplash = new List<AudioClip>();
	
	public List<AudioClip> SwitchFootStepsOnGround = new List<AudioClip>();
	public List<AudioClip> SwitchFootStepsOnWood = new List<AudioClip>();
	public List<AudioClip> SwitchLandingOnGround = new List<AudioClip>();
	public List<AudioClip> SwitchLandingOnWood = new List<AudioClip>();
	
	public List<AudioClip> RedHornetHitFeedback = new List<AudioClip>();
	
	public List<AudioClip> SpiderGiggles = new List<AudioClip>();
	public List<AudioClip> SpiderFallingLandingsWood = new List<AudioClip>();
	public List<AudioClip> SpiderFallingLandingsOther = new List<AudioClip>();
	
	public List<AudioClip> SwitchTauntVoice = new List<AudioClip>();
	
	public List<AudioClip> SwitchDeathVoice = new List<AudioClip>();
	public List<AudioClip> HornetDeathVoice = new List<AudioClip>();
	public List<AudioClip> SlugDeathVoice = new List<AudioClip>();
	public List<AudioClip> SpiderDeathVoice = new List<AudioClip>();
	
	public HolidayAudioResourceList PrayingMantisSnigger;
	
	public List<AudioClip> CaveBubbles = new List<AudioClip>();
	
	public List<AudioClip> Thunder = new List<AudioClip>();
	
	public AudioClip Rain;
	public AudioClip Bats;
	

	public HolidayAudioResource MysteryBoxMusicLoop;
	
	public AudioClip MysteryBoxWhooshOn;
	public AudioClip MysteryBoxWhooshOff;
	
	public AudioClip MysteryBoxWindUp;
	public AudioClip MysteryBoxOpen;
	public AudioClip MysteryBoxSpring;
	public AudioClip MysteryBoxTrade;
	public AudioClip MysteryBoxPrizeNormal;
	public AudioClip MysteryBoxPrizeNothing;
	public AudioClip MysteryBoxPrizeJackpot;

    #endregion
	
	#region Private Fields
	
	/// <summary>
	/// Kept out of both sound effect lists, so pausing or stopping effects never touches the music.
	/// It starts at volume 0 so the first fade-in rises from silence.
	/// </summary>
	private AudioSource mBackgroundMusicSource;
	
	private AudioSource mThemeAmbienceSource;
	
	private AudioSource mWindBlowingAmbienceSource;
	private AudioSource mRunningWaterAmbienceSource;
	private AudioSource mDrippingWaterAmbienceSource;
	
	private AudioSource mSwitchDeathSource;
	
	/// <summary>
	/// Two enemy channels. Index 0 carries the first enemy's loop and index 1 the second; after a
	/// red hornet hit, the red hornet loop moves to index 1.
	/// </summary>
	private AudioSource[] mBaddieSource;
	private AudioSource[] mLightOrbSources;
	
	/// <summary>
	/// Plays the sparkle loop without pause. Whether it is heard depends only on the volume that
	/// ProcessCollectableSparkleSFX writes each frame.
	/// </summary>
	private AudioSource mCollectableSource;
	private AudioSource mKeySource;
	private AudioSource mAmmoSource;
	private AudioSource mMysteryBoxSource;
	private AudioSource mFishSource;
	private AudioSource mLightHoopSource;
	private AudioSource mLightHoopCheerSource;
	private AudioSource mSpeedBoostSource;
	private AudioSource mFriendsSource;
	private AudioSource mCageSource;
	
	private AudioSource mPrayingMantisSource;
	private AudioSource mRockTrapSource;
	
	private AudioSource mSwitchSlingshotSource;
	private AudioSource mSwitchFlyingSource;
	private AudioSource mSwitchFootStepsSource;
	private AudioSource mSwitchLandingSource;
	private AudioSource mSwitchVoiceSource;
	
	private AudioSource[] mBaddieVoiceSource;
	
	/// <summary>
	/// The GUI, extra-life, ambience, collectable and scene-music sources are left out of the lists
	/// below, so game pause does not pause them.
	/// </summary>
	private AudioSource mGUISource;
	private AudioSource mNewRankSource;
	private AudioSource mKiteCollectedSource;
	
	private AudioSource mCaveBubbleSource;
	private AudioSource mWitchLaughterSource;
	private AudioSource mBaddieDeathSource;
	private AudioSource mExtraLifeOptionSource;
	
	private AudioSource mMysteryBoxSceneMusicSource;
	private AudioSource mMysteryBoxSceneSource;
    private AudioSource mRainSource;
    private AudioSource mThunderSource;
    private AudioSource mBatsSource;
	
	/// <summary>
	/// Rotates from 0 to LightOrbCollected.Count - 1 and then wraps to 0.
	/// </summary>
	private int mNextLightOrbSFXIndex;
	
	/// <summary>
	/// Time.time when the last cave bubble played; OnCaveBubblePopped allows at most one bubble per
	/// 0.5 seconds.
	/// </summary>
	private float mLastCavePop;
	
	/// <summary>
	/// Values saved by the Cache... methods and by OnCreditsPressed, restored afterwards. Each
	/// value holds one saved setting, so calls must come in pairs.
	/// </summary>
	private bool mCachedLowPassFilterSetting;
	private bool mCachedReverbFilterSetting;
	private bool mCachedBackgroundMusicBypassSetting;
	private bool mCachedBackgroundMusicWasPlaying;
	
	/// <summary>
	/// True while FadeBackgroundMusicIn is running or about to start; OnCreditsPressed reads it to
	/// count a rising fade as audible music.
	/// </summary>
	private bool mBackgroundMusicFadingIn;
	
	/// <summary>
	/// Music playhead in seconds, saved by PauseBackgroundMusic and restored by
	/// ResumeBackgroundMusic.
	/// </summary>
	private float mBackgroundMusicPauseTime;
	
	/// <summary>
	/// Incremented when a key, ammo or mystery box appears and decremented when it is collected or
	/// missed. The sparkle coroutine clamps it to zero or more each frame.
	/// </summary>
	private int mNumCollectablesActive;
	
	/// <summary>
	/// One-frame requests to the sparkle coroutine: snap to silent when nothing is left, or to full
	/// when something is active. The coroutine clears each flag once it has read it.
	/// </summary>
	private bool mCollectableForceCleanup;
	private bool mCollectableForcePlay;
	
	/// <summary>
	/// Parallel lists. stateList[i] records whether sourceList[i] was playing at the last Pause; a
	/// Play call restarts only the flagged sources.
	/// </summary>
	private List<AudioSource> mSFXSourcesMainGame = new List<AudioSource>();
	private List<bool> mSFXSourcesStatesMainGame = new List<bool>();
	
	private List<AudioSource> mSFXSourcesMysteryBox = new List<AudioSource>();
	private List<bool> mSFXSourcesStatesMysteryBox = new List<bool>();
	
	/// <summary>
	/// Set only by OnSkyChange; PlayAmbience picks random clips from it.
	/// </summary>
	private List<AudioClip> mAmbienceClips;
	
	/// <summary>
	/// Set by OnSkyChange so that PlayAmbience stops waiting on the current clip and picks a new
	/// one.
	/// </summary>
	private bool mSkyHasChanged;
	
	/// <summary>
	/// Public gate set from outside; the three ambience coroutines play only while it is true.
	/// </summary>
	public bool IsValidMusicState;
	
	private enum ModifyType
	{
		Unknown,
		Play,
		Pause,
		Stop
	}
	
	/// <summary>
	/// Holds the last type passed to ModifySFX, whichever list was involved. While it is Pause the
	/// sparkle is muted. Cave bubbles play only while it is Play, so they are also blocked after a
	/// Stop until the next Play.
	/// </summary>
	private ModifyType mState = ModifyType.Play;

    #endregion
	
	#region Methods and Coroutines
	
    /// <summary>
    /// The order matters. AddAudioSources must create the fields before ReferenceAudioSources lists
    /// them, and the coroutines start last because they use those sources at once. Starting
    /// coroutines by string name is what allows the StopCoroutine(string) calls elsewhere.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        EventsEngine.OnGamePaused += OnGamePaused;
        EventsEngine.OnGameResumed += OnGameResumed;
        EventsEngine.OnLevelStarted += OnLevelStarted;
        EventsEngine.OnLevelFinished += OnLevelFinished;
        EventsEngine.OnLevelRestarted += OnLevelRestarted;

        AddAudioSources();
        ReferenceAudioSources();
    
        StartCoroutine("PlaySomeAmbience");
        StartCoroutine("PlayRunningWaterAmbience");
        StartCoroutine("PlayFlyingLoop");
        StartCoroutine("PlayFootSteps");
        StartCoroutine("PlayAmbience");
        StartCoroutine("ProcessCollectableSparkleSFX");
    }
	
	/// <summary>
	/// Removes the five handlers added in Awake, so the events no longer call into a destroyed
	/// component.
	/// </summary>
	private void OnDestroy()
	{
		EventsEngine.OnGamePaused -= OnGamePaused;
		EventsEngine.OnGameResumed -= OnGameResumed;
		EventsEngine.OnLevelStarted -= OnLevelStarted;
		EventsEngine.OnLevelFinished -= OnLevelFinished;
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}
			
	/// <summary>
	/// Each channel gets its own AudioSource, so one channel can be cut off or restarted without
	/// affecting the others.
	/// </summary>
	private void AddAudioSources()
	{		
		mBackgroundMusicSource = gameObject.AddComponent<AudioSource>();
		mBackgroundMusicSource.volume = 0.0f;
		
		mThemeAmbienceSource = gameObject.AddComponent<AudioSource>();
		
		mWindBlowingAmbienceSource = gameObject.AddComponent<AudioSource>();
		mDrippingWaterAmbienceSource = gameObject.AddComponent<AudioSource>();
		mRunningWaterAmbienceSource = gameObject.AddComponent<AudioSource>();
		
		mSwitchDeathSource = gameObject.AddComponent<AudioSource>();

		// Two enemy channels, plus two matching voice channels further down.
		mBaddieSource = new AudioSource[2];
		for (int i = 0; i < 2; i++)
			mBaddieSource[i] = gameObject.AddComponent<AudioSource>();
		
		// One source per light orb clip, so fast pickups overlap instead of cutting each other
		// off.
		mLightOrbSources = new AudioSource[LightOrbCollected.Count];
		for (int i = 0; i < LightOrbCollected.Count; i++)
			mLightOrbSources[i] = gameObject.AddComponent<AudioSource>();
		
		mCaveBubbleSource = gameObject.AddComponent<AudioSource>();
		
		mCollectableSource = gameObject.AddComponent<AudioSource>();
		mKeySource = gameObject.AddComponent<AudioSource>();
		mAmmoSource = gameObject.AddComponent<AudioSource>();
		mMysteryBoxSource = gameObject.AddComponent<AudioSource>();
		mFishSource = gameObject.AddComponent<AudioSource>();
		mLightHoopSource = gameObject.AddComponent<AudioSource>();
		mLightHoopCheerSource = gameObject.AddComponent<AudioSource>();
		mSpeedBoostSource = gameObject.AddComponent<AudioSource>();
		mFriendsSource = gameObject.AddComponent<AudioSource>();
		mCageSource = gameObject.AddComponent<AudioSource>();
		
		mPrayingMantisSource = gameObject.AddComponent<AudioSource>();
		mRockTrapSource = gameObject.AddComponent<AudioSource>();

		mSwitchSlingshotSource = gameObject.AddComponent<AudioSource>();
		mSwitchFlyingSource = gameObject.AddComponent<AudioSource>();
		mSwitchFootStepsSource = gameObject.AddComponent<AudioSource>();
		mSwitchLandingSource = gameObject.AddComponent<AudioSource>();
		mSwitchVoiceSource = gameObject.AddComponent<AudioSource>();
		mExtraLifeOptionSource = gameObject.AddComponent<AudioSource>();
		
		mWitchLaughterSource = gameObject.AddComponent<AudioSource>();
		mBaddieDeathSource = gameObject.AddComponent<AudioSource>();
		
		mBaddieVoiceSource = new AudioSource[2];
		for (int i = 0; i < 2; i++)
			mBaddieVoiceSource[i] = gameObject.AddComponent<AudioSource>();
		
		mGUISource = gameObject.AddComponent<AudioSource>();
		mNewRankSource = gameObject.AddComponent<AudioSource>();
		mKiteCollectedSource = gameObject.AddComponent<AudioSource>();

		mMysteryBoxSceneMusicSource = gameObject.AddComponent<AudioSource>();
		mMysteryBoxSceneSource = gameObject.AddComponent<AudioSource>();
		
		mRainSource = gameObject.AddComponent<AudioSource>();
		mThunderSource = gameObject.AddComponent<AudioSource>();
		mBatsSource = gameObject.AddComponent<AudioSource>();
	}
	
	/// <summary>
	/// Fills the lists that pause, resume and stop act on. Every added source must get a matching
	/// false entry in the state list, or the indexes in ModifySFX go out of step.
	/// </summary>
	private void ReferenceAudioSources()
	{
		mSFXSourcesMainGame.Add(mSwitchDeathSource);
		
		for (int i = 0; i < 2; i++)
		{
			mSFXSourcesMainGame.Add(mBaddieSource[i]);
		}
		
		for (int i = 0; i < LightOrbCollected.Count; i++)
		{
			mSFXSourcesMainGame.Add(mLightOrbSources[i]);
		}
		
		mSFXSourcesMainGame.Add(mKeySource);
		mSFXSourcesMainGame.Add(mAmmoSource);
		mSFXSourcesMainGame.Add(mMysteryBoxSource);
		mSFXSourcesMainGame.Add(mFishSource);
		mSFXSourcesMainGame.Add(mLightHoopSource);
		mSFXSourcesMainGame.Add(mLightHoopCheerSource);
		mSFXSourcesMainGame.Add(mSpeedBoostSource);
		mSFXSourcesMainGame.Add(mFriendsSource);
		mSFXSourcesMainGame.Add(mCageSource);
		
		mSFXSourcesMainGame.Add(mPrayingMantisSource);
		mSFXSourcesMainGame.Add(mRockTrapSource);
		
		mSFXSourcesMainGame.Add(mSwitchSlingshotSource);
		mSFXSourcesMainGame.Add(mSwitchFlyingSource);
		mSFXSourcesMainGame.Add(mSwitchFootStepsSource);
		mSFXSourcesMainGame.Add(mSwitchLandingSource);
		mSFXSourcesMainGame.Add(mSwitchVoiceSource);
		
		for (int i = 0; i < 2; i++)
		{
			mSFXSourcesMainGame.Add(mBaddieVoiceSource[i]);
		}
		
		mSFXSourcesMainGame.Add(mNewRankSource);
		mSFXSourcesMainGame.Add(mKiteCollectedSource);
		
		mSFXSourcesMainGame.Add(mCaveBubbleSource);
		mSFXSourcesMainGame.Add(mWitchLaughterSource);
		mSFXSourcesMainGame.Add(mBaddieDeathSource);
		
        mSFXSourcesMainGame.Add(mRainSource);
        mSFXSourcesMainGame.Add(mThunderSource);
        mSFXSourcesMainGame.Add(mBatsSource);		
		
		// One false per source, so a Play before any Pause replays nothing.
		for (int i = 0, j = mSFXSourcesMainGame.Count; i < j; i++)
		{
			mSFXSourcesStatesMainGame.Add(false);
		}
		
		// The mystery box list holds only the scene effects source; the scene music is handled by
		// its own fades.
		mSFXSourcesMysteryBox.Add(mMysteryBoxSceneSource);
		
		for (int i = 0, j = mSFXSourcesMysteryBox.Count; i < j; i++)
		{
			mSFXSourcesStatesMysteryBox.Add(false);
		}
	}

	/// <summary>
	/// Passing -1 as the delay tells the main overload to play immediately.
	/// </summary>
	private void PlayClip(AudioSource source, AudioClip clip, bool loop)
	{
		PlayClip(source, clip, loop, -1.0f);
	}
	
	/// <summary>
	/// Play restarts the source, so whatever was already on this channel is cut off. The delay is
	/// in seconds; any value other than exactly -1, including 0, goes through PlayDelayed.
	/// </summary>
	private void PlayClip(AudioSource source, AudioClip clip, bool loop, float delay)
	{
		source.clip = clip;
		source.loop = loop;
		
		if (delay != -1.0f)
		{
			source.PlayDelayed(delay);
		}
		else
		{
			source.Play();
		}
	}
	
	private void StopClip(AudioSource source)
	{
		source.Stop();
	}
	
	/// <summary>
	/// Sends the music through listener effects and turns on the low-pass filter, then pauses both
	/// lists. The Pause records each source's isPlaying value before pausing it.
	/// </summary>
	private void OnGamePaused()
	{
		mBackgroundMusicSource.bypassListenerEffects = false;
		LowPassFilter.enabled = true;
		
		ModifyMainGameSFX(ModifyType.Pause);
		ModifyMysteryBoxSFX(ModifyType.Pause);
	}
	
	private void ModifyMainGameSFX(ModifyType type)
	{
		ModifySFX(type, mSFXSourcesMainGame, mSFXSourcesStatesMainGame);
	}
	
	private void ModifyMysteryBoxSFX(ModifyType type)
	{
		ModifySFX(type, mSFXSourcesMysteryBox, mSFXSourcesStatesMysteryBox);
	}
	
	/// <summary>
	/// Pause snapshots isPlaying before pausing, and Stop clears every flag so a later Play
	/// restarts nothing. Play does not rewrite the flags, so it replays whatever the last Pause
	/// recorded. For example, if only the key and fish sources were playing at pause, only those
	/// two get Play() on resume.
	/// </summary>
	private void ModifySFX(ModifyType type, List<AudioSource> sourceList, List<bool> stateList)
	{
		mState = type;
			
		if (type == ModifyType.Pause)
		{
			for (int i = 0, j = sourceList.Count; i < j; i++)
			{
				stateList[i] = sourceList[i].isPlaying;
			}
		}
		else if (type == ModifyType.Stop)
		{
			for (int i = 0, j = sourceList.Count; i < j; i++)
			{
				stateList[i] = false;
			}
		}
		
		for (int i = 0; i < sourceList.Count; i++)
		{
			switch(type)
			{
				case ModifyType.Play: { if(stateList[i]) sourceList[i].Play(); break; }
				case ModifyType.Pause: { sourceList[i].Pause(); break; }
				case ModifyType.Stop: { sourceList[i].Stop(); break; }
			}
		}
	}
	
	/// <summary>
	/// Undoes OnGamePaused: music bypasses listener effects again, the low-pass filter turns off,
	/// and the snapshotted sources play again.
	/// </summary>
	private void OnGameResumed()
	{
		mBackgroundMusicSource.bypassListenerEffects = true;
		LowPassFilter.enabled = false;
		
		ModifyMainGameSFX(ModifyType.Play);
		ModifyMysteryBoxSFX(ModifyType.Play);
	}
	
	/// <summary>
	/// Resets the collectable bookkeeping so counts and pending flags from the previous level do
	/// not carry over, then restarts the music from silence.
	/// </summary>
	private void OnLevelStarted()
	{
		mBackgroundMusicSource.bypassListenerEffects = true;
		LowPassFilter.enabled = false;
		mNumCollectablesActive = 0;
		mCollectableForceCleanup = false;
		mCollectableForcePlay = false;
		PlayBackgroundMusic();
	}
	
	/// <summary>
	/// If the Switch is not alive, the looped track is replaced by a single play of the
	/// level-finished clip. The effects are stopped and their flags cleared. The volume is then set
	/// to 0.3 before fading in. With the default fade time of 2 s, FadeBackgroundMusicIn starts at
	/// time 0.3 / 0.6 = 0.5, so the first frame sets Lerp(0.3, 0.6, 0.5) = 0.45 and the volume
	/// reaches 0.6 after about 1 s.
	/// </summary>
	private void OnLevelFinished()
	{
		if (!Singleton<GameController>.Instance.Switch.IsAlive())
		{
			mBackgroundMusicSource.clip = LevelFinished.GetClip();
			mBackgroundMusicSource.loop = false;
			mBackgroundMusicSource.Play();
		}
		
		ModifyMainGameSFX(ModifyType.Stop);
		
		StopCoroutine("OnCageOpening");
		StopCoroutine("OnRockTrapCut");
		
		StopCoroutine("FadeBackgroundMusicOut");
		
		mBackgroundMusicFadingIn = true;
		
		mBackgroundMusicSource.volume = 0.3f;
		
		StartCoroutine("FadeBackgroundMusicIn");
	}
	
	/// <summary>
	/// Compares clip references. GetClip resolves by the current holiday, so the check matches
	/// while the theme is the same as when the clip was assigned.
	/// </summary>
	public bool PlayingLevelFinishedSound()
	{
		return mBackgroundMusicSource.clip == LevelFinished.GetClip();
	}
	
	/// <summary>
	/// Fades the music out and stops the effects. Cancelling the fade-in keeps it from pushing the
	/// volume back up against the fade-out.
	/// </summary>
	private void OnLevelRestarted()
	{
		StartCoroutine("FadeBackgroundMusicOut");
		
		ModifyMainGameSFX(ModifyType.Stop);
		
		StopCoroutine("OnCageOpening");
		StopCoroutine("OnRockTrapCut");
		
		StopCoroutine("FadeBackgroundMusicIn");
		
		mBackgroundMusicFadingIn = false;
	}
	
	/// <summary>
	/// Rewinds the looped track to 0 at volume 0. The running fade-out is stopped before the
	/// fade-in starts, so only one coroutine writes the volume.
	/// </summary>
	private void PlayBackgroundMusic()
	{
		mBackgroundMusicSource.clip = BackgroundMusic.GetClip();
		mBackgroundMusicSource.loop = true;
		mBackgroundMusicSource.volume = 0.0f;
		mBackgroundMusicSource.time = 0.0f;
		mBackgroundMusicSource.Play();
		
		StopCoroutine("FadeBackgroundMusicOut");
		StartCoroutine("FadeBackgroundMusicIn");
	}
	
	/// <summary>
	/// Saves the playhead so ResumeBackgroundMusic can continue from the same point.
	/// </summary>
	public void PauseBackgroundMusic()
	{
		mBackgroundMusicPauseTime = mBackgroundMusicSource.time;
		mBackgroundMusicSource.Pause();
	}
	
	public void ResumeBackgroundMusic()
	{
		mBackgroundMusicSource.time = mBackgroundMusicPauseTime;
		mBackgroundMusicSource.Play();
	}
		

	/// <summary>
	/// Cuts the death sting and cancels the cage coroutine, both music fades and any running
	/// OnRockTrapCut coroutine, leaving the music source at its current clip and volume.
	/// </summary>
	public void PlayBackgroundMusicAfterGetALife()
	{
		mSwitchDeathSource.Stop();
		
		StopCoroutine("OnCageOpening");
		StopCoroutine("OnRockTrapCut");
		
		StopCoroutine("FadeBackgroundMusicIn");
		StopCoroutine("FadeBackgroundMusicOut");
	}
	
	/// <summary>
	/// Same stop-then-start pattern as the other fades: cancel the fade-in, clear its flag, then
	/// fade out.
	/// </summary>
	private void StopBackgroundMusic()
	{
		StopCoroutine("FadeBackgroundMusicIn");
		mBackgroundMusicFadingIn = false;
		
		StartCoroutine("FadeBackgroundMusicOut");		
	}
	
	/// <summary>
	/// Starts the fade part-way through according to the current volume. From 0 with a 2 s fade
	/// time, step is 0.5 per second and the fade takes about 2 s. The time advances by
	/// RealTime.deltaTime, not the Time.deltaTime that the ambience coroutines use. After the loop
	/// the volume is set to the ceiling exactly, because the last step can stop short of it.
	/// </summary>
	private IEnumerator FadeBackgroundMusicIn()
	{
		var step = 1.0f / BackgroundMusicFadeTime;
		
		var time = mBackgroundMusicSource.volume / kMaxBackgroundMusicVolume;
        float startVolume = mBackgroundMusicSource.volume;
		
		mBackgroundMusicFadingIn = true;
		
		while (time <= 1.0f)
		{
			mBackgroundMusicSource.volume = Mathf.Lerp(startVolume, kMaxBackgroundMusicVolume, time);
			time += RealTime.deltaTime * step;
			yield return null;
		}

        mBackgroundMusicSource.volume = kMaxBackgroundMusicVolume;
		
		mBackgroundMusicFadingIn = false;
	}
	
	/// <summary>
	/// Mirror of the fade-in. At full volume, time starts at 0; at 0.3, time starts at 0.5, so the
	/// first frame gives Lerp(0.3, 0, 0.5) = 0.15. The source is never stopped and keeps playing
	/// silently, so a later fade-in continues without restarting the track.
	/// </summary>
	private IEnumerator FadeBackgroundMusicOut()
	{
		var step = 1.0f / BackgroundMusicFadeTime;
		
		var time = 1.0f - (mBackgroundMusicSource.volume / kMaxBackgroundMusicVolume);
        float startVolume = mBackgroundMusicSource.volume;
		
		while (time <= 1.0f)
		{
			mBackgroundMusicSource.volume = Mathf.Lerp(startVolume, 0.0f, time);
			time += RealTime.deltaTime * step;
			yield return null;
		}

        mBackgroundMusicSource.volume = 0.0f;
	}
	
	/// <summary>
	/// Same calculation as FadeBackgroundMusicIn, using the scene ceiling of 1.0 and
	/// MysteryBoxSceneFadeTime.
	/// </summary>
	private IEnumerator FadeMysteryBoxSceneMusicIn()
	{
		var step = 1.0f / MysteryBoxSceneFadeTime;
		
		var time = mMysteryBoxSceneMusicSource.volume / kMaxMysteryBoxSceneMusicVolume;
		float startVolume = mMysteryBoxSceneMusicSource.volume;
		
		while (time <= 1.0f)
		{
			mMysteryBoxSceneMusicSource.volume = Mathf.Lerp(startVolume, kMaxMysteryBoxSceneMusicVolume, time);
			time += RealTime.deltaTime * step;
			yield return null;
		}

		mMysteryBoxSceneMusicSource.volume = kMaxMysteryBoxSceneMusicVolume;
	}
	
	/// <summary>
	/// Same calculation as FadeBackgroundMusicOut for the scene music, which keeps looping at zero
	/// volume afterwards.
	/// </summary>
	private IEnumerator FadeMysteryBoxSceneMusicOut()
	{
		var step = 1.0f / MysteryBoxSceneFadeTime;
		
		var time = 1.0f - (mMysteryBoxSceneMusicSource.volume / kMaxMysteryBoxSceneMusicVolume);
		float startVolume = mMysteryBoxSceneMusicSource.volume;
		
		while (time <= 1.0f)
		{
			mMysteryBoxSceneMusicSource.volume = Mathf.Lerp(startVolume, 0.0f, time);
			time += RealTime.deltaTime * step;
			yield return null;
		}

		mMysteryBoxSceneMusicSource.volume = 0.0f;
	}
	
	/// <summary>
	/// Starts the looped sparkle at volume 0 and then sets its volume every frame. It mutes while
	/// paused or in GameOver. Otherwise it snaps to full or silent when a force flag applies, and
	/// in all other cases moves one step toward 1 if anything is active or toward 0 if not.
	/// </summary>
	private IEnumerator ProcessCollectableSparkleSFX()
	{		
		mCollectableSource.clip = CollectableSparkle;
		mCollectableSource.loop = true;
		mCollectableSource.volume = 0.0f;
		mCollectableSource.Play();
		
		while (true)
		{		
			// Clamps the count, since a decrement from a collect or a miss can take it below zero.
			mNumCollectablesActive = Mathf.Clamp(mNumCollectablesActive, 0, int.MaxValue);
			
			if (mState == ModifyType.Pause ||
				(Singleton<StateManager>.Instance && Singleton<StateManager>.Instance.State == StateManager.States.GameOver))
			{
				mCollectableSource.volume = 0.0f;
			}
			else
			{
				if (mCollectableForcePlay)
				{
					mCollectableForcePlay = false;
					
					if (mNumCollectablesActive > 0)
					{
						mCollectableSource.volume = 1.0f;
						// The continue skips the yield and runs the loop again in the same frame.
						// The flag is already cleared, so that pass falls through to the ramp
						// step, which clamps at 1, and then yields.
						continue;
					}
				}

				if (mCollectableForceCleanup)
				{
					mCollectableForceCleanup = false;
					
					if (mNumCollectablesActive == 0)
					{
						mCollectableSource.volume = 0.0f;
						// Same pattern as above: silent now, then the ramp step clamps at 0 in the
						// same frame.
						continue;
					}
				}
				
				// Per-frame ramp. From 0 with one active collectable and a step of 0.016, the
				// volume reads 0.48 after 30 frames.
				mCollectableSource.volume += mNumCollectablesActive > 0 ? CollectableSparkleFadeStep : -CollectableSparkleFadeStep;
				mCollectableSource.volume = Mathf.Clamp01(mCollectableSource.volume);
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Saves and then disables the filter. A second Cache call before Restore would save the
	/// disabled state, so these calls must come in pairs.
	/// </summary>
	private void CacheAndDisableLowPassFilter()
	{
		mCachedLowPassFilterSetting = LowPassFilter.enabled;
		LowPassFilter.enabled = false;
	}
	
	private void RestoreLowPassFilter()
	{
		LowPassFilter.enabled = mCachedLowPassFilterSetting;
	}
	
	/// <summary>
	/// Same save-and-disable pattern for the reverb filter, restored by RestoreReverbFilter.
	/// </summary>
	private void CacheAndDisableReverbFilter()
	{
		mCachedReverbFilterSetting = ReverbFilter.enabled;
		ReverbFilter.enabled = false;
	}
	
	private void RestoreReverbFilter()
	{
		ReverbFilter.enabled = mCachedReverbFilterSetting;
	}
	
	#endregion
	
	#region Callbacks
	
	/// <summary>
	/// Countryside and forest turn reverb off, and caves select the User preset and set each reverb
	/// parameter explicitly. Any other theme, such as a transition piece, leaves the reverb as it
	/// was.
	/// </summary>
	public void OnThemeChange(PieceTheme newTheme)
	{
		switch (newTheme)
		{
			case PieceTheme.TheCountryside:
			{
				ReverbFilter.reverbPreset = AudioReverbPreset.Off;
				break;
			}
			case PieceTheme.TheCaves:
			{
                ReverbFilter.reverbPreset = AudioReverbPreset.User;

                ReverbFilter.dryLevel = 0.0f;
                ReverbFilter.room = -1000.0f;
                ReverbFilter.roomHF = 0.0f;
                ReverbFilter.roomLF = 0.0f;

                ReverbFilter.decayTime = 2.91f;
                ReverbFilter.decayHFRatio = 1.30f;

                ReverbFilter.reflectionsLevel = -602.0f;
                ReverbFilter.reflectionsDelay = 0.0f;

                ReverbFilter.reverbLevel = 0.0f;
                ReverbFilter.reverbDelay = 0.022f;

                ReverbFilter.hfReference = 5000.0f;
                ReverbFilter.lFReference = 250.0f;

                ReverbFilter.diffusion = 100.0f;
                ReverbFilter.density = 100.0f;
				break;
			}
			case PieceTheme.TheForest:
			{
				ReverbFilter.reverbPreset = AudioReverbPreset.Off;
				break;
			}
		}
	}
	
	/// <summary>
	/// Chooses the ambience pool for the new sky; for night it takes the current holiday's list.
	/// Any other sky value keeps the previous pool but still raises the change flag.
	/// </summary>
	public void OnSkyChange(SkyController.SkyType sky)
	{
		switch (sky)
		{
			case SkyController.SkyType.Day:		 	{ mAmbienceClips = DayAmbience; 					break; }
			case SkyController.SkyType.Sunset: 	 	{ mAmbienceClips = SunsetAmbience;					break; }
			case SkyController.SkyType.Night:	 	{ mAmbienceClips = NightAmbience.GetClips();		break; }
		}
		
		mSkyHasChanged = true;
	}

	/// <summary>
	/// Acts only with a LevelController present, outside the caves and their transitions, and while
	/// IsValidMusicState is true. On Halloween it plays every pick and waits the full clip with
	/// WaitForSeconds, so a sky change does not cut that wait short. Otherwise it plays a pick only
	/// one time in three but still waits that clip's length, which leaves silent gaps, and a sky
	/// change ends the wait early.
	/// </summary>
	private IEnumerator PlayAmbience()
	{
		while (true)
		{
			if (Singleton<LevelController>.Instance &&
				Singleton<LevelController>.Instance.CurrentTheme != PieceTheme.TheCaves &&
				Singleton<LevelController>.Instance.CurrentTheme != PieceTheme.Transition_Cave_To_Countryside &&
				Singleton<LevelController>.Instance.CurrentTheme != PieceTheme.Transition_Cave_To_Forest &&
				IsValidMusicState)
			{
				if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
				{
					var clip = mAmbienceClips.RandomItem();
					PlayClip(mThemeAmbienceSource, clip, false);

					// Wait for the length of the ambience clip before playing another
					yield return new WaitForSeconds(clip.length);
				}
				else
				{
					var currentClip = mAmbienceClips.RandomItem();
			
					// Random.Range with int arguments excludes the upper bound, so the result is
					// 0, 1 or 2 and the clip plays one time in three.
					if (Random.Range(0, 3) == 0)
					{
						mThemeAmbienceSource.clip = currentClip;
						mThemeAmbienceSource.Play();
					}
					
					// Wait for the duration of the clip to pass *or* the sky change
					float t = 0.0f;
					float length = currentClip.length;

					while(t < length && !mSkyHasChanged)
					{
						t += Time.deltaTime;
						yield return null;
					}
			
					// If we got past the previous loop because the sky has changed
					// this handles the sky change and gets a new clip straight away.
				}

				// Cleared after each pass so a sky change interrupts one wait only.
				mSkyHasChanged = false;
			}

			yield return null;
		}
	}
	
	/// <summary>
	/// Each frame, wind loops outside the caves and dripping water loops inside them; with no
	/// LevelController both are stopped. When IsValidMusicState changes from true to false, all
	/// three ambient sources, running water included, are stopped once on that change.
	/// </summary>
	private IEnumerator PlaySomeAmbience()
	{
        mWindBlowingAmbienceSource.clip = WindBlowingAmbience;
        mWindBlowingAmbienceSource.loop = true;

        mDrippingWaterAmbienceSource.clip = DrippingWaterAmbience;
        mDrippingWaterAmbienceSource.loop = true;

        List<AudioSource> ambientSources = new List<AudioSource>();
        ambientSources.Add(mWindBlowingAmbienceSource);
        ambientSources.Add(mDrippingWaterAmbienceSource);
        ambientSources.Add(mRunningWaterAmbienceSource);

        // Starts equal to the current value, so a false flag at start-up does not trigger a stop.
        bool previousIsValidMusicState = IsValidMusicState;
        int ambientSourcesCount = ambientSources.Count;

        while (true)
        {
			if (IsValidMusicState)
			{
            	if (Singleton<LevelController>.Instance &&
                	Singleton<LevelController>.Instance.CurrentTheme != PieceTheme.TheCaves)
            	{
                	if (!mWindBlowingAmbienceSource.isPlaying)
                    	mWindBlowingAmbienceSource.Play();
            	}
            	else
            	{
                	if (mWindBlowingAmbienceSource.isPlaying)
                    	mWindBlowingAmbienceSource.Stop();
            	}

            	if (Singleton<LevelController>.Instance &&
                	Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.TheCaves)
            	{
                	if (!mDrippingWaterAmbienceSource.isPlaying)
                    	mDrippingWaterAmbienceSource.Play();
            	}
            	else
            	{
                	if (mDrippingWaterAmbienceSource.isPlaying)
                    	mDrippingWaterAmbienceSource.Stop();
            	}
			}
			else if (previousIsValidMusicState)
			{
				for (int i = 0; i < ambientSourcesCount; ++i)
				{
					if ((ambientSources[i] != null) && ambientSources[i].isPlaying)
						ambientSources[i].Stop();
				}
			}
			
			previousIsValidMusicState = IsValidMusicState;
			yield return null;
        }
    }

	/// <summary>
	/// Plays running water when either of the first two active pieces is water; with fewer than two
	/// active pieces it counts as no water. The first start fades in over about 2 s (0.5 per second
	/// of Time.deltaTime). A restart after an outside Stop plays at the existing volume and waits
	/// one clip length. Leaving water fades out over about 2 s, stops the source and allows a fresh
	/// fade-in next time. The conditions are not rechecked during a fade.
	/// </summary>
	private IEnumerator PlayRunningWaterAmbience()
	{
		bool hasAlreadyFadedIn = false;
        mRunningWaterAmbienceSource.clip = RunningWaterAmbience;
        mRunningWaterAmbienceSource.loop = true;
		
		while (true)
		{
			if (IsValidMusicState)
			{
				if (Singleton<LevelController>.Instance && Singleton<LevelController>.Instance.ActivePieces.Count >= 2 &&
					(Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.IsWater ||
					 Singleton<LevelController>.Instance.ActivePieces[1].PieceRef.IsWater))
				{
					if (!mRunningWaterAmbienceSource.isPlaying)
					{
						mRunningWaterAmbienceSource.Play();
						
						if (!hasAlreadyFadedIn)
						{
							float step = 0.5f;
			
							float time = 0.0f;
				
							while (time < 1.0f)
							{
								mRunningWaterAmbienceSource.volume = Mathf.Lerp(0.0f, 1.0f, time);
								time += Time.deltaTime * step;
								yield return null;
							}
				
							mRunningWaterAmbienceSource.volume = 1.0f;
							hasAlreadyFadedIn = true;
						}
						else
						{
							float t = 0.0f;
							float length = mRunningWaterAmbienceSource.clip.length;
							
							while (t < length)
							{
								t += Time.deltaTime;
								yield return null;
							}
						}
					}
				}
				else
				{
					if (mRunningWaterAmbienceSource.isPlaying)
					{
						float step = 0.5f;
		
						float time = 0.0f;
			
						while (time < 1.0f)
						{
							mRunningWaterAmbienceSource.volume = Mathf.Lerp(1.0f, 0.0f, time);
							time += Time.deltaTime * step;
							yield return null;
						}
			
						mRunningWaterAmbienceSource.volume = 0.0f;
						
						mRunningWaterAmbienceSource.Stop();
						
						hasAlreadyFadedIn = false;
					}
				}
			}
			else if (mRunningWaterAmbienceSource.isPlaying)
            {
                mRunningWaterAmbienceSource.Stop();
            }			
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Only in the Game state and with a Switch present; in any other state the source is left as
	/// it is. The loop plays while the user holds to fly, but only if a TutorialController exists
	/// and the shooting tutorial has not started, and it stops otherwise.
	/// </summary>
	private IEnumerator PlayFlyingLoop()
	{
		mSwitchFlyingSource.clip = SwitchFlyingLoop;
		mSwitchFlyingSource.loop = true;
		
		while (true)
		{
			if (Singleton<StateManager>.Instance &&
				Singleton<StateManager>.Instance.State == StateManager.States.Game &&
				Singleton<GameController>.Instance.Switch != null)
			{
				if (Singleton<GameController>.Instance.Switch.IsUserHoldingToFly &&
					Singleton<TutorialController>.Instance &&
					!Singleton<TutorialController>.Instance.HasStartedOrIsShowingShootingTutorial())
				{
					if (!mSwitchFlyingSource.isPlaying)
						mSwitchFlyingSource.Play();
				}
				else if (mSwitchFlyingSource.isPlaying)
				{
					mSwitchFlyingSource.Stop();
				}
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// While the Switch runs, plays a random step clip for the floor type and then waits max(clip
	/// length, TimeBetweenSteps) plus one frame. With a 0.25 s clip and TimeBetweenSteps of 0.4,
	/// steps are 0.4 s apart.
	/// </summary>
	private IEnumerator PlayFootSteps()
	{
		while (true)
		{
			if (Singleton<StateManager>.Instance &&
				Singleton<StateManager>.Instance.State == StateManager.States.Game &&
				Singleton<GameController>.Instance.Switch != null &&
				Singleton<GameController>.Instance.Switch.IsRunning())
			{
				mSwitchFootStepsSource.clip = Singleton<GameController>.Instance.Switch.Fhc.FloorType == GameController.FloorTypes.Wood ?
											  SwitchFootStepsOnWood.RandomItem() :
											  SwitchFootStepsOnGround.RandomItem();
				
				mSwitchFootStepsSource.Play();
				
				yield return new WaitForSeconds(Mathf.Max(mSwitchFootStepsSource.clip.length, Singleton<GameController>.Instance.Switch.TimeBetweenSteps));
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Shared by the three death callbacks: a random death voice, the cheer cut off, and
	/// OnTouchDown to stop the flying loop and play a landing.
	/// </summary>
	private void OnDeath()
	{
		PlayClip(mSwitchVoiceSource, SwitchDeathVoice.RandomItem(), false);
		StopClip(mLightHoopCheerSource);
		OnTouchDown();
	}

	/// <summary>
	/// Each death variant plays its own sting on the death channel before the shared tail.
	/// </summary>
	public void OnDeathGeneral()
	{
		PlayClip(mSwitchDeathSource, DeathGeneral, false);
		OnDeath();
	}

	public void OnDeathBySpikesAndRocks()
	{
		PlayClip(mSwitchDeathSource, DeathBySpikesAndRocks, false);
		OnDeath();
	}

	public void OnDeathByWater()
	{
		PlayClip(mSwitchDeathSource, DeathByWater, false);
		OnDeath();
	}
	
	/// <summary>
	/// Plays the current clip on its own matching source, then moves on. With three clips the
	/// sequence is 0, 1, 2, 0.
	/// </summary>
	public void OnLightOrbCollected()
	{
		PlayClip(mLightOrbSources[mNextLightOrbSFXIndex], LightOrbCollected[mNextLightOrbSFXIndex], false);
		
		if (++mNextLightOrbSFXIndex >= LightOrbCollected.Count)
		{
			mNextLightOrbSFXIndex = 0;
		}
	}
	
	/// <summary>
	/// Plays only when sounds are in the Play state, no bubble is still sounding, and at least 0.5
	/// s have passed since the last one.
	/// </summary>
	public void OnCaveBubblePopped()
	{
		if (mState == ModifyType.Play && !mCaveBubbleSource.isPlaying && Time.time - mLastCavePop >= 0.5f)
		{
			PlayClip(mCaveBubbleSource, CaveBubbles.RandomItem(), false);
			mLastCavePop = Time.time;
		}
	}
	
	/// <summary>
	/// The force flag is assigned, not combined, so a later appearance that is not from a slug in
	/// the same frame clears an earlier request.
	/// </summary>
	public void OnKeyHasAppeared(bool isFromSlug)
	{
		mNumCollectablesActive++;
		mCollectableForcePlay = isFromSlug;
	}
	
	/// <summary>
	/// The cleanup flag lets the sparkle go silent at once if this was the last collectable. A miss
	/// only decrements, so the sparkle fades out over frames instead.
	/// </summary>
	public void OnKeyCollected()
	{
		mNumCollectablesActive--;
		mCollectableForceCleanup = true;
		PlayClip(mKeySource, KeyCollected, false);
	}
	
	public void OnKeyMissed()
	{
		mNumCollectablesActive--;
	}
	
	/// <summary>
	/// Ammo uses the same counting as keys.
	/// </summary>
	public void OnAmmoHasAppeared(bool isFromSlug)
	{
		mNumCollectablesActive++;
		mCollectableForcePlay = isFromSlug;
	}
	
	public void OnAmmoCollected()
	{
		mNumCollectablesActive--;
		mCollectableForceCleanup = true;
		
		PlayClip(mAmmoSource, AmmoCollected, false);
	}
	
	public void OnAmmoMissed()
	{
		mNumCollectablesActive--;
	}
	
	/// <summary>
	/// Mystery boxes use the same counting as keys.
	/// </summary>
	public void OnMysteryBoxHasAppeared(bool isFromSlug)
	{
		mNumCollectablesActive++;
		mCollectableForcePlay = isFromSlug;
	}
	
	public void OnMysteryBoxCollected()
	{
		mNumCollectablesActive--;
		mCollectableForceCleanup = true;
		PlayClip(mMysteryBoxSource, MysteryBoxCollected, false);
	}
	
	public void OnMysteryBoxMissed()
	{
		mNumCollectablesActive--;
	}
	
	/// <summary>
	/// Jump and landing share one source, so a landing cuts off the jump sound.
	/// </summary>
	public void OnFishJump()
	{
		PlayClip(mFishSource, FishJump, false);
	}
	
	public void OnFishLand()
	{
		PlayClip(mFishSource, FishLand.RandomItem(), false);
	}
	
	public void OnSlingshotFired(bool hasAmmo)
	{
		PlayClip(mSwitchSlingshotSource, hasAmmo ? SlingshotFired : SlingshotFiredNoAmmo, false);
	}
	
	/// <summary>
	/// Reads the Switch's floor type without a null check, so it needs the GameController's Switch
	/// to be present.
	/// </summary>
	public void OnTouchDown()
	{
		StopClip(mSwitchFlyingSource);
		PlayClip(mSwitchLandingSource, Singleton<GameController>.Instance.Switch.Fhc.FloorType == GameController.FloorTypes.Wood ?
									   SwitchLandingOnWood.RandomItem(): SwitchLandingOnGround.RandomItem(),					   
									   false);
	}
	
	public void OnLightHoopUsed()
	{
		// The hoop sound plays now and a random cheer plays on its own source 0.4 s later.
		mLightHoopSource.clip = LightHoopUsed;
		mLightHoopSource.loop = false;
		mLightHoopSource.Play();
		
		mLightHoopCheerSource.clip = LightHoopCheer.RandomItem();
		mLightHoopCheerSource.loop = false;
		mLightHoopCheerSource.PlayDelayed(0.4f);
		
		PlayClip(mKiteCollectedSource, KiteCollected, false);
		PlayClip(mKiteCollectedSource, KiteCollected, false);
	}
	
	/// <summary>
	/// The friends voice plays now, and the named cage coroutine runs the unlock sequence, which
	/// level end, restart and the extra-life path can cancel by name.
	/// </summary>
	public void OnFriendsSaved()
	{
		PlayClip(mFriendsSource, FriendsSaved.RandomItem(), false);
		StartCoroutine("OnCageOpening");
	}
	
	/// <summary>
	/// Held back while the rescue sequence or the kite sound is playing, so the sounds do not
	/// overlap.
	/// </summary>
	public void OnNewRank()
	{
		if (!mFriendsSource.isPlaying && !mCageSource.isPlaying && !mKiteCollectedSource.isPlaying)
			PlayClip(mNewRankSource, NewRank, false);
	}
	
	/// <summary>
	/// Held back while the rescue sequence or the new-rank sound is playing.
	/// </summary>
	public void OnKiteCollected()
	{
		if (!mFriendsSource.isPlaying && !mCageSource.isPlaying && !mNewRankSource.isPlaying)
			PlayClip(mKiteCollectedSource, KiteCollected, false);
	}
	
	/// <summary>
	/// Waits the full length of the unlocking clip, then starts the opened and opening sounds
	/// together on the friends and cage sources.
	/// </summary>
	private IEnumerator OnCageOpening()
	{
		PlayClip(mCageSource, CageUnlocking, false);
		yield return new WaitForSeconds(mCageSource.clip.length);
		PlayClip(mFriendsSource, CageOpened, false);
		PlayClip(mCageSource, CageOpening, false);
	}
	
	public void OnFriendsIgnored()
	{
		PlayClip(mFriendsSource, FriendsIgnored.RandomItem(), false);
	}
	
	/// <summary>
	/// The mantis snigger plays one time in three.
	/// </summary>
	public void OnRockTrapTiggered()
	{
		if (Random.Range(0, 3) == 0)
		{
			PlayClip(mPrayingMantisSource, PrayingMantisSnigger.GetClip(), false);
		}
	}
	
	public void OnRockTrapMantisSwipe()
	{
		PlayClip(mRockTrapSource, RockTrapCuttingRope, false);
	}
	
	public void OnRockTrapCut()
	{
		PlayClip(mRockTrapSource, RockTrapRopeCut, false);
	}
	
	public void OnRockTrapSplash()
	{
		PlayClip(mRockTrapSource, RockTrapBoulderSplash.RandomItem(), false);
	}
	
	/// <summary>
	/// The first hornet loops on enemy slot 0; on Halloween a witch laugh plays as well.
	/// </summary>
	public void OnHornetAppeared()
	{
		PlayClip(mBaddieSource[0], HornetFlyingLoop, true);
		
		if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
		{
			PlayClip(mWitchLaughterSource, WitchLaughter, false);
		}
	}
	
	/// <summary>
	/// The second hornet uses slot 1, so two hornets can loop at once.
	/// </summary>
	public void OnHornet2Appeared()
	{
		PlayClip(mBaddieSource[1], HornetFlyingLoop, true);
		
		if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
		{
			PlayClip(mWitchLaughterSource, WitchLaughter, false);
		}
	}
	
	public void OnRedHornetAppeared()
	{
		PlayClip(mBaddieSource[0], RedHornetFlyingLoop, true);
	}
	
	/// <summary>
	/// The hit sting replaces the loop on slot 0, the loop starts again on slot 1 after 0.5 s, and
	/// feedback plays on voice slot 0 after 0.1 s. Because the loop has moved to slot 1, the death
	/// and miss handlers check slot 1's clip before stopping it.
	/// </summary>
	public void OnRedHornetHit()
	{
		PlayClip(mBaddieSource[0], RedHornetHit, false);
		PlayClip(mBaddieSource[1], RedHornetFlyingLoop, true, 0.5f);
		PlayClip(mBaddieVoiceSource[0], RedHornetHitFeedback.RandomItem(), false, 0.1f);
	}
	
	public void OnRedHornetCharge()
	{
		// Takes a random clip from the HornetDeathVoice list and plays it on voice slot 1.
		PlayClip(mBaddieVoiceSource[1], HornetDeathVoice.RandomItem(), false);
	}
	
	/// <summary>
	/// Stops slot 1 only when it carries the red hornet loop, so a second enemy on that slot keeps
	/// playing. A taunt follows one time in three.
	/// </summary>
	public void OnHornetDeath()
	{
		if (mBaddieSource[1].clip == RedHornetFlyingLoop)
			StopClip(mBaddieSource[1]);
		
		PlayClip(mBaddieVoiceSource[0], HornetDeathVoice.RandomItem(), false);
		PlayClip(mBaddieDeathSource, HornetDeath, false);
		
		if (Random.Range(0, 3) == 0)
		{
			PlayClip(mSwitchVoiceSource, SwitchTauntVoice.RandomItem(), false);
		}
	}
	
	/// <summary>
	/// Death of the second hornet, using voice slot 1 and the same one-in-three taunt.
	/// </summary>
	public void OnHornet2Death()
	{
		PlayClip(mBaddieVoiceSource[1], HornetDeathVoice.RandomItem(), false);
		PlayClip(mBaddieDeathSource, HornetDeath, false);
		
		if (Random.Range(0, 3) == 0)
		{
			PlayClip(mSwitchVoiceSource, SwitchTauntVoice.RandomItem(), false);
		}
	}
	
	public void OnSlugAppeared()
	{
		PlayClip(mBaddieSource[0], SlugIdle, true);
	}
	
	public void OnSlugAttack()
	{
		PlayClip(mBaddieVoiceSource[0], SlugAttack, false);
	}
	
	/// <summary>
	/// Stops the idle loop on slot 0. Random.Range(0, 5) gives a one-in-five taunt.
	/// </summary>
	public void OnSlugDeath()
	{
		StopClip(mBaddieSource[0]);
		PlayClip(mBaddieVoiceSource[0], SlugDeathVoice.RandomItem(), false);
		PlayClip(mBaddieDeathSource, SlugDeath, false);
		
		if (Random.Range(0, 5) == 0)
		{
			PlayClip(mSwitchVoiceSource, SwitchTauntVoice.RandomItem(), false);
		}
	}
	
	public void OnSpiderAppeared()
	{
		PlayClip(mBaddieSource[0], SpiderWalk, true);
	}
	
	/// <summary>
	/// The dangle loops on slot 0 while a single giggle plays on slot 1.
	/// </summary>
	public void OnHangingSpiderAppeared()
	{
		PlayClip(mBaddieSource[0], SpiderDangle, true);
		PlayClip(mBaddieSource[1], SpiderGiggles.RandomItem(), false);
	}
	
	public void OnHangingSpiderWebSnap()
	{
		PlayClip(mBaddieSource[0], SpiderWebSnap, false);
	}
	
	public void OnSpiderStopped()
	{
		StopClip(mBaddieSource[0]);
	}
	
	/// <summary>
	/// The landing sound plays on slot 1 so it does not cut the walk loop, which starts on slot 0
	/// if the spider walks.
	/// </summary>
	public void OnSpiderFallingHasLanded(bool isFloorWood, bool doesWalk)
	{
		var landing = isFloorWood ? SpiderFallingLandingsWood.RandomItem() : SpiderFallingLandingsOther.RandomItem();
		
		PlayClip(mBaddieSource[1], landing, false);
		
		if (doesWalk)
		{
			OnSpiderAppeared();	
		}
	}
	
	public void OnSpiderDeath()
	{
		PlayClip(mBaddieVoiceSource[0], SpiderDeathVoice.RandomItem(), false);
		PlayClip(mBaddieDeathSource, SpiderDeath, false);
		
		if (Random.Range(0, 3) == 0)
		{
			PlayClip(mSwitchVoiceSource, SwitchTauntVoice.RandomItem(), false);
		}
	}
	
	/// <summary>
	/// Same slot 1 check as OnHornetDeath, then stops slot 0.
	/// </summary>
	public void OnBaddieMissed()
	{
		if (mBaddieSource[1].clip == RedHornetFlyingLoop)
			StopClip(mBaddieSource[1]);
		
		StopClip(mBaddieSource[0]);
	}
	
	public void OnBaddie2Missed()
	{
		StopClip(mBaddieSource[1]);
	}
	
	public void OnButtonPressed()
	{
		PlayClip(mGUISource, ButtonPressed, false);
	}
	
	/// <summary>
	/// Stops the effects, which clears their flags, and disables the low-pass filter, saving its
	/// state. Music is routed around listener effects. The music counts as audible if it is playing
	/// and either at the exact ceiling or fading in. It is restarted if it is not playing or holds
	/// another clip, such as the level-finished clip; otherwise it fades back in.
	/// </summary>
	public void OnCreditsPressed()
	{
		ModifyMainGameSFX(ModifyType.Stop);
		
		CacheAndDisableLowPassFilter();
		
		mCachedBackgroundMusicBypassSetting = mBackgroundMusicSource.bypassListenerEffects;
		mBackgroundMusicSource.bypassListenerEffects = true;
		mCachedBackgroundMusicWasPlaying = (mBackgroundMusicSource.volume == kMaxBackgroundMusicVolume || mBackgroundMusicFadingIn) && mBackgroundMusicSource.isPlaying;
		
		if (!mBackgroundMusicSource.isPlaying || mBackgroundMusicSource.clip != BackgroundMusic.GetClip())
		{
			PlayBackgroundMusic();
		}
		else
		{
			StopCoroutine("FadeBackgroundMusicOut");
			StartCoroutine("FadeBackgroundMusicIn");
		}
	}
	
	/// <summary>
	/// Restores the filter and the music routing, and fades the music out if it was not audible
	/// before the credits. The Play call replays only sources flagged by a Pause after the credits
	/// began, since OnCreditsPressed cleared the earlier flags.
	/// </summary>
	public void OnCreditsFinished()
	{
		RestoreLowPassFilter();
		
		mBackgroundMusicSource.bypassListenerEffects = mCachedBackgroundMusicBypassSetting;
		
		if (!mCachedBackgroundMusicWasPlaying)
		{
			StopCoroutine("FadeBackgroundMusicIn");
			mBackgroundMusicFadingIn = false;
			StartCoroutine("FadeBackgroundMusicOut");
		}
		
		ModifyMainGameSFX(ModifyType.Play);
	}
	
	/// <summary>
	/// Mutes only by volume, so enemy loops keep running and are audible again when the tutorial
	/// finishes.
	/// </summary>
	public void OnShootTutorialStarted()
	{
		for (int i = 0; i < 2; ++i)
			mBaddieSource[i].volume = 0.0f;
	}
	
	public void OnShootTutorialFinished()
	{
		for (int i = 0; i < 2; ++i)
			mBaddieSource[i].volume = 1.0f;
	}
	
	/// <summary>
	/// The cheer is delayed 0.4 s through PlayClip's delay argument, the same gap as the light hoop
	/// cheer.
	/// </summary>
	public void OnSpeedBoostActivated()
	{
		PlayClip(mSpeedBoostSource, SpeedBoostActivated, false);
		PlayClip(mLightHoopCheerSource, LightHoopCheer.RandomItem(), false, 0.4f);
	}
	
	/// <summary>
	/// The rain loops until OnRainStopped; its source is in the main list, so it pauses with the
	/// game.
	/// </summary>
	public void OnRainStarted()
	{
		mRainSource.clip = Rain;
		mRainSource.loop = true;
		mRainSource.Play();
	}
	
	public void OnRainStopped()
	{
		mRainSource.Stop();
	}
	
	/// <summary>
	/// Skipped in the MysteryBox state. StateManager.Instance is used without a null check.
	/// </summary>
	public void OnThunderActivated()
	{
		if (Singleton<StateManager>.Instance.State != StateManager.States.MysteryBox)
		{
			mThunderSource.clip = Thunder.RandomItem();
			mThunderSource.loop = false;
			mThunderSource.Play();
		}
	}
	
	/// <summary>
	/// The bats loop until OnBatsDisappeared.
	/// </summary>
	public void OnBatsAppeared()
	{
		mBatsSource.clip = Bats;
		mBatsSource.loop = true;
		mBatsSource.Play();
	}
	
	public void OnBatsDisappeared()
	{
		mBatsSource.Stop();
	}
	
	/// <summary>
	/// The heartbeat plays once. Its source is in neither list, so game pause does not affect it.
	/// </summary>
	public void OnExtraLifeOptionStart()
	{
		PlayClip(mExtraLifeOptionSource, ExtraLifeHeartBeat, false);
	}
	
	public void OnExtraLifeOptionEnd()
	{
		StopClip(mExtraLifeOptionSource);
	}
	
	/// <summary>
	/// Fades the main music out and pauses the main effects, snapshotting them and setting mState
	/// to Pause, which also mutes the sparkle. Both filters are disabled with their states saved.
	/// The scene music starts from its beginning at volume 0 and fades in. OnExitingMysteryBoxScene
	/// reverses each step.
	/// </summary>
	public void OnEnteringMysteryBoxScene()
	{
		StopCoroutine("FadeBackgroundMusicIn");
		StartCoroutine("FadeBackgroundMusicOut");
		
		ModifyMainGameSFX(ModifyType.Pause);
		
		CacheAndDisableLowPassFilter();		
		CacheAndDisableReverbFilter();
		
		mMysteryBoxSceneMusicSource.volume = 0.0f;
		mMysteryBoxSceneMusicSource.time = 0.0f;
		PlayClip(mMysteryBoxSceneMusicSource, MysteryBoxMusicLoop.GetClip(), true);
		
		StopCoroutine("FadeMysteryBoxSceneMusicOut");
		StartCoroutine("FadeMysteryBoxSceneMusicIn");
	}
	
	/// <summary>
	/// Fades the main music back in, replays the effects snapshotted on entry, restores both
	/// filters and fades the scene music out.
	/// </summary>
	public void OnExitingMysteryBoxScene()
	{
		StopCoroutine("FadeBackgroundMusicOut");
		StartCoroutine("FadeBackgroundMusicIn");
		
		ModifyMainGameSFX(ModifyType.Play);
		
		RestoreLowPassFilter();
		RestoreReverbFilter();
		
		StopCoroutine("FadeMysteryBoxSceneMusicIn");
		StartCoroutine("FadeMysteryBoxSceneMusicOut");
	}
	
	public void OnMysteryBoxWhooshOn()
	{
		// PlayOneShot plays on top of whatever the source is already sounding and does not change
		// its clip.
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxWhooshOn);
	}
	
	public void OnMysteryBoxWhooshOff()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxWhooshOff);
	}
	
	/// <summary>
	/// Returns the clip length in seconds so the caller can time the next step of the box sequence;
	/// the other box sounds below do the same.
	/// </summary>
	public float OnMysteryBoxWindUp()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxWindUp);
		return MysteryBoxWindUp.length;
	}
	
	public float OnMysteryBoxOpen()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxOpen);
		return MysteryBoxOpen.length;
	}
	
	public float OnMysteryBoxSpring()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxSpring);
		return MysteryBoxSpring.length;
	}
	
	public float OnMysteryBoxPrizeNormal()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxPrizeNormal);
		return MysteryBoxPrizeNormal.length;
	}

	public float OnMysteryBoxPrizeNothing()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxPrizeNothing);
		return MysteryBoxPrizeNothing.length;
	}

	public float OnMysteryBoxPrizeJackpot()
	{
		mMysteryBoxSceneSource.PlayOneShot(MysteryBoxPrizeJackpot);
		return MysteryBoxPrizeJackpot.length;
	}
	
	public void OnMysteryBoxTrade()
	{
		// Uses PlayClip, so unlike the one-shots it replaces the source's assigned clip.
		PlayClip(mMysteryBoxSceneSource, MysteryBoxTrade, false);
	}
	
	#endregion
	
	#region Sub Classes
	
	/// <summary>
	/// Inspector-set trio of clips for one sound. A holiday variant is used only when it is
	/// assigned and that holiday is active; in every other case the Normal clip is used.
	/// </summary>
	[System.Serializable]
	public class HolidayAudioResource
	{
		public AudioClip NormalClip;
		public AudioClip HalloweenClip;
		public AudioClip ChristmasClip;
		
		public AudioClip GetClip()
		{
			// Halloween is checked first. An unassigned holiday clip falls back to NormalClip.
			if (HalloweenClip && Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
			{
				return HalloweenClip;
			}
			else if (ChristmasClip && Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas)
			{
				return ChristmasClip;
			}
			else
			{
				return NormalClip;
			}
		}
	}
	
	/// <summary>
	/// Clip lists for the same holiday choice as HolidayAudioResource, picking randomly within the
	/// chosen list.
	/// </summary>
	[System.Serializable]
	public class HolidayAudioResourceList
	{
		public List<AudioClip> NormalClips;
		public List<AudioClip> HalloweenClips;
		public List<AudioClip> ChristmasClips;
		
		public AudioClip GetClip()
		{
			// A holiday list is used only when it is non-null and non-empty; otherwise a random
			// Normal clip is returned.
			if (HalloweenClips != null && HalloweenClips.Count > 0 &&
				Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
		    {
		        return HalloweenClips.RandomItem();
		    }
		    else if (ChristmasClips != null && ChristmasClips.Count > 0 &&
				     Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas)
		    {
		        return ChristmasClips.RandomItem();
		    }
		    else
		    {
		        return NormalClips.RandomItem();
		    }
		}
		
		/// <summary>
		/// Unlike GetClip, returns the holiday's list even when it is null or empty, without
		/// falling back to NormalClips.
		/// </summary>
		public List<AudioClip> GetClips()
		{
			if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
			{
		        return HalloweenClips;
		    }
		    else if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas)
		    {
		        return ChristmasClips;
		    }
		    else
		    {
		        return NormalClips;
		    }
		}
	}
	
	#endregion
}
