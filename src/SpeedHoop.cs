/*
 * Runs a pooled speed hoop. Init places it and may spawn a still collectable 90 units further
 * along x. Activate grades how far the player's neck passes from the hoop's centre, sets the boost
 * length and colour, and lifts track speed. A coroutine then eases the speed down, and Update
 * restores the speed held at activation once the boost time runs out. Update also returns the hoop
 * to GOPool when it is off screen, far behind or finished. OnDisable and level restarts reset it
 * and count it as missed if unused. The static sActiveSpeedHoop marks the boosting hoop, and
 * mNumWorkingSpeedHoops counts enabled hoops.
 */
using UnityEngine;
using System.Collections;
//========================================
// SpeedHoop class
//----------------------------------------
// This class handles speed hoop instances, handling timers, rendering and activation.
//========================================

public class SpeedHoop : CachedBehaviour
{
	/// <summary>
	/// Fractions of the hoop's half height: an offset below 0.25 is perfect, below 0.75 is well,
	/// and anything else is poor.
	/// </summary>
	public float	PerfectCutoffPercentage 	= 0.25f;
	public float	GoodCutoffPercentage		= 0.75f;
    /// <summary>
    /// Caps on the boost as multiples of TrackSpeedMaximum: one for the peak speed and one for the
    /// speed it eases down to.
    /// </summary>
    public float    MaxBoostSpeedFrac           = 1.5f;
    public float    MaxBoostSpeedFracReduced    = 1.25f;
    /// <summary>
    /// Boost lengths in seconds added to Time.time, not speed amounts.
    /// </summary>
    public float    SpeedUpPoor  = 5;
    public float    SpeedUpWell = 10;
    public float    SpeedUpPerfect = 15;
    public float    speedUpMult = 2.5f;
    public enum     SpeedHoopPerformance
    {
        Poorly,
        Well,
        Perfectly
    };

    private enum SpeedHoopExtraType
    {
        Key = 0,
        MysteryBoxToken = 1,
        Ammo = 2,
        None = 3,
    }

    /// <summary>
    /// Colours for the flourish text and mParticleColour, one per grade.
    /// </summary>
    private Color       mPerfectColour  = new Color(1f, 0.925f, 0.082f, 1);
    private Color       mWellColour     = new Color(0.204f, 0.725f, 0.149f, 1);
    private Color       mPoorlyColour   = new Color(0.082f, 1f, 0.925f, 1);

	private bool		m_active;
    private Player      m_player;               // Switch that's hitting us :)
    /// <summary>
    /// Set once the boost time has passed so the end-of-boost restore runs only once; mEndBoostTime
    /// holds that time.
    /// </summary>
    private bool        m_boostComplete;
	private float		mEndBoostTime;
    /// <summary>
    /// Set by Activate; Reset counts the hoop as missed when it is still false.
    /// </summary>
    private bool        mWasUsed;

	private const float LENGTH_AFTER_HOOP_FOR_EXTRA = 90f;
	public static SpeedHoop sActiveSpeedHoop = null;
	/// <summary>
	/// Raised in OnEnable and lowered in OnDisable, so pooled hoops drop out of the count.
	/// </summary>
	public static int mNumWorkingSpeedHoops;
	/// <summary>
	/// Percent chance, 0 to 100, that Init tries to spawn an extra.
	/// </summary>
	public int ChanceToSpawnCollectable = 30;
	
    public ScoreParticlesController ScoreParticles;
    private Color           mParticleColour;
    /// <summary>
    /// Summed by AddPoints and zeroed by Reset.
    /// </summary>
    private float           mCurrentScore;
	/// <summary>
	/// Track speed captured at activation and restored when the boost ends.
	/// </summary>
	private float			mTrackSpeedHold;
    
	
	private void Start()
	{
		m_player = Singleton<GameController>.Instance.Switch;
		// Balanced by the removal in OnDestroy, so a destroyed hoop is not called on restart.
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}
	
	void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

    private void OnLevelRestarted()
    {
        Reset();
    }

	void OnDisable()
	{
		// Pushing to the pool disables the hoop, so every return to the pool decrements the count
		// and resets its state.
		mNumWorkingSpeedHoops--;
		Reset();
	}
	
	void OnEnable()
	{
		mNumWorkingSpeedHoops++;
	}
	
