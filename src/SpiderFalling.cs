/*
 * A spider that starts on the ceiling and scrolls with the track until mid-screen, then runs
 * right. Past 95% of the screen width, if a downward ray finds nothing on layer mask 16, it flips,
 * falls to the floor and runs left at TrackSpeed plus MoveSpeed. Update dispatches on mMoveState,
 * and each state method moves the spider and chooses the next state. A spider that overshoots 110%
 * of the width or passes x = -100 is counted as missed through Cleanup. ForceKill, used on contact
 * with spikes, kills it without scoring.
 */
using UnityEngine;
using LitJson;

public class SpiderFalling : Baddie
{
    public float MoveSpeed = 250;

    float mScreenDropPosition;
    float mOffScreenKillPosition;

    enum eMoveState
    {
        InitialMoveOnTop,
        MoveForwardTop,
        FlipDown,
        MoveForwardBot
    }

    eMoveState mMoveState;

    /// <summary>
    /// Authored rotation, captured in Awake and restored on each enable, because the fall turns the
    /// spider 180 degrees about x.
    /// </summary>
    private Quaternion mInitialRotate = Quaternion.identity;

    //-----------------------------------
    public override void        Awake()
    {
        base.Awake();

        mInitialRotate      = transform.rotation;

        float   _width      = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width;
        // Both thresholds are fixed in Awake from the screen width. For a width of 1000, the drop
        // point is 950 and the kill point is 1100.
        mScreenDropPosition = _width * 0.95f;
        mOffScreenKillPosition  = _width * 1.1f;
    }

