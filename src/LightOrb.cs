/*
 * A pooled light orb with three behaviours: it drifts left with the track, follows a placement
 * transform for flourishes or fish, or homes in on the player after FlyToPlayer. Touching the
 * PlayerBounds trigger awards score, sound and orb counts, then returns the orb to the pool.
 * Leaving the screen on the left or a level restart returns it as missed. Reset clears every mode
 * flag and runs on enable and before each return to the pool, so a reused orb starts in drift
 * mode.
 */
using UnityEngine;
public class LightOrb : CachedBehaviour
{
    public Transform TransformToFollow { get; set; }

    public bool IsFlyingToPlayer = false;
    public bool MovesWithOtherGO = false;

    public bool IsPartOfAFlourish = false;
    public bool IsPartOfAFish = false;

    /// <summary>
    /// Stops repeated trigger contacts from collecting the same orb twice.
    /// </summary>
    private bool mHasBeenCollected = false;

    private Player mSwitchRef = null;
    private Vector3 m_initialFireVector = Vector3.zero;
    /// <summary>
    /// Seconds of straight travel along the fire vector before homing begins.
    /// </summary>
    private float m_initialFireTime = 0.25f;
    private float m_flyingStartTime = 0f;
    private float m_speed = 2f;

    private void Awake()
    {
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    private void OnEnable()
    {
        Reset();

        // The player reference is cached once and kept across pool reuse.
        if (mSwitchRef == null)
        {
            mSwitchRef = Singleton<GameController>.Instance.Switch;
        }
    }

    private void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    private void OnLevelRestarted()
    {
        // Only orbs still in play are handled; those already left of x=0 are also counted as
        // missed.
        if (mHasBeenCollected == false && gameObject != null && gameObject.activeInHierarchy)
        {
            if (transform.position.x < 0)
            {
                Singleton<StatsController>.Instance.ThisRun.OrbsMissed++;
            }

            Reset();
            GOPool.Instance.Push(gameObject);
        }
    }

    public void Reset()
    {
        mHasBeenCollected = false;
        IsFlyingToPlayer = false;
        MovesWithOtherGO = false;
        IsPartOfAFlourish = false;
        IsPartOfAFish = false;
        TransformToFollow = null;
    }

    void Update()
    {
        if (Singleton<GameController>.Instance.IsGamePaused)
        {
            return;
        }

        if (IsFlyingToPlayer)
        {
            UpdateFlight();
        }

        // Follow modes need TransformToFollow, which LightOrbPlacement.Init sets and Reset clears.
        if (IsPartOfAFlourish || IsPartOfAFish)
        {
            transform.position = TransformToFollow.position;
        }
        else if (!MovesWithOtherGO && !IsFlyingToPlayer)
        {
            Vector3 pos = transform.position;
            pos.x -= Singleton<GameController>.Instance.DeltaTrackSpeed;
            transform.position = pos;
        }

        // Applies in every mode, including flying orbs that pass x=-100.
        if (transform.position.x < -100)
        {
            Singleton<StatsController>.Instance.ThisRun.OrbsMissed++;
            Reset();
            GOPool.Instance.Push(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (mHasBeenCollected)
        {
            return;
        }

        if (other.tag == "PlayerBounds")
        {
            // Homing orbs skip this scoring call.
            if (IsFlyingToPlayer == false)
            {
                Singleton<Scoring>.Instance.CollectedLightOrb(IsPartOfAFish);
            }

            Singleton<SoundManager>.Instance.OnLightOrbCollected();

            // Plain drifting orbs, and flourish orbs while no flourish is running, show 1000 in
            // the score effects. Fish orbs play 5000, and flourish orbs during an active flourish
            // add 1000 to that flourish.
            if (IsPartOfAFish == false && ((IsPartOfAFlourish == false || Singleton<GameController>.Instance.PerformingFlourish == false) && IsFlyingToPlayer == false))
            {
                mSwitchRef.ScoreEffects.AddScore(1000);
            }
            else if (IsPartOfAFish)
            {
                mSwitchRef.ScoreEffects.PlayScore(5000);
            }
            else if (IsPartOfAFlourish && FlightFlourish.sActiveFlourish != null && FlightFlourish.sActiveFlourish.gameObject.activeInHierarchy)
            {
                FlightFlourish.sActiveFlourish.AddPoints(1000);
            }

            Reset();
            GOPool.Instance.Push(gameObject);

            // With DoubleOrbsNextRun set, each pickup counts as 2 orbs everywhere below.
            int orbsToAdd = Singleton<GameController>.Instance.DoubleOrbsNextRun ? 2 : 1;
            Singleton<QuestManager>.Instance.CachedQuestEventEntries["light_orbs_collected"].Value += orbsToAdd;
            Singleton<GameController>.Instance.OrbsCollected += orbsToAdd;
            Singleton<GameController>.Instance.ChangeOrbs(orbsToAdd);
            mHasBeenCollected = true;
        }
    }

    public void FlyToPlayer(Vector3 initialFireVector, float speed)
    {
        IsFlyingToPlayer = true;
        m_flyingStartTime = Time.time;
        m_initialFireVector = initialFireVector;
        m_speed = speed;
    }

    /// <summary>
    /// Flight has two phases: first m_initialFireTime seconds along the fire vector, then each
    /// frame it turns toward the target and moves forward.
    /// </summary>
    private void UpdateFlight()
    {
        if (Time.time - m_flyingStartTime < m_initialFireTime)
        {
            transform.position += (m_initialFireVector * Time.deltaTime);
            return;
        }

        if (mSwitchRef.IsAlive())
        {
            transform.LookAt(mSwitchRef.PelvisPostion);
        }
        else
        {
            // fly off the screen to the left
            Vector3 target = mSwitchRef.PelvisPostion;
            target.x = -200;
            transform.LookAt(target);
        }

        float defaultSpeed = 0;

        if (Singleton<GameController>.Instance.PerformingFlourish)
        {
            // During a flourish, speed depends only on m_speed. Example: m_speed 10 gives 84+280 =
            // 364 units per second.
            defaultSpeed = ((8.4f * m_speed) + 280f);
        }
        else
        {
            // Otherwise speed scales from 2 to 5 times track speed, with m_speed read as a
            // percentage, and is clamped to 280..2000. Example: track speed 400 gives a minimum of
            // 800 and a maximum of 2000, so m_speed 50 gives 600+800 = 1400.
            float defaultMinSpeed = (Singleton<GameController>.Instance.TrackSpeed * 2);
            float defaultMaxSpeed = defaultMinSpeed * 2.5f;
            defaultSpeed = ((((defaultMaxSpeed - defaultMinSpeed) * 0.01f) * m_speed) + defaultMinSpeed);
            defaultSpeed = Mathf.Max(280, defaultSpeed);
            defaultSpeed = Mathf.Min(2000, defaultSpeed);
        }

        transform.Translate(Vector3.forward * defaultSpeed * Time.deltaTime);
    }
}