	public void Init(Vector3 position)
	{
		// The extra is rolled and spawned before the hoop is moved, at the given position plus 90
		// on x.
		SpeedHoopExtraType speedHoopExtraType = GetSpawnExtraType();
		
		if (speedHoopExtraType != SpeedHoopExtraType.None)
		{
			Vector3 bonusPos = position;
			bonusPos.x += LENGTH_AFTER_HOOP_FOR_EXTRA;
			
			SpawnExtra(speedHoopExtraType, bonusPos);
		}
		
		transform.position = position;
		enabled = true;
	}

	private void Reset()
	{
		// Misses are counted only during Game or GameOver, and only if a StateManager exists.
		if(mWasUsed == false && Singleton<StateManager>.Instance)
		{
			if (Singleton<StateManager>.Instance.State == StateManager.States.Game 
				|| Singleton<StateManager>.Instance.State == StateManager.States.GameOver)
			{
				Singleton<StatsController>.Instance.ThisRun.SpeedBoostLightHoopsMissed++;
			}
		}

        if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.Switch != null)
        {
            // Drops the hoop from the player's colliding objects so a reused hoop does not stay
            // registered.
            Singleton<GameController>.Instance.Switch.RemoveCollidingObject( gameObject );
        }

		if (sActiveSpeedHoop == this)
		{
			sActiveSpeedHoop = null;
		}
		m_boostComplete = false;
		m_active = false;
        mWasUsed = false;
        mCurrentScore = 0f;
	}
	
	private void Update()
	{
		// While any boost is running, a hoop past the right screen extent goes straight back to
		// the pool.
		if( transform.position.x > Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width &&
			Singleton<GameController>.Instance.PerformingSpeedHoop == true )
		{
			GOPool.Instance.Push( gameObject );
			return;
		}

		// Check to see whether boost timing has completed (player can still pass through and register amounts)
		if (!m_active || !m_player.IsAlive())
		{
			// Inactive hoops just scroll and are pooled once far behind, at x below -2000.
			if (transform.position.x < -2000 && gameObject.activeInHierarchy)
			{
				GOPool.Instance.Push(gameObject);
			}
			return;
		}
		
		// At the end of the boost the held speed is restored over 0.5 s and the hoop is pooled,
		// which also runs Reset.
		if (!m_boostComplete && Time.time > mEndBoostTime)
		{
			m_boostComplete = true;
			Singleton<GameController>.Instance.PerformingSpeedHoop = false;
			m_player.FinishSpeedHoop();
			Singleton<GameController>.Instance.SetTrackSpeed(mTrackSpeedHold, 0.5f, GameController.SlowDownCauses.SpeedHoop);
			if (gameObject.activeInHierarchy)
			{
				GOPool.Instance.Push( gameObject );
			}
		}
	}

    public void Activate()
    {
        // Repeated contacts are ignored, so each hoop boosts at most once per use.
        if (m_active)
        {
            return;
        }
		
		Singleton<QuestManager>.Instance.CachedQuestEventEntries["speed_boost_light_hoops_hit"].Value++;
        m_active = true;
        mWasUsed = true;
        Singleton<GameController>.Instance.PerformingSpeedHoop = true;

        m_player.InitialiseSpeedHoop();
		// Captured before FireEvent so the boost is computed from the speed before the hoop.
		mTrackSpeedHold = Singleton<GameController>.Instance.RealTrackSpeed;
        sActiveSpeedHoop = this;
        
        FireEvent();
    }
	
	public float GetTrackSpeedHold()
	{
		return mTrackSpeedHold;
	}
	
    public void AddPoints(int amount)
    {
        mCurrentScore += amount;
    }

	private void FireEvent()
	{
        float playerYOffset = transform.position.y - m_player.NeckPosition.y;

		// E.g. a hoop 200 tall has a half height of 100; a neck 30 from centre gives 0.3, graded
		// well for a 10 s boost.
		float positionPercentage = playerYOffset / (renderer.bounds.size.y * 0.5f);
		positionPercentage = Mathf.Abs(positionPercentage);
		
		
		if (positionPercentage >= GoodCutoffPercentage) {
			mParticleColour = mPoorlyColour;
			Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_04"), mParticleColour, 0);
			mEndBoostTime = Time.time + SpeedUpPoor;
		} else 
		if( positionPercentage >= PerfectCutoffPercentage) {
			mParticleColour = mWellColour;
			Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_05"), mParticleColour, 0);
			mEndBoostTime = Time.time + SpeedUpWell;
		} else {
			mParticleColour = mPerfectColour;
			Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_06"), mParticleColour, 0);
			mEndBoostTime = Time.time + SpeedUpPerfect;
		}
		
		//calculate the speed of the boost
		//x% faster
		float maxSpeed = mTrackSpeedHold * speedUpMult;
		
		float reducedBoost = (maxSpeed - mTrackSpeedHold)* 0.7f;
		float reducedMaxSpeed = mTrackSpeedHold + reducedBoost;
		
		maxSpeed = Mathf.Clamp(maxSpeed, 0, Singleton<GameController>.Instance.TrackSpeedMaximum * MaxBoostSpeedFrac);
        reducedMaxSpeed = Mathf.Clamp( reducedMaxSpeed, 0, Singleton<GameController>.Instance.TrackSpeedMaximum * MaxBoostSpeedFracReduced );
		
        Singleton<GameController>.Instance.SpeedHoopIncrease = maxSpeed - mTrackSpeedHold;

		Singleton<GameController>.Instance.SetTrackSpeed(maxSpeed, 0.5f, GameController.SlowDownCauses.SpeedHoop);

        // One second after the jump to the peak, speed eases down to the reduced level over 3 s.
        StartCoroutine( ReduceSpeed( reducedMaxSpeed ) );

		Singleton<StatsController>.Instance.SpeedBoostLightHoopsUsedTotal++;
		Singleton<StatsController>.Instance.ThisRun.SpeedBoostLightHoopsUsed++;

        // Fire spd boost activation event
        Singleton<SoundManager>.Instance.OnSpeedBoostActivated();
    }

    private IEnumerator ReduceSpeed( float speed )
    {
        yield return new WaitForSeconds( 1f );
        Singleton<GameController>.Instance.SetTrackSpeed( speed, 3f, GameController.SlowDownCauses.SpeedHoop );
    }

	private SpeedHoopExtraType GetSpawnExtraType()
	{
		// With a chance of 30, only rolls above 70 try the spawners, in order mystery box, key,
		// then ammo; if none agrees the result is None.
		float rolledType = UnityEngine.Random.Range(0f, 100f);
		float spawnChanceWeighting = (100f - ChanceToSpawnCollectable);
		
		SpeedHoopExtraType type = SpeedHoopExtraType.None;
		
		if (rolledType > spawnChanceWeighting)
		{
			if (MysteryBoxSpawner.Instance.ShouldSpawn(true))
			{
				type = SpeedHoopExtraType.MysteryBoxToken;
			}
			else if (Keyspawner.Instance.ShouldSpawn(true))
			{
				type = SpeedHoopExtraType.Key;
			}
			else if (AmmoSpawner.Instance.ShouldSpawn(true))
			{
				type = SpeedHoopExtraType.Ammo;
			}
		}
		
		return type;
	}
	
	private bool SpawnExtra(SpeedHoopExtraType speedHoopExtraType, Vector3 pos)
	{
		bool success = false;
		
		// None matches no case and returns false.
		switch (speedHoopExtraType)
		{
		case SpeedHoopExtraType.Key:
			success = SpawnKey(pos);
			break;
		case SpeedHoopExtraType.MysteryBoxToken:
			success = SpawnMysteryTokenBox(pos);
			break;
		case SpeedHoopExtraType.Ammo:
			success = SpawnAmmo(pos);
			break;
		}
		return success;
	}
	
	private bool SpawnMysteryTokenBox(Vector3 pos)
	{
        // xy() drops z; a spawned collectable is set to Still so it waits where it was placed.
        GameObject newGameObject = MysteryBoxSpawner.Instance.Spawn(pos.xy(), false, true);
		if (newGameObject != null)
		{
            Collectable element = newGameObject.GetComponent<Collectable>();
			element.MovementType = Collectable.eMovementType.Still;
		}
		
		return (newGameObject != null);
	}
	
	private bool SpawnAmmo(Vector3 pos)
	{
        GameObject newGameObject = AmmoSpawner.Instance.Spawn(pos.xy(), false, true);
		if (newGameObject != null)
		{
            Collectable element = newGameObject.GetComponent<Collectable>();
			element.MovementType = Collectable.eMovementType.Still;
		}
        return (newGameObject != null);
	}
	
	private bool SpawnKey(Vector3 pos)
	{
        GameObject newGameObject = Keyspawner.Instance.Spawn(pos.xy(), false, true);
		if (newGameObject != null)
		{
            Collectable element = newGameObject.GetComponent<Collectable>();
			
			element.MovementType = Collectable.eMovementType.Still;
		}
		
		return (newGameObject != null);
	}
} // end SpeedHoop
