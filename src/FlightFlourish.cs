/*
 * Runs a scripted boost through a pooled hoop, called a flourish. Init places the hoop and sets up
 * its light orbs, and by random chance one orb slot gets a collectable instead. Activate records a
 * start and a target position, stops the track, grades the pass by how close the player is to the
 * hoop's vertical centre, and marks this hoop as the static active flourish. Update then moves the
 * player along an eased path, plays a loop animation, hands speed back near the loop's end, and
 * returns the hoop to the pool once it scrolls past the screen. Reset runs on level restart and on
 * disable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FlightFlourish : CachedBehaviour
{
    /// <summary>
    /// Picks the loop animation played after the boost: "FlyLoop" for Up, "FlyLoopDown" for Down.
    /// </summary>
    public LoopType m_loopType;

    /// <summary>
    /// True from Activate until the loop animation ends or the player dies; it blocks a second
    /// Activate and gates Update's movement.
    /// </summary>
    private bool m_active = false;
    private Vector3 m_startPos = Vector3.zero;
    private Vector3 m_targetPos = Vector3.zero;

    /// <summary>
    /// Track speed captured at activation, handed back to the player near the loop's end, and
    /// returned by GetCamSpeed.
    /// </summary>
    private float m_camSpeed;
    private Player m_player;
    private BoxCollider m_collider;
    /// <summary>
    /// Splits Update into the eased boost phase (false) and the loop-animation phase (true).
    /// </summary>
    private bool m_boostComplete = false;

    /// <summary>
    /// Makes the speed handback near the end of the loop run once per activation.
    /// </summary>
    private bool mSpeedCamBackUp = false;

    private float mInitialBoostTime;
    private float mStartTime;

    /// <summary>
    /// Set by Activate; Reset counts the hoop as missed only while this is still false.
    /// </summary>
    private bool mWasUsed = false;

    public float m_flourishSpeed = 400;
    public float m_flourishDistance = 500;

    public ScoreParticlesController ScoreParticles;
    private Color mParticleColour;
    /// <summary>
    /// Both cutoffs are fractions of half the hoop renderer's height: below 0.25 grades Perfectly,
    /// below 0.75 grades Well, and anything else grades Poorly.
    /// </summary>
    public float PerfectCutoffPercentage = 0.25f;
    public float GoodCutoffPercentage = 0.75f;

    /// <summary>
    /// Points at the most recently activated flourish; Reset clears it only while it still points
    /// at this instance, so resetting an older hoop leaves a newer one registered.
    /// </summary>
    public static FlightFlourish sActiveFlourish;
    private float mCurrentScore;

    private Color mPerfectColour = new Color(1.0f, 0.925f, 0.082f, 1);
    private Color mWellColour = new Color(0.204f, 0.725f, 0.149f, 1);
    private Color mPoorlyColour = new Color(0.082f, 1, 0.925f, 1);

    /// <summary>
    /// Percent chance, 0 to 100, that Init tries to replace one light orb with a collectable.
    /// </summary>
    public int ChanceToSpawnCollectable = 30;
    private enum FlourishExtraType
    {
        Key,
        MysteryBoxToken,
        Ammo,
        None
    }

    public enum LoopType
    {
        Up,
        Down
    }
    
    /// <summary>
    /// Every non-null entry gets Init, except the slot picked for a collectable, which gets Init
    /// only if the spawn fails.
    /// </summary>
    public List<LightOrbPlacement> LightOrbPlacements = new List<LightOrbPlacement>();

    /// <summary>
    /// Kept so that Update can restore the collectable's default movement when the hoop goes back
    /// to the pool.
    /// </summary>
    private Collectable mSpawnedCollected;

    // Use this for initialization
    void Start()
    {
        // Activate and Update read m_player and m_collider, so Start must run before either of
        // them.
        m_player = Singleton<GameController>.Instance.Switch;
        m_collider = GetComponent<BoxCollider>();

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
        Reset();
    }

    public void Init(Vector3 position)
    {
        this.transform.position = position;

        // -1 matches no index, so when no extra type is chosen every placement gets a plain Init;
        // otherwise the integer Random.Range picks an index from 0 to Count - 1.
        int indexToGiveCollectable = -1;
        FlourishExtraType collType = GetSpawnExtraType();
        if (collType != FlourishExtraType.None)
        {
            indexToGiveCollectable = UnityEngine.Random.Range(0, LightOrbPlacements.Count);
        }

        for (int i = 0; i < LightOrbPlacements.Count; ++i)
        {
            if (LightOrbPlacements[i])
            {
                if (i == indexToGiveCollectable)
                {
                    // If the spawner returns nothing, the orb is initialised as usual so the slot
                    // isn't left empty.
                    if (!SpawnCollectable(collType, LightOrbPlacements[i].transform.position))
                    {
                        LightOrbPlacements[i].Init();
                    }
                }
                else
                {
                    LightOrbPlacements[i].Init();
                }
            }

        }

        // The null checks cover a missing controller or player at the time of Init.
        if(Singleton<GameController>.Instance != null 
            && Singleton<GameController>.Instance.Switch != null)
        {
            Singleton<GameController>.Instance.Switch.RemoveCollidingObject(gameObject);  
        }
    }

    void Reset()
    {
        //We missed it, increment the count
        if (mWasUsed == false && Singleton<StateManager>.Instance)
        {
            //Only count it as a miss if we lost
            if (Singleton<StateManager>.Instance.State == StateManager.States.Game || 
                Singleton<StateManager>.Instance.State == StateManager.States.GameOver)
            {
                Singleton<StatsController>.Instance.ThisRun.LightHoopsMissed++;
            }
        }

        // Reset clears the particles, the static pointer and the active state, and re-enables the
        // collider that Activate turned off; PartReset then clears the per-activation fields.
        ScoreParticles.Reset();

        if(sActiveFlourish == this)
        {
            sActiveFlourish = null;
        }
        m_active = false;
        mSpawnedCollected = null;
        collider.enabled = true;
        PartReset();
    }

    //Part reset is for partially resetting over the course of a run
    void PartReset()
    {
        // Activate also calls PartReset, so only the fields for a single activation belong here;
        // m_active, the positions and the static pointer stay outside it.
        this.enabled = true;
        m_boostComplete = false;
        mSpeedCamBackUp = false;
        mWasUsed = false;
        mCurrentScore = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Once the hoop's x passes the camera's screen width during a speed hoop, any held
        // collectable gets its default movement back, the hoop is pushed to the pool, and the rest
        // of the frame is skipped.
        if(transform.position.x > Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width 
            && Singleton<GameController>.Instance.PerformingSpeedHoop)
        {
            if(mSpawnedCollected != null)
            {
                mSpawnedCollected.MovementType = Collectable.eMovementType.Default;
            }
            GOPool.Instance.Push(this.gameObject);
            return;
        }

        //If the player isn't active, then we don't care about what happens here
        if (!m_active || !m_player.IsAlive())
        {
            // Clearing the flag when the player dies leaves this hoop inert, so a later Activate
            // can run again.
            m_active = false;
            return;
        }

        Vector3 playerPosition = m_player.transform.position;

        if (!m_boostComplete)
        {
            // Fraction of the boost time elapsed; for example, 0.75 s into a 1.5 s boost gives
            // 0.5, which is eased before the lerp, and Vector3.Lerp clamps its factor to the 0 to
            // 1 range.
            float perc = (Time.time - mStartTime) / mInitialBoostTime;
            playerPosition = Vector3.Lerp(m_startPos, m_targetPos, AnimationCurves.EaseIn(perc, EasingType.Quadratic));
            // When the boost ends, the loop animation chosen by m_loopType starts and Update
            // switches to the loop phase.
            if (perc >= 1)
            {
                //Just blend out the shadow now
                if (Singleton<GameController>.Instance.Switch.Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water
                    && m_player.Shadow != null)
                {
                    m_player.Shadow.BlendIn();
                }

                if (m_loopType == LoopType.Up)
                {
                    m_player.animation.CrossFade("FlyLoop", 0.05f);
                }
                else if (m_loopType == LoopType.Down)
                {
                    m_player.animation.CrossFade("FlyLoopDown", 0.05f);
                }
                m_boostComplete = true;
            }
        }
        else
        {
            //Once the animation is finished, stop acting like we're faster
            if (!m_player.animation.IsPlaying("FlyLoop") && !m_player.animation.IsPlaying("FlyLoopDown"))
            {
                // The loop has finished, so the player returns to flying and to the state it had
                // before.
                m_player.animation.CrossFade("Fly");
                m_player.SetLastState();
                m_active = false;
            }

            else if (!mSpeedCamBackUp)
            {
                // Stay 0 only if neither loop is playing, which the else-if above rules out.
                float length = 0;
                float time = 0;
                if (m_player.animation.IsPlaying("FlyLoop"))
                {
                    length = m_player.animation["FlyLoop"].length;
                    time = m_player.animation["FlyLoop"].time;
                }
                else if (m_player.animation.IsPlaying("FlyLoopDown"))
                {
                    length = m_player.animation["FlyLoopDown"].length;
                    time = m_player.animation["FlyLoopDown"].time;
                }

                // Acts when 0.2 s or less of the loop remains: it passes the target x and the
                // captured track speed back to the player and clears PerformingFlourish.
                if (length - time <= 0.2f)
                {
                    mSpeedCamBackUp = true;
                    m_player.SetXDiff(m_targetPos.x);
                    m_player.SetReduceSpeed(m_camSpeed);
                    Singleton<GameController>.Instance.PerformingFlourish = false;

                    //Blend the shadow back in, will be blended out if we landed on the floor
                    if (Singleton<GameController>.Instance.Switch.Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water
                        && m_player.Shadow != null)
                    {
                        m_player.Shadow.BlendOut();
                    }
                }
            }
        }

        // In the boost phase this writes the eased position; in the loop phase it writes back the
        // player's own position unchanged.
        m_player.transform.position = playerPosition;
    }

    public void Activate()
    {
        //Prevent double flourishes
        if(m_active)
        {
            return;
        }

        // Clears the per-activation fields before this run starts.
        PartReset();

        Singleton<QuestManager>.Instance.CachedQuestEventEntries["light_hoops_hit"].Value++;

        m_active = true;
        mWasUsed = true;
        // The collider stays off so the hoop can't trigger again until Reset.
        collider.enabled = false;
        Singleton<GameController>.Instance.PerformingFlourish = true;
        m_startPos = m_player.transform.position;
        m_targetPos = transform.position;
        // The target is m_flourishDistance ahead of the hoop and 30 units below its collider.
        m_targetPos.x += m_flourishDistance;
        m_targetPos.y = m_collider.transform.position.y - 30;
        // Horizontal distance divided by speed, shortened by track speed increases: a player at x
        // 0 and a hoop at x 100 give (100 + 500) / 400 = 1.5 s, or 0.75 s with an increase of 2;
        // the Max(1, ...) keeps an increase below 1 from lengthening the boost.
        mInitialBoostTime = (m_targetPos.x - m_player.transform.position.x) / m_flourishSpeed / Mathf.Max(1, Singleton<GameController>.Instance.GetTrackSpeedIncrease());
        mStartTime = Time.time;

        m_camSpeed = Singleton<GameController>.Instance.RealTrackSpeed;

        // Slows the track to 0 over 0.5 s, divided by the current speed increase.
        Singleton<GameController>.Instance.SetTrackSpeed(0, 0.5f / Singleton<GameController>.Instance.GetTrackSpeedIncrease(), GameController.SlowDownCauses.Flourish);
        m_player.InitialiseFlourish("FlyLoopBoost", true);

        sActiveFlourish = this;

        FireEvent();
    }

    /// <summary>
    /// Adds to a running total and replays the particles with it; FireEvent sets mParticleColour
    /// first, so the colour matches the grade.
    /// </summary>
    public void AddPoints(int amount)
    {
        mCurrentScore += amount;
        ScoreParticles.Play((int)mCurrentScore, mParticleColour);
    }

    public enum FlourishPerformance
    {
        Poorly,
        Well,
        Perfectly
    }

    private void FireEvent()
    {
        // Grade distance is |hoop y - neck y| over half the renderer height: a 200-unit-tall hoop
        // with the neck 40 units off centre gives 0.4, graded Well for 2000 points.
        float diff = transform.position.y - m_player.NeckPosition.y;
        float percAway = diff / (renderer.bounds.size.y*0.5f);

        percAway = Mathf.Abs(percAway);

        if(percAway >= GoodCutoffPercentage)
        {
            mParticleColour = mPoorlyColour;
            Singleton<Scoring>.Instance.PerformedFlourish(FlourishPerformance.Poorly);
            Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_04"), mPoorlyColour, 2.5f);
            AddPoints(1000);
        }
        else if (percAway >= PerfectCutoffPercentage)
        {
            mParticleColour = mWellColour;
            Singleton<Scoring>.Instance.PerformedFlourish(FlourishPerformance.Well);
            Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_05"), mWellColour, 2.5f);
            AddPoints(2000);
        }
        else
        {
            mParticleColour = mPerfectColour;
            Singleton<Scoring>.Instance.PerformedFlourish(FlourishPerformance.Perfectly);
            Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_POSITIVE_FEEDBACK_06"), mPerfectColour, 2.5f);
            AddPoints(5000);
        }

        // Counts the hit in both the lifetime stat and this run's stat.
        Singleton<StatsController>.Instance.LightHoopsUsedTotal++;
        Singleton<StatsController>.Instance.ThisRun.LightHoopsUsed++;

        Singleton<SoundManager>.Instance.OnLightHoopUsed();
    }

    private FlourishExtraType GetSpawnExtraType()
    {
        // With the default 30, chance is 70, so a roll above 70 succeeds about 30% of the time.
        float rand = UnityEngine.Random.Range(0f, 100f);
        float chance = 100 - ChanceToSpawnCollectable;

        FlourishExtraType type = FlourishExtraType.None;
        if(rand > chance)
        {
            // Spawner order sets the priority: the first ShouldSpawn that accepts wins, and if
            // none accepts the type stays None.
            if(MysteryBoxSpawner.Instance.ShouldSpawn(true))
            {
                type = FlourishExtraType.MysteryBoxToken;
            }
            else if(Keyspawner.Instance.ShouldSpawn(true))
            {
                type = FlourishExtraType.Key;
            }
            else if(AmmoSpawner.Instance.ShouldSpawn(true))
            {
                type = FlourishExtraType.Ammo;
            }
        }

        return type;
    }

    bool SpawnCollectable(FlourishExtraType collType, Vector3 pos)
    {
        GameObject spawnedObject = null;
        // None matches no case, so spawnedObject stays null and the method returns false.
        switch (collType)
        {
            
            case FlourishExtraType.Ammo:
                spawnedObject = AmmoSpawner.Instance.Spawn(pos.xy(), false, true);
                break;
            case FlourishExtraType.Key:
                spawnedObject = Keyspawner.Instance.Spawn(pos.xy(), false, true);
                break;
            case FlourishExtraType.MysteryBoxToken:
                spawnedObject = MysteryBoxSpawner.Instance.Spawn(pos.xy(), false, true);
                break;
        }
        
        if (spawnedObject)
        {
            mSpawnedCollected = spawnedObject.GetComponent<Collectable>();
            if(mSpawnedCollected)
            {
                // Held still at the orb's position until Update releases it on pooling.
                mSpawnedCollected.MovementType = Collectable.eMovementType.Still;
            }
        }

        return spawnedObject != null;
    }

    

    public float GetCamSpeed()
    {
        // Returns 0 until the first Activate.
        return m_camSpeed;
    }
}
