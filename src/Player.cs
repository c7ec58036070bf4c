/*
 * Runs the player character as a coroutine state machine. NextState starts one coroutine per
 * State; each loops while m_state keeps its value and m_isAlive holds, then calls NextState again
 * to start the coroutine for whatever SetState chose in the meantime. TouchListener turns input
 * into takeoff, ascent, glide or aiming. Fly and Run move the character each frame and write
 * transform.position only while the game is unpaused. GetTriggerEnter handles pickups and hazards.
 * DeadState either spends an extra life through ContinueAfterDying or moves the StateManager to
 * the continue, mystery-box or game-over screen, and Reset must run before any state coroutine
 * starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake registers this instance as GameController.Switch, so the scene is expected to hold one
/// player.
/// </summary>
public class Player : CachedBehaviour {
	/// <summary>
	/// Input kinds passed to TouchListener: None is a release, Move holds to fly and Shoot starts
	/// aiming; Aim has no branch there.
	/// </summary>
	public enum ButtonTypes {
		None,
		Move,
		Aim,
		Shoot
	}
	/// <summary>
	/// Values passed to GameController.ReportDeath. GetTriggerEnter maps collider tags to them, and
	/// Update picks CaveWater or Water by level theme.
	/// </summary>
	public enum DeathTypes {
		None,
		RedHornet,
		Hornet,
		Slug,
		Spider,
		HangingSpider,
		RockTraps,
		CaveSpikes,
		Slime,
		CaveWater,
		Water,
		FallingSpider
	}
	public enum Mood {
		Happy,
		Scared,
		Dying
	}
	/// <summary>
	/// Each value has a matching coroutine that NextState starts.
	/// </summary>
	public enum State {
		LevelStart,
		Running,
		Flying,
		Flourish,
		Dead
	}
	/// <summary>
	/// Seconds of protection that SetInvincible grants; it is also the divisor that scales the
	/// flash interval in UpdateCannotBeHarmedEffect.
	/// </summary>
	const float TIME_TO_STAY_UNHARMED = 4f;
	/// <summary>
	/// Ammo added per unit of AmmoReward in Reset, and the minimum ammo ContinueAfterDying leaves
	/// after a revive.
	/// </summary>
	const int MYSTERY_BOX_AMMO_PER_CHEST = 10;
	/// <summary>
	/// Shortest flash interval while protected; LevelStartState also uses it as the cross-fade time
	/// for the kite release.
	/// </summary>
	const float MIN_CANNOT_BE_HARMED_FLASH_TIME = 0.2f;
	/// <summary>
	/// Rate at which the flash countdown drains, relative to frame time.
	/// </summary>
	const float FLASH_SPEED_MULTIPLIER = 3f;

	/// <summary>
	/// X where the player is placed on reset and respawn, and the value m_actualXDiff settles back
	/// to after ReduceSpeed.
	/// </summary>
	public float XPosInfrontOfCamera = 100;

	/// <summary>
	/// When set, hazard triggers and water skip death entirely, including the death report and the
	/// stats.
	/// </summary>
	public bool IsInvincible;
	/// <summary>
	/// Lets aiming start with zero ammo and stops ShootWhenReady from spending ammo.
	/// </summary>
	public bool UnlimitedAmmo;
	public float TakeoffTime;

	/// <summary>
	/// Set by StartTakeoff and read once by FlyingState to pick the TakeOff clip and the starting
	/// velocity; FlyingState then clears it.
	/// </summary>
	bool m_takingOff;
	/// <summary>
	/// True from DeadState until ContinueAfterDying. IsAlive returns its negation, and Fly ignores
	/// held input while it is set.
	/// </summary>
	bool m_dying;
	/// <summary>
	/// Chooses the water death effect in DeadState.
	/// </summary>
	bool waterDeath;

	public ParticleSystem tailTrailParticle;
	public ParticleSystem TurboTailTrailParticle;
	
	/// <summary>
	/// Pooled bullet parented to the catapult bone between StartAiming and the release in
	/// ShootWhenReady. While it is non-null no new shot can start, and Reset returns it to the
	/// pool.
	/// </summary>
	Bullet mHeldBullet;
	
	int _CurrentAmmo = 0;
  
	[HideInInspector]
	public int CurrentAmmo { 
		get { 
			return _CurrentAmmo; 
		} 
		set {
			_CurrentAmmo = Mathf.Clamp(value, 0, 99);
			if (_CurrentAmmo >= 99)
			{
				AchievementsManager.sHasCollectedMaxAmmo = true;
			}
		}
	}
  
	public bool IsHoldingBullet { get; private set; }
	
	/// <summary>
	/// Y sampled each Run frame for the liftoff check.
	/// </summary>
	float m_switchHeight;
	
	public SkinnedMeshRenderer smr;
	public MeshRenderer HatRenderer;

	/// <summary>
	/// Current x of the player, used by Fly and Run. ReduceSpeed eases it back toward
	/// XPosInfrontOfCamera, and SetXDiff lets other code move it.
	/// </summary>
	float m_actualXDiff = 100;
	/// <summary>
	/// Reset recreates this timer with Random.Range over ints, which gives 1, 2 or 3.
	/// </summary>
	Timer m_blinkTimer;

	public Transform mSwitchCatapultBoneTransform;
	
	/// <summary>
	/// Objects GetTriggerEnter has already handled, so a collider acts only once. Update prunes
	/// destroyed entries, a non-continue Reset clears the list, and RemoveCollidingObject re-arms a
	/// single object.
	/// </summary>
	readonly List<GameObject> m_collidingObjects = new List<GameObject>();

	public float CloseToGroundDetection = 70;

	public Transform m_neckBone;
	public Transform mPelvisBone;
	
	bool m_pickingUpOrb;
	
	/// <summary>
	/// Velocity forced while falling without input at or below y 0.
	/// </summary>
	public Vector3 LandingVelocity = new Vector3(0, -2, 0);
	/// <summary>
	/// Base acceleration applied on every Fly frame.
	/// </summary>
	public Vector3 GravityWeight = new Vector3(0, -500, 0);
	
	/// <summary>
	/// Upward acceleration at the start of a press, eased toward NormalAcceleration over
	/// TakeoffTime; it also seeds the velocity in DoBigTakeOff and FlyingState.
	/// </summary>
	public Vector3 TakeoffAcceleration = new Vector3(0, 1000, 0);
	public float BigTakeOffTime = 1f;
	
	public Vector3 NormalAcceleration = new Vector3(0, 1000, 0);
	/// <summary>
	/// Only the y component moves the player; x comes from m_actualXDiff.
	/// </summary>
	Vector3 Velocity = Vector3.zero;
	/// <summary>
	/// Reference state for Vector3.SmoothDamp in Fly. Ascend zeroes it so every new press replays
	/// the takeoff boost.
	/// </summary>
	Vector3 m_takeoffVelocity = Vector3.zero;
	
	/// <summary>
	/// Per-component bounds applied after each velocity integration; the defaults leave velocity
	/// effectively unbounded.
	/// </summary>
	public Vector3 MinVelocity = new Vector3(-9999999, -9999999, -9999999);
	public Vector3 MaxVelocity = new Vector3(9999999, 9999999, 9999999);
	/// <summary>
	/// Position computed for the current frame; Fly and Run copy it to the transform only when the
	/// game is unpaused.
	/// </summary>
	Vector3 m_updatedPos = new Vector3(0, 0, 100);

	/// <summary>
	/// Scratch buffer for GetParticles/SetParticles; a trail with more than 1000 live particles has
	/// only the first 1000 edited.
	/// </summary>
	readonly ParticleSystem.Particle[] mTailParticles = new ParticleSystem.Particle[1000];
	
	/// <summary>
	/// Gates Update, trigger handling and every state loop; false from DeadState until
	/// ContinueAfterDying.
	/// </summary>
	bool m_isAlive = true;
	
	public int StartingAmmo = 10;
	
	/// <summary>
	/// Awake adds the floor height once, and Run switches to Flying when y reaches this value.
	/// </summary>
	public int m_minFlyHeight = 20;
	
	/// <summary>
	/// Off-screen parking spot for the turbo trail while it is hidden.
	/// </summary>
	readonly Vector3 kTurboParticlesOffscreenPos = new Vector3(-10000, -10000, 0);
	Vector3 mTurboParticlesOriginalPos;

	float mTimeBetweenSteps = 0.3f;
	public float TimeBetweenSteps
	{
		get 
		{
			float trackSpeedMinusBase = Singleton<GameController>.Instance.TrackSpeed - 280f;
			float percentage = trackSpeedMinusBase * 100f / (Singleton<GameController>.Instance.TrackSpeedMaximum - 280f);

			return mTimeBetweenSteps - (0.0015f * percentage);
		}
	}

	bool mHasKey;
	
	bool mIsShooting;
	/// <summary>
	/// Tap position stored when a shot starts and later passed to Bullet.Fire.
	/// </summary>
	Vector3 mLastTapPosition = Vector3.zero;
	
	/// <summary>
	/// Playback speed of the aim clips; it also divides the wait before the bullet is released.
	/// </summary>
	[Range(1, 10)]
	public float AimAnimationSpeed = 1;
	
	public float m_particleStartSize = 2;
	public float m_particlesMaxSize = 60;
	public float m_particleSizeIncrease = 1;
	
	public Player.DeathTypes LastDeathType;

	/// <summary>
	/// Clearing the key hides the HUD key icon; setting it to true changes only the field.
	/// </summary>
	public bool HasKey
	{
		get 
		{
			return mHasKey;
		}
		set 
		{
			if(Singleton<HUD>.Instance != null && !value) {
				Singleton<HUD>.Instance.Key.SetActive(false);
			}
			
			mHasKey = value;
		}
	}

	public Vector3 Position
	{
		get
		{
			return transform.position;
		}
		set
		{
			transform.position = value;
		}
	}
	
	/// <summary>
	/// Reads local Euler angles and writes local rotation, so values are relative to the parent.
	/// </summary>
	public Vector3 Rotation
	{
		get
		{
			return transform.localEulerAngles;
		}
		set
		{
			transform.localRotation = Quaternion.Euler(value);
		}
	}
	
	public Vector3 NeckPosition
	{
		get
		{
			return m_neckBone.transform.position;
		}
	}
	
	public Vector3 PelvisPostion
	{
		get
		{
			return mPelvisBone.transform.position;
		}
	}

	
	/// <summary>
	/// SetState changes this field, and the running state coroutine notices the change at its next
	/// loop check.
	/// </summary>
	public State m_state;
	/// <summary>
	/// Previous state, recorded by SetState and swapped back by SetLastState.
	/// </summary>
	public State m_lastState { get; private set; }
	public Mood m_mood;

	/// <summary>
	/// True while ReduceSpeed is pulling the player back toward XPosInfrontOfCamera.
	/// </summary>
	public bool CameraCatchUp = false;
	
	public Shadow Shadow;

	public FloorHeightController Fhc;
	
	/// <summary>
	/// While set, Update forces IsUserHoldingToFly on until BigTakeOffTime seconds pass, and a
	/// release touch does not start the glide.
	/// </summary>
	bool mDoBigTakeOff = false;
	float mBigTakeOffTimer = 0f;
	
	public PlayerScore ScoreEffects;

	public SwitchKite Kite;

	/// <summary>
	/// Ensures the kite is released only once inside the LevelStartState loop.
	/// </summary>
	bool mReleasedKite = false;

	public ParticleSystem GlowParticleEffect = null;
	public ParticleSystem GlitterParticleEffect = null;

	/// <summary>
	/// Seconds at level start before the held kite is released.
	/// </summary>
	public float HoldKiteLength = 8f;

	/// <summary>
	/// Time.time until which the post-revive protection lasts; CannotBeHarmed compares against it.
	/// </summary>
	float mStopTimeForCannotBeHarmed = 0f;
	/// <summary>
	/// Countdown until the next visibility toggle while protected.
	/// </summary>
	float mFlashTimeForCannotBeHarmed = 0f;
	/// <summary>
	/// True means the normal shaders are shown and false means the transparent ones are.
	/// </summary>
	bool mFlashStateForCannotBeHarmed = true;
	/// <summary>
	/// Original shaders of the two skinned-mesh materials, captured in Awake so flashing can
	/// restore them.
	/// </summary>
	Shader[] mSmrShaderHold = new Shader[2];
	Shader mTransparentShader = null;
	Shader mTransparentDiffuseShader = null;

	GameObject mDeathEffect;

	public void Awake()
	{
		// These subscriptions are removed in OnDestroy, so event sources keep no reference to a
		// destroyed player.
		EventsEngine.OnLevelRestarted += OnLevelRestarted;

		EventsEngine.OnGamePaused += OnGamePaused;
		EventsEngine.OnGameResumed += OnGameResumed;
		
		m_state = State.LevelStart;
		
		// The liftoff threshold is made relative to the floor height once, here; later floor
		// changes do not update it.
		m_minFlyHeight += (int)Fhc.CurrentFloorHeight;

		// Captured before any flash runs. Because sharedMaterials are edited later, the flash also
		// affects every renderer that shares these materials.
		mSmrShaderHold[0] = smr.renderer.sharedMaterials[0].shader;
		mSmrShaderHold[1] = smr.renderer.sharedMaterials[1].shader;

        mTransparentShader = Shader.Find("Unlit/Transparent Colored");
		mTransparentDiffuseShader = Shader.Find("Transparent/Diffuse");

		// Saved so SetTurboTrail can bring the trail back after it has been parked off-screen.
		mTurboParticlesOriginalPos = TurboTailTrailParticle.transform.localPosition;

		Singleton<GameController>.Instance.Switch = this;
	}
	
	void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
		
		EventsEngine.OnGamePaused -= OnGamePaused;
		EventsEngine.OnGameResumed -= OnGameResumed;
	}

	public void Start()
	{
		// Kite is fetched before Reset, because Reset and LevelStartState use it.
		Kite = Singleton<GameController>.Instance.SwitchKite;

		Reset(false);
	}
	
	/// <summary>
	/// Restores a playable player and restarts the state coroutine for the current m_state. With
	/// fromContinue true, the position, the handled-collider list and the key are kept.
	/// </summary>
	public void Reset(bool fromContinue)
	{
		if(Kite)
		{
			Kite.gameObject.SetActive(false);
		}

		if(Shadow != null)
		{
			Shadow.gameObject.SetActive(true);
		}
		
		smr.enabled = true;
		if (HatRenderer != null)
		{
			HatRenderer.enabled = true;
		}
		mSwitchCatapultBoneTransform.renderer.enabled = true;
		
		// Stops the previous state loop, any pending ShootWhenReady and ReduceSpeed, so none of
		// them act on the reset player.
		StopAllCoroutines();
		
		tailTrailParticle.Clear();
		
		// Pending reward chests add ammo and are used up; for example, AmmoReward 2 with
		// StartingAmmo 10 gives 30.
		CurrentAmmo = (Singleton<GlobalGameVariables>.Instance.AmmoReward * MYSTERY_BOX_AMMO_PER_CHEST) + StartingAmmo;
		Singleton<GlobalGameVariables>.Instance.AmmoReward = 0;
		
		mIsShooting = false;
		
		// A bullet held mid-aim is returned to the pool, because its ShootWhenReady was stopped
		// above.
		if(mHeldBullet)
		{
			GOPool.Instance.Push(mHeldBullet.gameObject);
			mHeldBullet = null;
		}

		mDoBigTakeOff = false;
		mBigTakeOffTimer = 0;
		
		if(!fromContinue)
		{
			Position = new Vector3(XPosInfrontOfCamera, Fhc.CurrentFloorHeight, Singleton<LevelController>.Instance.Gameplay.From);
			m_updatedPos = Position;
			m_collidingObjects.Clear();
			
			HasKey = false;
		}
			
		StartAnims();
		
		m_blinkTimer = new Timer(Random.Range(1, 4));

		m_isAlive = true;
		m_dying = false;
		m_takingOff = false;

		m_actualXDiff = XPosInfrontOfCamera;
		waterDeath = false;
		IsHoldingBullet = false;
		
		m_pickingUpOrb = false;
		
		mLastTapPosition = Vector3.zero;
		
		mStopTimeForCannotBeHarmed = 0f;
		mFlashTimeForCannotBeHarmed = 0f;
		mFlashStateForCannotBeHarmed = true;

		CameraCatchUp = false;

		if(tailTrailParticle != null)
		{
			tailTrailParticle.Stop(true);
		}
		
		if(GlowParticleEffect != null)
		{
			GlowParticleEffect.Play();
		}
        
		if(GlitterParticleEffect != null)
		{
			GlitterParticleEffect.Play();
		}

        if (TurboTailTrailParticle != null)
       	{
       		TurboTailTrailParticle.Clear();
       		TurboTailTrailParticle.Stop(true);
       	}
		
		// Floor type follows the first active level piece: a green floor means grass and anything
		// else means dust.
		if(Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.Floor == FloorType.Grass)
		{
			Fhc.FloorType = GameController.FloorTypes.Grass;
		}
		else
		{
			Fhc.FloorType = GameController.FloorTypes.Dust;
		}
		
		m_lastState = m_state;

		// Starts the coroutine for the state set before Reset, for example Flying when called from
		// ContinueAfterDying.
		NextState();
	}
	
	/// <summary>
	/// Starts an upward launch that Update holds for BigTakeOffTime seconds. With a fixed step of
	/// 0.02, the default TakeoffAcceleration gives an initial y velocity of 20.
	/// </summary>
	public void DoBigTakeOff()
	{
		mDoBigTakeOff = true;
		Velocity = TakeoffAcceleration * Time.fixedDeltaTime;
		IsUserHoldingToFly = true;
		Ascend();
	}
	
	/// <summary>
	/// The same held launch used after a revive, but with a fixed 500 upward acceleration; at a
	/// 0.02 step that is a y velocity of 10.
	/// </summary>
	public void DoDiedAndUsedLifeTakeOff()
	{
		mDoBigTakeOff = true;
		
		Velocity = new Vector3(0, 500, 0) * Time.fixedDeltaTime;
		IsUserHoldingToFly = true;
		Ascend();
	}
	
	/// <summary>
	/// Integrates vertical motion for one frame, then applies the protected-hazard clamp, the
	/// ceiling rule and landing.
	/// </summary>
	void Fly()
	{
		m_updatedPos = transform.position;
		
		Vector3 acceleration = GravityWeight;
		
		bool descending = Velocity.y <= 0;

		// Without held input (or while dying) only gravity acts; falling at or below y 0 snaps to
		// LandingVelocity instead.
		if (m_dying || !IsUserHoldingToFly)
		{
			if (m_updatedPos.y <= 0 && descending)
			{
				Velocity = LandingVelocity;
			}
			else
			{
				Velocity = Velocity + (acceleration * Time.deltaTime);
				
				Velocity = Vector3.Min(Velocity, MaxVelocity);
				Velocity = Vector3.Max(Velocity, MinVelocity);	
			}
				
			m_updatedPos.y += Velocity.y * Time.deltaTime;
			m_updatedPos.x = m_actualXDiff;
		}
		else
		{
			// With input, gravity is offset by the takeoff boost easing toward NormalAcceleration.
			// With defaults, 1000 up minus 500 gravity is net +500, so a 0.016 s frame adds 8 to y
			// velocity.
			Vector3 takeoffAdjustment = Vector3.SmoothDamp(TakeoffAcceleration, NormalAcceleration, ref m_takeoffVelocity, TakeoffTime);
			acceleration = acceleration + takeoffAdjustment;
			
			// Skipped when time is frozen, as during the flight tutorial pause.
			if(Time.deltaTime != 0) 
			{
				Velocity = Velocity + (acceleration * Time.deltaTime);
				
				Velocity = Vector3.Min(Velocity, MaxVelocity);
				Velocity = Vector3.Max(Velocity, MinVelocity);
			}

			m_updatedPos.y += Velocity.y * Time.deltaTime;
			m_updatedPos.x = m_actualXDiff;
		}
		
		descending = Velocity.y <= 0;

		// During post-revive protection over water or spikes, y is clamped so the hazard cannot be
		// reached. The default band is DefaultFloorPos-1 to CeilingHeight+1.
		if (CannotBeHarmed() && (   Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water
		                         || Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Spikes))
		{
			float floorHeight = Singleton<GameController>.Instance.DefaultFloorPos - 1;
			float ceilingHeight = Singleton<GameController>.Instance.CeilingHeight + 1;
			
			if(Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Spikes)
			{
				RaycastHit hit;
				
				Vector3 bottomOfScreen = new Vector3(transform.position.x, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.5f, transform.position.z);
				
				// For spikes, rays on layer 15 from half the screen height find surfaces; the
				// floor becomes 40 above the hit below, and the ceiling 120 below the hit above.
				if(Physics.Raycast(bottomOfScreen, Vector3.down, out hit, 2000, 1 << 15))
				{
					floorHeight = hit.point.y + 40;
				}
				
				if(Physics.Raycast(bottomOfScreen, Vector3.up, out hit, 2000, 1 << 15))
				{
					ceilingHeight = hit.point.y - 120;
				}
			}
			
			m_updatedPos.y = Mathf.Clamp(m_updatedPos.y, floorHeight, ceilingHeight);
			
			// Near the clamped floor, vertical speed is zeroed so downward speed does not build
			// while pinned.
			if(m_updatedPos.y < floorHeight+5)
			{
				Velocity.y = 0;
			}
		}
		
		// Above the ceiling, upward speed is cancelled. Within 10 units the player snaps to the
		// ceiling; further above, it sinks at 400 units per second.
		if (m_updatedPos.y > Singleton<GameController>.Instance.CeilingHeight)
		{
			if (!descending)
			{
				Velocity.y = 0;
				Velocity.y = Mathf.Min(Velocity.y, MaxVelocity.y);
				Velocity.y = Mathf.Max(Velocity.y, MinVelocity.y);	
			}
			
			if(m_updatedPos.y < Singleton<GameController>.Instance.CeilingHeight+10)
			{
				m_updatedPos.y = Singleton<GameController>.Instance.CeilingHeight;
			}
			else
			{
				m_updatedPos.y -= 400 * Time.deltaTime;				
			}
		}
		else if (descending && m_state != State.Dead)
		{
			if(CannotBeHarmed() && (	Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water
		                         	|| Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Spikes))
			{
				//do nothing
			}
			else 
			{
				// Lands within 5 units of the floor. For example, with floor 20 and y 24, y snaps
				// to 20, the touchdown sound plays and the state becomes Running; the
				// protected-hazard case above skips this so the player keeps hovering.
				if(m_updatedPos.y < Fhc.CurrentFloorHeight+5)
				{
					Velocity.y = 0;
					m_updatedPos.y = Fhc.CurrentFloorHeight;
					Singleton<SoundManager>.Instance.OnTouchDown();
					SetState(State.Running);
				}
			}
		}

		if(Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.IsGamePaused == false) {
		  transform.position = m_updatedPos;
		}
	}
	
	/// <summary>
	/// Scales the run clip to track speed, then either hands over to Flying once y reaches
	/// m_minFlyHeight or pins the player to the floor at m_actualXDiff.
	/// </summary>
	void Run()
	{
		UpdateRunSpeed();
		
		m_switchHeight = transform.position.y;
		
		if (m_switchHeight >= m_minFlyHeight && m_state != State.Flying && m_state != State.Dead)
		{
			SetState(State.Flying);
		}
		else
		{
			m_updatedPos = new Vector3(m_actualXDiff, Fhc.CurrentFloorHeight, Singleton<LevelController>.Instance.Gameplay.From);
		}

		if(Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.IsGamePaused == false) {
		  transform.position = m_updatedPos;
		}
	}

	/// <summary>
	/// Nothing runs while dead or paused, which also freezes the big-takeoff timer and the
	/// protection flash.
	/// </summary>
	void Update()
	{
		if (!m_isAlive || Singleton<GameController>.Instance.IsGamePaused)
		{
			return;
		}
		
		Blink();
		UpdateCannotBeHarmedEffect();
		
		if ( m_collidingObjects != null )
		{
			// Destroyed objects compare equal to null in Unity, so this drops them from the
			// handled list.
			m_collidingObjects.RemoveAll( (GameObject item) => { return item == null; } );
		}
		
		if(Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water)
		{
			// Over water, reaching y 0 kills the player unless IsInvincible is set or the
			// post-revive protection is active.
			if (transform.position.y <= 0 && !IsInvincible && !CannotBeHarmed())
			{
				waterDeath = true;
				if(Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.TheCaves) {
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.CaveWater);
        } else {
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.Water);
        }
				
				Singleton<StatsController>.Instance.DeathByWaterTotal++;
        Singleton<StatsController>.Instance.DeathsTotal++;
				Singleton<SoundManager>.Instance.OnDeathByWater();
				SetState(State.Dead);
			}
		}

		// Keeps the launch held until BigTakeOffTime passes, then releases it and starts the glide
		// animation.
		if(mDoBigTakeOff)
		{
			mBigTakeOffTimer += Time.deltaTime;
			IsUserHoldingToFly = true;

			if(mBigTakeOffTimer >= BigTakeOffTime)
			{
				IsUserHoldingToFly = false;
				mDoBigTakeOff = false;
				mBigTakeOffTimer = 0;
				StartDescending();
			}
		}
	}

	void LateUpdate()
	{		
		if(Singleton<GameController>.Instance.IsGamePaused)
			return;
	
		// During a speed hoop the turbo trail is used, so the normal trail is left alone.
		if(!Singleton<GameController>.Instance.PerformingSpeedHoop)
		{
			UpdateTailTrail();
		}
	}
	
	/// <summary>
	/// Tunes the tail trail while flying or in a flourish, then rewrites particle velocities so the
	/// trail streams behind the player.
	/// </summary>
	void UpdateTailTrail()
	{
		if (m_state != State.Dead && m_state != State.Running && tailTrailParticle != null && tailTrailParticle.isPlaying)
		{
			bool performingFlourish = Singleton<GameController>.Instance.PerformingFlourish;
			
			float trackSpeed = Singleton<GameController>.Instance.TrackSpeed;
			float minVelocity = trackSpeed * 0.5f;
			
			if(!performingFlourish)
			{
				// Emission grows and lifetime shrinks with TrackSpeedIncrease; for example, an
				// increase of 2 gives 400 particles per second living 0.75 s.
				tailTrailParticle.emissionRate = 200f * Singleton<GameController>.Instance.TrackSpeedIncrease;
				
				tailTrailParticle.startLifetime = 1.5f / Singleton<GameController>.Instance.TrackSpeedIncrease;
			}
			else if(!IsAlive())
			{
				tailTrailParticle.emissionRate = 0f;
			}
			else
			{
				tailTrailParticle.emissionRate = 300f;
			}
			
			tailTrailParticle.GetParticles(mTailParticles);

			int numParticlesAlive = tailTrailParticle.particleCount;
			
			for (int i = 0; i < numParticlesAlive; i++)
			{
				if(!performingFlourish)
				{
					// Particle lifetime counts down, so a fresh particle moves at -trackSpeed and
					// one about to expire at half that. At track speed 400 that is -400 and -200.
					mTailParticles[i].velocity = new Vector3(Mathf.Lerp(-minVelocity, -trackSpeed, mTailParticles[i].lifetime / mTailParticles[i].startLifetime), 0, 0);
				}
				else if(!IsAlive())
				{
					// In a flourish, the trail freezes if the player is dying and otherwise drifts
					// left at 1 unit per second.
					mTailParticles[i].velocity = Vector3.zero;
				}
				else
				{
					mTailParticles[i].velocity = -Vector3.right;
				}
			}
			
			tailTrailParticle.SetParticles(mTailParticles, tailTrailParticle.particleCount);
		}
	}

	/// <summary>
	/// Switching on shows the turbo trail and hides glitter and glow. Switching off parks it
	/// off-screen and brings glitter and glow back unless BootLoader.sLowEnd is set while not
	/// running.
	/// </summary>
	public void SetTurboTrail(bool active)
	{
		if(active)
		{
			TurboTailTrailParticle.transform.localPosition = mTurboParticlesOriginalPos;
			TurboTailTrailParticle.Play(true);
			GlitterParticleEffect.Stop(true);
			GlowParticleEffect.Stop(true);
		}
		else
		{
			TurboTailTrailParticle.Stop(true);
		    TurboTailTrailParticle.Clear();
		    TurboTailTrailParticle.transform.localPosition = kTurboParticlesOffscreenPos;
		    
		    if(!BootLoader.sLowEnd || m_state == State.Running)
		    {
				GlitterParticleEffect.Play(true);
				GlowParticleEffect.Play(true);
			}
		}
	}

	public void MoveTo(float x)
	{
		MoveTo(x, transform.position.y);
	}
	
	/// <summary>
	/// The z coordinate is always taken from Gameplay.From, as in Run and Reset.
	/// </summary>
	public void MoveTo(float x, float y)
	{
		transform.position = new Vector3(x, y, Singleton<LevelController>.Instance.Gameplay.From);
	}
	
	public void TouchListener(bool bTouchHeld, ButtonTypes buttonType) {
		TouchListener(bTouchHeld, buttonType, Vector3.zero);
	}

	
	/// <summary>
	/// Input is ignored while dead, during a flourish, or outside the Game state.
	/// </summary>
	public void TouchListener(bool bTouchHeld, ButtonTypes buttonType, Vector3 tapPosition)
	{
		if (m_state == State.Dead || m_state == State.Flourish || Singleton<StateManager>.Instance.State != StateManager.States.Game)
		{
			return;
		}

		switch (buttonType)
		{
		case ButtonTypes.None:
		{
			// A release starts the glide animation unless a big takeoff is holding flight; the
			// hold flag is cleared in every case.
			if (m_state == State.Flying && !mDoBigTakeOff)
			{
				StartDescending();
			}
			
			IsUserHoldingToFly = false;
			break;
		}
		case ButtonTypes.Move:
		{
			// On the ground only a held press takes off; in the air any Move press re-ascends.
			if (m_state == State.Running)
			{
				if (bTouchHeld)
				{
					StartTakeoff();
					IsUserHoldingToFly = true;
				}
			}
			else if (m_state == State.Flying)
			{
				Ascend();						
				IsUserHoldingToFly = true;
			}
			break;
		}	
		case ButtonTypes.Shoot:
		{
			// Only one shot at a time: aiming needs no shot in progress, no held bullet, and ammo
			// or UnlimitedAmmo.
			if(mIsShooting == false && m_isAlive && mHeldBullet == null)
			{
				if (CurrentAmmo > 0 || UnlimitedAmmo)
				{
					// A press is dropped while the flight tutorial has frozen time.
					if(Singleton<TutorialController>.Instance.FlightTutorialActive && Time.timeScale == 0)
					{
							break;
					}

					if (!Singleton<TutorialController>.Instance.DoneShootTutorial)
					{
						Singleton<TutorialController>.Instance.SetShootTutorialComplete(false);
					}
					
					mLastTapPosition = tapPosition;
					StartAiming();
				}
				else
				{
					// With no ammo, the HUD ammo counter pulses instead.
					Singleton<HUD>.Instance.PulseAmmo();
				}
			}
			else if(Singleton<TutorialController>.Instance.IsShowingShootingTutorial())
			{
				Singleton<TutorialController>.Instance.SetShootTutorialComplete(false);
			}
		}
		break;
		}
	}

	public bool IsAlive()
	{
		return !m_dying;
	}
	
	public bool IsDying()
	{
		return m_dying;
	}

	public bool IsRunning()
	{
		return m_state == State.Running;
	}
	
	public bool IsUserHoldingToFly { get; private set; }

	public bool CanShoot()
	{
		return (CurrentAmmo > 0);
	}
	
	void StartTakeoff()
	{
		m_takingOff = true;
		SetState(State.Flying);
	}

	void StartDescending()
	{
		if(Singleton<GameController>.Instance.PerformingSpeedHoop)
		{
			animation.CrossFade("Turbo_Glide", 1);
		}
		else
		{
			animation.CrossFade("Glide", 1);
		}
	}

	/// <summary>
	/// Loads a pooled bullet onto the catapult bone, plays the aim clip from the start, and
	/// schedules the release. For example, a 0.6 s clip at speed 2 fires after 0.3 s.
	/// </summary>
	void StartAiming()
	{
		if (CurrentAmmo <= 0 && !UnlimitedAmmo)
		{
			return;
		}

		mIsShooting = true;

		mHeldBullet = GOPool.Instance.Pop("Bullet").GetComponent<Bullet>();

		mHeldBullet.transform.parent = mSwitchCatapultBoneTransform;
		mHeldBullet.transform.localPosition = new Vector3(0.001262811f, -0.01455443f, 0.09382176f);
		mHeldBullet.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

		bool performingSpeedHoop = Singleton<GameController>.Instance.PerformingSpeedHoop;

		// Fire clips are disabled first so an upper-body clip left over from the previous shot
		// does not blend with the new aim.
		animation["Turbo_Fire"].enabled = false;
		animation["Fire"].enabled = false;

		if(performingSpeedHoop)
		{
			animation["Turbo_Aim"].time = 0;
			animation["Turbo_Aim"].enabled = true;
			animation["Turbo_Aim"].speed = AimAnimationSpeed;
		}
		else
		{
			animation["Aim"].time = 0;
			animation["Aim"].enabled = true;
			animation["Aim"].speed = AimAnimationSpeed;
		}

		float waitTime = performingSpeedHoop ? animation["Turbo_Aim"].length : animation["Aim"].length;

		// Started by name; Reset's StopAllCoroutines also cancels it, and the held bullet then
		// goes back to the pool.
		StartCoroutine ("ShootWhenReady", waitTime / AimAnimationSpeed);
	}

	/// <summary>
	/// Ammo is spent only when the bullet leaves, so a shot cancelled during aiming costs nothing.
	/// </summary>
	IEnumerator ShootWhenReady(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);

		if(UnlimitedAmmo == false && Singleton<GameController>.Instance.UnlimitedCherriesNextRun == false) {
			CurrentAmmo--;
		}

		// Speed-hoop status is read again here, so the fire clip matches the current mode even if
		// it changed while aiming.
		bool performingSpeedHoop = Singleton<GameController>.Instance.PerformingSpeedHoop;
		
		animation["Turbo_Aim"].enabled = false;
		animation["Aim"].enabled = false;
		
		if(performingSpeedHoop)
		{
			animation["Turbo_Fire"].time = 0;
			animation["Turbo_Fire"].enabled = true;
			animation["Fire"].enabled = false;
		}
		else
		{
			animation["Fire"].time = 0;
			animation["Fire"].enabled = true;
			animation["Turbo_Fire"].enabled = false;
		}

		mHeldBullet.Fire(mLastTapPosition);
		mHeldBullet = null;
		Singleton<SoundManager>.Instance.OnSlingshotFired(true);
		
		// mIsShooting stays set until the fire clip has finished, which blocks a new shot for that
		// time.
		if(performingSpeedHoop)
		{
			yield return new WaitForSeconds(animation["Turbo_Fire"].length);
		}
		else
		{
			yield return new WaitForSeconds(animation["Fire"].length);
		}

		mIsShooting = false;
	}

	/// <summary>
	/// Resets the SmoothDamp state so Fly replays the takeoff boost, and switches a glide clip to
	/// the matching fly clip.
	/// </summary>
	void Ascend()
	{
		m_takeoffVelocity = Vector3.zero;
		if (animation.IsPlaying("Glide") || animation.IsPlaying("Turbo_Glide"))
		{
			animation.CrossFade(Singleton<GameController>.Instance.PerformingSpeedHoop ? "Turbo_Fly" : "Fly");
		}
	}

	public void SetMood(Mood mood)
	{
		m_mood = mood;
	}

	public Mood GetMood()
	{
		return m_mood;
	}

	/// <summary>
	/// Lets the object trigger GetTriggerEnter again.
	/// </summary>
	public void RemoveCollidingObject(GameObject go)
	{
		if ( m_collidingObjects != null && m_collidingObjects.Contains(go) )
		{
			m_collidingObjects.Remove(go);
		}
	}

	/// <summary>
	/// Each active collider is handled at most once per life; see m_collidingObjects.
	/// </summary>
	public void GetTriggerEnter(Collider collider)
	{
		if (!m_isAlive || !collider.gameObject.activeSelf )
		{
			return;
		}
		
		if (m_collidingObjects.Contains(collider.gameObject))
		{
			return;
		}

		m_collidingObjects.Add(collider.gameObject);

		m_pickingUpOrb = false;

		bool deadlyObstacle = false;
		
		switch (collider.gameObject.tag)
		{
		case "Baddie_RedHornet":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.RedHornet);
			    Singleton<StatsController>.Instance.DeathByRedHornetTotal++;
          Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
        }
			break;
		case "Baddie_Hornet":
		    if (!IsInvincible && !CannotBeHarmed())
{
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.Hornet);
			    Singleton<StatsController>.Instance.DeathByHornetTotal++;
          Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
        }
			break;
		case "Baddie_Slug":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.Slug);
			    Singleton<StatsController>.Instance.DeathBySlugTotal++;
          Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
        }
			break;
		case "Baddie_Spider":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.Spider);
			    Singleton<StatsController>.Instance.DeathBySpiderTotal++;
			    Singleton<StatsController>.Instance.DeathsTotal += 1;
				
				deadlyObstacle = true;
		    }
			
			break;
		case "Baddie_HangingSpider":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.HangingSpider);
			    Singleton<StatsController>.Instance.DeathBySpiderTotal++;
			    Singleton<StatsController>.Instance.DeathByHangingSpiderTotal++;
			    Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
			}
			
			break;
		case "Baddie_FallingSpider":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.FallingSpider);
			    Singleton<StatsController>.Instance.DeathBySpiderTotal++;
			    Singleton<StatsController>.Instance.DeathByFallingSpiderTotal++;
			    Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
			}
			
			break;
		case "Obstacle_RockTraps":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.RockTraps);
			    Singleton<StatsController>.Instance.DeathByRockTrapsTotal++;
			    Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
			}
			
			break;
		case "Obstacle_Spikes":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.CaveSpikes);
			    Singleton<StatsController>.Instance.DeathBySpikesTotal++;
			    Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
			}
				
			break;
		case "Obstacle_Slime":
		    if (!IsInvincible && !CannotBeHarmed()){
          Singleton<GameController>.Instance.ReportDeath(DeathTypes.Slime);
			    Singleton<StatsController>.Instance.DeathsTotal += 1;
				deadlyObstacle = true;
			}
			
			break;
		case "Ammo":
			collider.gameObject.GetComponent<AmmoCrate>().Collect();
			break;
		case "Key":
			collider.gameObject.GetComponent<Key>().Collect();
			break;
		case "Kite":
			collider.gameObject.GetComponent<KiteCollectable>().Collect();
			break;
		// A flight loop cannot start while a flourish is already running.
		case "FlightLoop":
			if(m_state != State.Flourish)
			{
				collider.gameObject.GetComponent<FlightFlourish>().Activate();
			}
			break;
		case "SpeedHoop":
			collider.gameObject.GetComponent<SpeedHoop>().Activate();
			break;
		case "MysteryBox":
			collider.gameObject.GetComponent<MysteryBoxCollectable>().Collect();
			break;
        case "Present":
            collider.gameObject.GetComponent<Present>().Collect(true);
            break;
		}

		// Death needs a hazard and no invincibility or protection; the sound depends on the tag
		// group.
		if (deadlyObstacle && !IsInvincible && !CannotBeHarmed())
		{
			SetState(State.Dead);

			switch (collider.gameObject.tag)
			{
			case "Baddie_Hornet":
			case "Baddie_RedHornet":
			case "Baddie_Slug":
			case "Baddie_Spider":
			case "Baddie_HangingSpider":
			case "Baddie_FallingSpider":
			case "Obstacle_Slime":
				Singleton<SoundManager>.Instance.OnDeathGeneral();
				break;
			case "Obstacle_RockTraps":
			case "Obstacle_Spikes":
				Singleton<SoundManager>.Instance.OnDeathBySpikesAndRocks();
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// The parameter hides the animation property, so the component is reached through
	/// this.animation. A return to Fly or Run is queued only if one of them was playing.
	/// </summary>
	public void InitialiseFlourish(string animation, bool flyAfter)
	{
		SetState(State.Flourish);
		
		this.animation.CrossFade(animation);
		if(flyAfter)
		{
			if(this.animation.IsPlaying("Fly"))
			{
				this.animation.CrossFadeQueued("Fly");
			}
			else if(this.animation.IsPlaying("Run"))
			{
				this.animation.CrossFadeQueued("Run");
			}
		}
	}
	
	/// <summary>
	/// Only affects flying; it swaps to the turbo fly or glide clip that matches whether input is
	/// held.
	/// </summary>
	public void InitialiseSpeedHoop()
	{
		if(m_state == State.Flying)
		{
			if(IsUserHoldingToFly)
			{
				animation.CrossFade("Turbo_Fly", 0.5f);
			}
			else
			{
				animation.CrossFade("Turbo_Glide", 0.5f);
			}
		}
	}
	
	public void FinishSpeedHoop()
	{
		if(m_state == State.Flying)
		{
			if(IsUserHoldingToFly)
			{
				animation.CrossFade("Fly", 0.5f);
			}
			else
			{
				animation.CrossFade("Glide", 0.5f);
			}
		}
	}

	/// <summary>
	/// Runs ReduceSpeed as a coroutine; Reset's StopAllCoroutines ends it early.
	/// </summary>
	public void SetReduceSpeed(float initialCameraTrack)
	{
		StartCoroutine (ReduceSpeed (initialCameraTrack));
	}

	IEnumerator ReduceSpeed(float initialCameraTrack)
	{
		CameraCatchUp = true;
		float trackSpeedChangeTime = 0.3f;
		// Track speed rises to 1.5 times the initial value so the camera closes the gap to the
		// player.
		Singleton<GameController>.Instance.SetTrackSpeed (initialCameraTrack * 1.5f, 0.5f, GameController.SlowDownCauses.Flourish);
		
		float reduceSpeedStartTime = Time.time;
		float startXDiff = m_actualXDiff;
		// Duration is gap divided by speed surplus. For example, xDiff 250, XPosInfrontOfCamera
		// 100 and initial 300 give 150 / 150 = 1 s.
		float reduceSpeedTime = (startXDiff - XPosInfrontOfCamera) / ((initialCameraTrack * 1.5f) - initialCameraTrack);
		bool trackSpeedReducing = false;
		float currentTime = 0;

		while (currentTime <= 1) {
			currentTime = (Time.time - reduceSpeedStartTime) / (reduceSpeedTime);
			m_actualXDiff = Mathf.Lerp(startXDiff, XPosInfrontOfCamera, AnimationCurves.EaseInOut(currentTime, EasingType.Quadratic));
				
			// When 0.3 s remain, track speed eases back to the initial value over those 0.3 s.
			if(trackSpeedReducing == false && reduceSpeedTime-(Time.time - reduceSpeedStartTime) <= trackSpeedChangeTime) {			
				Singleton<GameController>.Instance.SetTrackSpeed (initialCameraTrack, trackSpeedChangeTime, GameController.SlowDownCauses.Flourish);
				trackSpeedReducing = true;
			}
			
			// Only a flourish needs the x written here; Fly and Run already use m_actualXDiff.
			if(m_state == State.Flourish) {
				transform.position = new Vector3(m_actualXDiff, transform.position.y, Singleton<LevelController>.Instance.Gameplay.From);
			}

			yield return null;
		}

		m_actualXDiff = XPosInfrontOfCamera;
		CameraCatchUp = false;
	}

	public void SetXDiff(float xDiff)
	{
		m_actualXDiff = xDiff;
	}
	
	public float GetXDiff()
	{
		return m_actualXDiff;
	}

	void Blink()
	{
		// Runs only while the blink clip is enabled, which LevelStartState turns off during the
		// intro. When the timer finishes, the Blink and Aim clips rewind.
		if ( m_blinkTimer != null && animation["Blink"].enabled)
		{
			m_blinkTimer.UpdateTimer();

			if (m_blinkTimer.HasFinished())
			{
				animation["Blink"].time = 0;
				animation["Aim"].time = 0;
				m_blinkTimer.ResetTimer();
			}
		}
	}
	
	/// <summary>
	/// ClampForever keeps a finished fire clip enabled at its last frame. This disables and rewinds
	/// the fire and aim pair so the upper body returns to the base layer.
	/// </summary>
	void ResetShoot()
	{
		if (animation["Fire"].enabled && animation["Fire"].time >= animation["Fire"].length)
		{
			animation["Fire"].enabled = false;
			animation["Aim"].enabled = false;
			animation["Fire"].time = 0;
			animation["Aim"].time = 0;
		}
		
		if (animation["Turbo_Fire"].enabled && animation["Turbo_Fire"].time >= animation["Turbo_Fire"].length)
		{
			animation["Turbo_Fire"].enabled = false;
			animation["Turbo_Aim"].enabled = false;
			animation["Turbo_Fire"].time = 0;
			animation["Turbo_Aim"].time = 0;
		}
	}

	void SetupAnimations()
	{
		// Locomotion clips share base layer 0 so cross-fades replace one another.
		animation["Run"].layer = 0;
		animation["Fly"].layer = 0;
		animation["Glide"].layer = 0;
		animation["TakeOff"].layer = 0;
		animation["Land"].layer = 0;
		animation["FlyLoop"].layer = 0;
		animation["Turbo_Fly"].layer = 0;
		animation["Turbo_Glide"].layer = 0;
		
		// Blink is additive on layer 1, so it plays on top of any locomotion clip.
		animation["Blink"].layer = 1;
		animation["Blink"].blendMode = AnimationBlendMode.Additive;
		animation["Blink"].weight = 1;
		animation["Blink"].wrapMode = WrapMode.ClampForever;
		
		animation["Aim"].layer = 1;
		animation["Aim"].blendMode = AnimationBlendMode.Blend;
		animation["Aim"].speed = AimAnimationSpeed;
		
		animation["Turbo_Aim"].layer = 1;
		animation["Turbo_Aim"].blendMode = AnimationBlendMode.Blend;
        animation["Turbo_Aim"].speed = AimAnimationSpeed;
		
		if (smr)
		{
			foreach (Transform tr in smr.bones)
			{
				// Aim and fire clips are limited to these arm and hub bones, so the legs keep the
				// run or fly animation.
				if (tr.name == "CATRigRArm1" || tr.name == "CATRigLArm1" || tr.name == "CATRigHub003")
				{
					animation["Aim"].AddMixingTransform(tr.transform);
					animation["Fire"].AddMixingTransform(tr.transform);
					
					animation["Turbo_Aim"].AddMixingTransform(tr.transform);
					animation["Turbo_Fire"].AddMixingTransform(tr.transform);
				}
			}
		}
		
		animation["Aim"].weight = 1;
		animation["Aim"].enabled = false;
		animation["Aim"].wrapMode = WrapMode.ClampForever;

		animation["Turbo_Aim"].weight = 1;
		animation["Turbo_Aim"].enabled = false;
		animation["Turbo_Aim"].wrapMode = WrapMode.ClampForever;
		
		animation["Fire"].layer = 1;
		animation["Fire"].blendMode = AnimationBlendMode.Blend;
		animation["Fire"].weight = 1;
		animation["Fire"].enabled = false;
		animation["Fire"].wrapMode = WrapMode.ClampForever;
		
		animation["Turbo_Fire"].layer = 1;
		animation["Turbo_Fire"].blendMode = AnimationBlendMode.Blend;
		animation["Turbo_Fire"].weight = 1;
		animation["Turbo_Fire"].enabled = false;
		animation["Turbo_Fire"].wrapMode = WrapMode.ClampForever;
	}
	
	/// <summary>
	/// Run clip speed rises by a quarter of the excess over 280; for example, track 480 gives (280
	/// + 50) / 280, about 1.18. Speeds below 280 stay at 1.
	/// </summary>
	void UpdateRunSpeed()
	{
		const float kNormalRunSpeed = 280f;
		
		float speedDiffFromNormalRunSpeed = Singleton<GameController>.Instance.TrackSpeed - kNormalRunSpeed;
		
		speedDiffFromNormalRunSpeed *= 0.25f;
		
		animation["Run"].speed = Mathf.Max(1f, (kNormalRunSpeed + speedDiffFromNormalRunSpeed)/kNormalRunSpeed);
	}
	
	public bool PickingUpOrb()
	{
		return m_pickingUpOrb;
	}

	/// <summary>
	/// Outside the Start screen the state is forced to Running, so Reset's NextState skips the
	/// level-start intro.
	/// </summary>
	public void OnLevelRestarted()
	{
		if(Singleton<StateManager>.Instance.State != StateManager.States.Start)
			m_state = State.Running;
		
		Reset(false);
	}

	void OnGamePaused()
	{
		// Freezes the clips; state coroutines keep running, but Fly and Run do not move the
		// transform while paused.
		animation.enabled = false;
	}

	void OnGameResumed()
	{
		animation.enabled = true;
	}

	/// <summary>
	/// Playback speeds go back to 1, undoing UpdateRunSpeed, before layers and mixing are set up
	/// again.
	/// </summary>
	void StartAnims()
	{
		foreach (AnimationState anim in animation)
		{
			anim.speed = 1;
		}
		
		SetupAnimations();
	}

	/// <summary>
	/// Holds the intro pose with track speed at 0 until another caller changes the state. Idle is
	/// sampled first so the pose is set before the kite or idle clip starts.
	/// </summary>
	IEnumerator LevelStartState()
	{
		animation["Blink"].enabled = false;
		animation.Stop();
		animation.Play("Idle");
		animation.Sample();
		animation.Stop();
		animation.Play(Singleton<GameController>.Instance.KiteCollected ? "KiteFly" : "Idle");
		
		if(Kite) {
		  Kite.gameObject.SetActive(Singleton<GameController>.Instance.KiteCollected);
      Kite.gameObject.transform.position = transform.position;
    }
		Singleton<GameController>.Instance.TrackSpeed = 0f;
		float kiteTimer = 0f;
		
		mReleasedKite = false;
		
		TurboTailTrailParticle.Clear();
		TurboTailTrailParticle.Stop(true);
		TurboTailTrailParticle.transform.localPosition = kTurboParticlesOffscreenPos;
		while (m_state == State.LevelStart && m_isAlive)
		{
			// Kite time counts only on the Start screen with no dialog open. The kite is released
			// after HoldKiteLength seconds, or at once if it was not collected.
			if(!Singleton<DialogManager>.Instance.ActiveDialog && Singleton<StateManager>.Instance.State == StateManager.States.Start)
			{
				kiteTimer += Time.deltaTime;

				if (Kite != null && Kite.gameObject.activeInHierarchy && !mReleasedKite) {
					if (kiteTimer >= HoldKiteLength || !Singleton<GameController>.Instance.KiteCollected) {
						mReleasedKite = true;
						this.animation.CrossFade("KiteRelease", MIN_CANNOT_BE_HARMED_FLASH_TIME);
						Kite.Release ();
						this.animation.CrossFadeQueued("Idle", MIN_CANNOT_BE_HARMED_FLASH_TIME);
					}
				}
			}
			
			yield return 0;
		}

		Singleton<GameController>.Instance.SetInitialTrackSpeed();

		if (!Singleton<TutorialController>.Instance.DoneFlightTutorial
		 && !Singleton<TutorialController>.Instance.FlightTutorialActive)
		{
			Singleton<TutorialController>.Instance.StartFlightTutorial();
		}

		// Kite.Release runs again here whether or not the loop already released it.
		Kite.Release();
		
		NextState();

		animation["Blink"].enabled = true;
	}

	/// <summary>
	/// Stopping the tail trail without clearing lets existing particles fade; glitter and glow
	/// return unless a speed hoop is running.
	/// </summary>
	IEnumerator RunningState()
	{
		animation.CrossFade("Run", 0.1f);
		
		if(tailTrailParticle != null)
		{
			tailTrailParticle.Stop(false);
			
			if(!Singleton<GameController>.Instance.PerformingSpeedHoop)
			{
				GlitterParticleEffect.Play(true);
				GlowParticleEffect.Play(true);
			}
		}

		while (m_state == State.Running && m_isAlive)
		{
			ResetShoot();		
			Run();
			
			yield return 0;
		}

		NextState();
	}

	/// <summary>
	/// A takeoff plays TakeOff and then queues the fly clip. Entering Flying without a takeoff,
	/// such as after a revive, cross-fades to a glide instead.
	/// </summary>
	IEnumerator FlyingState()
	{
		if(!Singleton<TutorialController>.Instance.DoneFlightTutorial)
		{
			Singleton<TutorialController>.Instance.SetFlightTutorialComplete(false);
		}
		
		bool performingSpeedHoop = Singleton<GameController>.Instance.PerformingSpeedHoop;
	
		if(tailTrailParticle != null)
		{
			tailTrailParticle.Play(!performingSpeedHoop);
			
			if(BootLoader.sLowEnd)
			{
				GlitterParticleEffect.Stop(true);
				GlowParticleEffect.Stop(true);
			}
		}
		
		if (m_takingOff)
		{
			this.animation.CrossFade("TakeOff", 0.05f);
			
			if(performingSpeedHoop)
			{
				this.animation.CrossFadeQueued("Turbo_Fly");
			}
			else
			{
				this.animation.CrossFadeQueued("Fly");
			}

			// A big takeoff has already set Velocity, so only a normal takeoff seeds it here; at a
			// 0.016 s frame that is 16 upward.
			if(mDoBigTakeOff == false)
			{
				Velocity = TakeoffAcceleration * Time.deltaTime;
			}
		}
		else
		{
			if(performingSpeedHoop)
			{
				this.animation.CrossFade("Turbo_Glide", 0.05f);
			}
			else
			{
				this.animation.CrossFade("Glide", 0.05f);
			}
		}

		m_takingOff = false;

		while (m_state == State.Flying && m_isAlive)
		{
			ResetShoot();
			Fly();
			
			yield return 0;
		}
		
		// Leaving flight clears velocity and the hold, so the next state does not inherit them.
		Velocity = Vector3.zero;
		IsUserHoldingToFly = false;
		
		NextState();
	}

	IEnumerator FlourishState()
	{
		if(tailTrailParticle != null)
		{
			tailTrailParticle.Play(!BootLoader.sLowEnd);
			
			if(BootLoader.sLowEnd)
			{
				GlowParticleEffect.Stop();
				GlitterParticleEffect.Stop();
			}
		}
		
		// Vertical speed is zeroed on entry and exit so flight does not resume with stale speed.
		Velocity.y = 0;
		
		while (m_state == State.Flourish && m_isAlive)
		{		
			yield return 0;
		}
		
		Velocity.y = 0;
		
		NextState();
	}

	/// <summary>
	/// Stops the HUD flourish text, hides trails and the character, and shows a pooled death
	/// effect. After a pause it revives or opens the next screen.
	/// </summary>
	IEnumerator DeadState()
	{	
		Singleton<HUD>.Instance.StopCoroutine("FlourishTextRoutine");
		Singleton<HUD>.Instance.StopCoroutine("FadeOutFlourishText");
		Singleton<HUD>.Instance.FlourishText.text = string.Empty;
		
		if(tailTrailParticle != null)
		{
			tailTrailParticle.Stop(true);
		}
		
		if(TurboTailTrailParticle != null)
		{
			TurboTailTrailParticle.transform.localPosition = kTurboParticlesOffscreenPos;
			TurboTailTrailParticle.Stop(true);
			TurboTailTrailParticle.Clear();
		}
		
		Singleton<GameController>.Instance.BringTheCameraToAStop();
		
		if(waterDeath)
		{
			// The water effect is chosen by theme and placed at y 40; both effects sit at z -300.
			mDeathEffect = GOPool.Instance.Pop(Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.TheCaves ? "PlayerDeathEffectWaterCave" : "PlayerDeathEffectWater");
			Vector3 effectPos = mSwitchCatapultBoneTransform.position;
			effectPos.y = 40;
			effectPos.z = -300;
			mDeathEffect.GetComponent<PlayerDeathEffect>().Reset(effectPos);
		}
		else
		{
			mDeathEffect = GOPool.Instance.Pop("PlayerDeathEffect");
			Vector3 effectPos = mSwitchCatapultBoneTransform.position;
			effectPos.z = -300;
			mDeathEffect.GetComponent<PlayerDeathEffect>().Reset(effectPos);
		}
		
		if(Shadow != null)
		{
			Shadow.gameObject.SetActive(false);
		}
		
		smr.enabled = false;
		if (HatRenderer != null)
		{
			HatRenderer.enabled = false;
		}
		mSwitchCatapultBoneTransform.renderer.enabled = false;
		
		animation.Stop();

		// From here on Update, GetTriggerEnter and the state loops stop acting.
		m_dying = true;
		m_isAlive = false;
		
		if(GlowParticleEffect != null)
		{
			GlowParticleEffect.Stop();
			GlowParticleEffect.Clear();
		}
		
		if(GlitterParticleEffect != null)
		{
			GlitterParticleEffect.Stop();
			GlitterParticleEffect.Clear();
		}
		
		if(HasExtraLife())
		{
			// With an extra life pending, the HUD icon flies toward the respawn point during the 2
			// s wait.
			Singleton<HUD>.Instance.StartMoveExtraLifeIcon(GetRespawnPos());
		}

		yield return new WaitForSeconds(2.0f);
		
		while(Singleton<HUD>.Instance.IsDisplayingNewRank)
		{
		  yield return null;
		}
		
		// Without an extra life: the continue screen is shown if no continue was used this run,
		// HasUnlockedUpdate2Features is set, and orbs suffice or ads were not removed; otherwise
		// the mystery box if one is owned, else game over.
		if(!DoExtraLife())
		{
			if ((!Singleton<GameController>.Instance.HasGainedExtraLifeThisRun
				 && (Singleton<GameController>.Instance.OrbCurrency >= GetALifeState.OrbCostForExtraLife || !Singleton<GameController>.Instance.RemoveAdsPurchased)
				 && Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features))
			{
				Singleton<StateManager>.Instance.SetState(StateManager.States.GetALife, true);
			}
			else if (Singleton<GameController>.Instance.NumMysteryBoxesOwned > 0)
			{
				Singleton<StateManager>.Instance.SetState(StateManager.States.MysteryBox, true);
				ScoreEffects.ScoreParticles.Reset();
			}
			else
			{
				Singleton<StateManager>.Instance.SetState(StateManager.States.GameOver, true);
			}
		}
	}

	/// <summary>
	/// Each state coroutine calls this on exit, so normally exactly one state loop runs at a time.
	/// </summary>
	void NextState()
	{
		switch (m_state)
		{
		case State.LevelStart:
			StartCoroutine(LevelStartState());
			break;
		case State.Running:
			StartCoroutine(RunningState());
			break;
		case State.Flying:
			StartCoroutine(FlyingState());
			break;
		case State.Flourish:
			StartCoroutine(FlourishState());
			break;
		case State.Dead:
			StartCoroutine(DeadState());
			break;
		}
	}

	/// <summary>
	/// Only records the new state; the current loop exits at its next check and starts the
	/// coroutine for it.
	/// </summary>
	public void SetState(State newState)
	{
		m_lastState = m_state;
		m_state = newState;
	}

	/// <summary>
	/// Swaps current and previous, so calling it twice restores the original pair.
	/// </summary>
	public void SetLastState()
	{
		State tmp = m_state;
		m_state = m_lastState;
		m_lastState = tmp;
	}
	
	bool HasExtraLife()
	{
		return Singleton<GlobalGameVariables>.Instance.LifeReward > 0;
	}
	
	/// <summary>
	/// Spends one LifeReward, counts it, and revives in place; returns false if no life was
	/// available.
	/// </summary>
	bool DoExtraLife()
	{		
		bool usedExtraLife = false;
		
		if(HasExtraLife())
		{	
			Singleton<GlobalGameVariables>.Instance.LifeReward--;	
			Singleton<StatsController>.Instance.ExtraLivesUsedTotal++;
			ContinueAfterDying();
			
			usedExtraLife = true;
		}
	
		return usedExtraLife;
	}
	
	/// <summary>
	/// Compares against scaled game time, so protection also pauses when timeScale is 0.
	/// </summary>
	bool CannotBeHarmed()
	{
		return (Time.time < mStopTimeForCannotBeHarmed);
	}
	
	/// <summary>
	/// Flashes the character while protected, faster as protection runs out. Each interval is the
	/// remaining fraction plus 0.2, drained at 3 per second: with 4 s left that is 1.2 / 3 = 0.4 s,
	/// and with 1 s left 0.45 / 3 = 0.15 s.
	/// </summary>
	void UpdateCannotBeHarmedEffect()
	{
		if(CannotBeHarmed())
		{
			if(mFlashTimeForCannotBeHarmed > 0f)
			{
				mFlashTimeForCannotBeHarmed -= Time.deltaTime * FLASH_SPEED_MULTIPLIER;
			}
			else
			{
				float remainingInvincibilityTime = ((mStopTimeForCannotBeHarmed - Time.time)) / TIME_TO_STAY_UNHARMED;
				mFlashTimeForCannotBeHarmed = remainingInvincibilityTime + MIN_CANNOT_BE_HARMED_FLASH_TIME;
				
				mFlashStateForCannotBeHarmed = mFlashStateForCannotBeHarmed ? false : true;
			}
		}
		else
		{
			mFlashStateForCannotBeHarmed = true;
		}
		
		if(mFlashStateForCannotBeHarmed)
		{
			// The shader comparison limits material changes to the frames where the state actually
			// toggles.
			if(smr.renderer.sharedMaterials[0].shader != mSmrShaderHold[0])
			{
				smr.renderer.sharedMaterials[0].shader = mSmrShaderHold[0];
				smr.renderer.sharedMaterials[0].color = Color.white;
				
				smr.renderer.sharedMaterials[1].shader = mSmrShaderHold[1];
				smr.renderer.sharedMaterials[1].color = Color.white;
				
				if (HatRenderer != null)
				{
					HatRenderer.renderer.sharedMaterials[0].shader = mSmrShaderHold[0];
					HatRenderer.renderer.sharedMaterials[0].color = Color.white;
				}
			}
		}
		else
		{
			// The hidden phase uses the transparent shaders and sets the second material's alpha
			// to 1/64.
			if(smr.renderer.sharedMaterials[0].shader != mTransparentShader)
			{
				smr.renderer.sharedMaterials[0].shader = mTransparentShader;
				
				smr.renderer.sharedMaterials[1].shader = mTransparentDiffuseShader;
				Color col = smr.renderer.sharedMaterials[1].color;
				col.a = 0.015625f;
				smr.renderer.sharedMaterials[1].color = col;
				
				if (HatRenderer != null)
				{
					HatRenderer.renderer.sharedMaterials[0].shader = mTransparentShader;
				}
			}
		}
	}

	/// <summary>
	/// Cancels any active flourish or speed hoop and respawns at GetRespawnPos in Flying with 4 s
	/// of protection.
	/// </summary>
	public void ContinueAfterDying()
	{
		if (FlightFlourish.sActiveFlourish)
		{
			FlightFlourish.sActiveFlourish.enabled = false;
		}
		
		if (SpeedHoop.sActiveSpeedHoop)
		{
			SpeedHoop.sActiveSpeedHoop.enabled = false;
		}
		
		Singleton<GameController>.Instance.PerformingSpeedHoop = false;
		Singleton<GameController>.Instance.PerformingFlourish = false;
		
		Position = GetRespawnPos();
		m_updatedPos = Position;
		// Flying is set before Reset so Reset's NextState starts FlyingState.
		SetState(State.Flying);
		// Ammo is saved because Reset recomputes it. Afterwards it is at least 10: 3 becomes 10
		// and 25 stays 25.
		int numOfAmmo = _CurrentAmmo;
		Reset(true);
		// Must follow Reset, which clears the protection fields.
		SetInvincible();
		_CurrentAmmo = numOfAmmo < MYSTERY_BOX_AMMO_PER_CHEST ? MYSTERY_BOX_AMMO_PER_CHEST : numOfAmmo;
		Singleton<GameController>.Instance.ReInitTrackSpeedAfterContinue();
		
		animation.Stop();
		animation.Play("Fly");

		Singleton<GameController>.Instance.HasGainedExtraLifeThisRun = true;
		
		m_dying = false;
		m_isAlive = true;
	}

	/// <summary>
	/// Protection ends 4 s from now; the flash starts visible and toggles on the first Update after
	/// the countdown empties.
	/// </summary>
	public void SetInvincible()
	{
		mStopTimeForCannotBeHarmed = Time.time + TIME_TO_STAY_UNHARMED;
		mFlashTimeForCannotBeHarmed = 0f;
		mFlashStateForCannotBeHarmed = true;
	}

	/// <summary>
	/// The x is XPosInfrontOfCamera and the y is half the camera's screen-extents height; z is
	/// kept.
	/// </summary>
	Vector3 GetRespawnPos()
	{
		// Ensure position is within window		
		return new Vector3(XPosInfrontOfCamera, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.5f, Position.z);
	}
}