    public override void        OnEnable()
    {
        // Restoring the rotation before base.OnEnable undoes the flip left over from an earlier
        // use of this pooled object.
        transform.rotation  = mInitialRotate;

        base.OnEnable();
        EventsEngine.OnLevelRestarted += OnLevelRestarted;

        Reset();
        // Idle plays until DoInitialMoveOnTop starts the default animation at mid-screen.
        animation.Play("Idle");   
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    //-----------------------------------
    public override void        Update()
    {
        base.Update();

        if (Singleton<GameController>.Instance.IsGamePaused == false)
        {
            switch (mMoveState)
            {
                case eMoveState.InitialMoveOnTop:   DoInitialMoveOnTop();   break;
                case eMoveState.MoveForwardTop:     DoMoveForwardTop();     break;
                case eMoveState.FlipDown:           DoFlipDown();           break;
                case eMoveState.MoveForwardBot:     DoMoveForwardBot();     break;

            }
        }
    }

    void                        OnLevelRestarted()
    {
        Reset();
        Die();
    }

    void                        Reset()
    {
        mMoveState              = eMoveState.InitialMoveOnTop;

        Quaternion      _rotate = transform.rotation;
        // Only the x angle is zeroed; y and z are kept.
        _rotate.eulerAngles     = new Vector3(0f, _rotate.eulerAngles.y, _rotate.eulerAngles.z);
        transform.rotation      = _rotate;
    }

    //-----------------------------------
    public override void OnHit()
    {
	Singleton<QuestManager>.Instance.CachedQuestEventEntries["spiders_defeated"].Value++;
        //Death effect
        GameObject          _effect         = GOPool.Instance.Pop("BaddieDeathEffectSpider");

        SpiderDeathEffect   _spiderEffect   = _effect.GetComponent<SpiderDeathEffect>();
        // The upper flag is passed as true whatever the spider's current height.
        _spiderEffect.SetScoreParticles(true, transform.position.y);

        
        Vector3             _position       = transform.position;
        _position.z                         = -300;

        _effect.transform.position          = _position;

        // The kill is counted both as a falling spider and as a spider, in the per-run stats and
        // in the totals.
        Singleton<Scoring>.Instance.KilledFallingSpider();
        Singleton<StatsController>.Instance.ThisRun.FallingSpidersKilled++;
        Singleton<StatsController>.Instance.ThisRun.SpidersKilled++;
        Singleton<StatsController>.Instance.FallingSpidersKilledTotal++;
        Singleton<StatsController>.Instance.SpidersKilledTotal++;

        Singleton<SoundManager>.Instance.OnSpiderDeath();
        base.OnHit();
    }

    public void                 ForceKill()
    {
        // Unlike OnHit, this records no score, quest progress or kill statistic.
        Die();

        GameObject      _effect         = GOPool.Instance.Pop("BaddieDeathEffectSpider");

        Vector3         _position       = transform.position;
        _position.z                     = -300;
        _effect.transform.position      = _position;
        Singleton<SoundManager>.Instance.OnSpiderDeath();
    }

    //-----------------------------------
    private void DoInitialMoveOnTop()
    {
        Vector3 _newPos     = transform.position;
        // In this state the spider scrolls with the track only; MoveSpeed is not added.
        _newPos.x           -= Singleton<GameController>.Instance.TrackSpeed * Time.deltaTime;
        transform.position  = _newPos;

        float   _width      = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width;

        if (transform.position.x < (_width * 0.5f))
        {
            animation.Play();
            Singleton<SoundManager>.Instance.OnSpiderAppeared();
            mMoveState      = eMoveState.MoveForwardTop;
        }
    }

    private void DoMoveForwardTop()
    {
        Vector3 _newPos     = transform.position;
        // Runs right at 300 units per second, regardless of track speed.
        _newPos.x           += 300 * Time.deltaTime;

        // If the spider is past the drop point but something lies below it, it keeps running right
        // until the kill point and is counted as missed.
        if (_newPos.x > mScreenDropPosition && CheckCanFall())
        {
            StartFall();
        }
        else if (_newPos.x > mOffScreenKillPosition)
        {
            Cleanup();
        }

        transform.position  = _newPos;
    }

    private void StartFall()
    {
        Singleton<SoundManager>.Instance.OnSpiderStopped();
        mStartPos           = transform.position;
        mEndPos             = transform.position;
        mEndPos.y           = Fhc.CurrentFloorHeight;
        // mFallt is the fall's progress from 0 to 1. The start and end points differ only in y,
        // and the end is at the floor height.
        mFallt              = 0;
        animation.Play("Flip");
        mMoveState          = eMoveState.FlipDown;

        mRotateTo           = transform.rotation;
        Quaternion      _rotate = transform.rotation;
        // The target rotation is the current one turned 180 degrees about x. DoFlipDown reaches it
        // with RotateTowards.
        mRotateTo.eulerAngles   = new Vector3(_rotate.eulerAngles.x - 180, _rotate.eulerAngles.y, _rotate.eulerAngles.z);
    }

    Vector3         mStartPos;
    Vector3         mEndPos;
    float           mFallt;
    Quaternion      mRotateTo;

    private void DoFlipDown()
    {
        Vector3     _newPos     = transform.position;

        // At 1.5 per second the fall lasts about 0.67 seconds. The clamp lets mFallt reach 1,
        // which ends the fall.
        mFallt              += Time.deltaTime * 1.5f;
        mFallt              = Mathf.Clamp(mFallt, 0f, 1f);
        _newPos             = Vector3.Lerp(mStartPos, mEndPos, AnimationCurves.EaseInOut((double)mFallt, EasingType.Cubic));

        // Both endpoints move left with the track each frame, so the falling spider keeps
        // scrolling with the level.
        mStartPos.x         -= Singleton<GameController>.Instance.DeltaTrackSpeed;
        mEndPos.x           -= Singleton<GameController>.Instance.DeltaTrackSpeed;

        float       _newY   = Fhc.CurrentFloorHeight;

        // The turn is limited to 500 degrees per second, so the 180-degree flip takes about 0.36
        // seconds and finishes before the fall does.
        transform.rotation  = Quaternion.RotateTowards(transform.rotation, mRotateTo, 500f * Time.deltaTime);

        // The spider lands early, snapping to the floor, if the floor is above the lerped y.
        if (_newPos.y < _newY || mFallt >= 1f)
        {
            _newPos.y           = _newY;
            mMoveState          = eMoveState.MoveForwardBot;
            animation.Play("Walk");
            Singleton<SoundManager>.Instance.OnSpiderFallingHasLanded(Fhc.FloorType == GameController.FloorTypes.Wood, true);
        }

        transform.position  = _newPos;


    }

    private void DoMoveForwardBot()
    {
        Vector3 _newPos     = transform.position;
        _newPos.x           -= (Singleton<GameController>.Instance.TrackSpeed + MoveSpeed) * Time.deltaTime;
        // y follows the floor height every frame, so the spider keeps to floor changes.
        _newPos.y           = Fhc.CurrentFloorHeight;

        transform.position  = _newPos;

        if (transform.position.x < -100)
        {
            Cleanup();
        }
    }

    private bool CheckCanFall()
    {
        RaycastHit      _hit;

        // Returns true only when a 1000-unit downward ray from the spider hits nothing on layer
        // mask 16.
        return (false == Physics.Raycast(transform.position, Vector3.down, out _hit, 1000f, 16));
    }

    private void Cleanup()
    {
        Singleton<StatsController>.Instance.ThisRun.SpidersMissed++;
        Singleton<StatsController>.Instance.ThisRun.FallingSpidersMissed++;
        Singleton<SoundManager>.Instance.OnBaddieMissed();
        // Deactivating also unsubscribes from restarts through OnDisable.
        gameObject.SetActive(false);
    }

    public void                 ForceFall()
    {
        // The spider falls only from the two ceiling states, and, as with the automatic drop, only
        // when CheckCanFall finds nothing below.
        if ( ( mMoveState == eMoveState.InitialMoveOnTop || mMoveState == eMoveState.MoveForwardTop) && CheckCanFall() )
        {
            StartFall();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Spikes kill the spider through ForceKill, with no score.
        if( other.tag == "Obstacle_Spikes" )
        {
            ForceKill();
        }
    }
}
