/*
 * Base behaviour for pooled pickups that scroll left with the track. Update advances the position
 * according to MovementType, and CheckForActivate marks the item active once it is within 100
 * units of the right screen edge. CleanUp returns the item to the pool when it is collected or
 * when it passes x = -50. Active Default items bob between 25% and 70% of screen height, reversing
 * direction every TimeToMove seconds. The level-restart handler is subscribed in Start and removed
 * in OnDestroy, so pooled inactive instances stay subscribed and filter themselves by
 * activeInHierarchy.
 */
using UnityEngine;

public class Collectable : CachedBehaviour
{
    public enum eMovementType
    {
        Default,
        Still,
        None,
    }

    //------------------------
    public bool                     WasCollected                { get; protected set;        }
    public bool                     IsActive                    { get; protected set; }
    public eMovementType            MovementType                { get; set; }
    //------------------------
    // Unity overrides.
    protected virtual void OnEnable()
    {
        // Pooled objects keep their field values between uses, so each flag the movement code
        // depends on is reset here.
        WasCollected            = false;
        IsActive                = false;
        mMoveUp                 = true;

        // This removes the object from the player's colliding-object list so that a reused pickup
        // carries no earlier contact. The call is guarded against a null controller or Switch.
        if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.Switch != null)
            Singleton<GameController>.Instance.Switch.RemoveCollidingObject(this.gameObject);

        // This is the starting y of the first bob lerp: 100 units above the default floor
        // position.
        mLastPos                = Singleton<GameController>.Instance.DefaultFloorPos + 100;
        mLastSpeed              = 0;

        // Code that wants a different movement type has to set it after the object is enabled, as
        // Slug does, because this line overwrites it.
        MovementType         = eMovementType.Default;
    }
    
    protected virtual void OnLevelRestarted()
    {
        // The handler stays subscribed while the object sits inactive in the pool, so only live
        // items are counted as missed and reset here.
        if (gameObject != null && gameObject.activeInHierarchy)
        {
            WasMissed();
            Reset();
        }
    }
    //------------------------
    protected virtual void OnDisable()
    {
        Reset();
    }
    //------------------------
    protected virtual void Reset()
    {
        MovementType            = eMovementType.Default;
    }
    //------------------------
    protected virtual void Start()
    {
        // The bob limits are computed once from the camera's screen height. For a height of 640
        // they are 448 and 160.
        mMaxHeight              = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.70f;
        mMinHeight              = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.25f;

        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }
    //------------------------
    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }
    //------------------------
    protected virtual void Update()
    {
        if (WasCollected || Singleton<GameController>.Instance.IsGamePaused)
            return;
        //------------
        float   _xPos   = transform.position.x;
        float   _yPos   = transform.position.y;

        // eMovementType.None has no case here, so slug-spawned items are not moved by this code
        // and depend on WasSpawnedBySlug for activation.
        switch(MovementType)
        {
            case eMovementType.Default:

                DoDefaultMovementType(ref _xPos, ref _yPos);
                break;

            case eMovementType.Still:

                DoStillMovementType(ref _xPos, ref _yPos);
                break;
        }

        //------------
        if (IsActive)
        {
            // The item is deactivated only once it is more than 200 units past the right edge.
            // Activation uses a threshold of width + 100.
            if (transform.position.x > Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width + 200f)
            {
                IsActive = false;                
                HasMovedOffScreen();
            }
        }

        //------------
        transform.position  = new Vector3(_xPos, _yPos, transform.position.z);
             
        // Past x = -50 the item counts as missed and is pushed back to the pool.
        if (_xPos < -50)
        {
            WasMissed();
        }
    }

    protected void              CheckForActivate()
    {
        // While the item is inactive, the movement methods call this every frame. It records
        // mStartTime so that the first bob segment starts from zero.
        if (transform.position.x <= Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width + 100)
        {
            IsActive                =   true;
            mStartTime              =   Time.time;
            HasAppearedOnScreen();
        }
    }

    public void                 WasSpawnedBySlug()
    {
        // Items with MovementType None never reach CheckForActivate through Update, so the spawner
        // activates them directly. This only succeeds if the spawn point is already at or left of
        // width + 100.
        CheckForActivate();
    }

    public virtual void         HasAppearedOnScreen()
    {
        mSoundStarted = true;
    }

    public virtual void         HasMovedOffScreen()
    {
        mSoundStarted = false;
    }

    public virtual void         Collect()
    {
        // Duplicate calls are ignored once the item has been collected.
        if (WasCollected)
            return;

        WasCollected = true;
        CleanUp();
    }

    protected virtual void      WasMissed()
    {
        mSoundStarted = false;
        CleanUp();
    }

    protected void              CleanUp()
    {
        GOPool.Instance.Push(gameObject);
    }
    
    protected virtual void      DoDefaultMovementType(ref float xPos, ref float yPos)
    {
        // Inactive items travel at full TrackSpeed. Once active they move at half speed, with
        // SpeedHoopIncrease added before halving while a speed hoop is running.
        float trackSpeed = Singleton<GameController>.Instance.TrackSpeed;

        if (IsActive)
        {
            trackSpeed = (Singleton<GameController>.Instance.PerformingSpeedHoop) ? Singleton<GameController>.Instance.TrackSpeed + Singleton<GameController>.Instance.SpeedHoopIncrease : Singleton<GameController>.Instance.TrackSpeed;
            trackSpeed /= 2;


            //===========================
            bool    _slowingDown    = trackSpeed < mLastSpeed;

            // When the speed drops, the drop is applied twice. A last speed of 200 and a new one
            // of 150 give 150 - 50 = 100. A large drop, such as 200 to 50, gives -100, which moves
            // the item right.
            trackSpeed              = (_slowingDown) ? trackSpeed - (mLastSpeed - trackSpeed) : trackSpeed;

            // mLastSpeed is held during a Flourish slowdown or after the player dies, so the
            // reduction keeps being measured from the earlier speed on every frame. Otherwise
            // mLastSpeed follows the adjusted speed.
            mLastSpeed              = _slowingDown && (Singleton<GameController>.Instance.SlowDownCause == GameController.SlowDownCauses.Flourish || Singleton<GameController>.Instance.Switch.IsAlive() == false)? mLastSpeed : trackSpeed;
        }       

        xPos -= trackSpeed * Time.deltaTime;

        if (!IsActive)
        {
            CheckForActivate();
        }
        else       // do height
        {
            // mTimer is the fraction of the current TimeToMove segment. With TimeToMove at 1 and
            // 0.5 s elapsed it is 0.5, so the eased lerp sits halfway between mLastPos and the
            // target.
            mTimer              = (Time.time - mStartTime) / TimeToMove;

            yPos                = Mathf.Lerp(mLastPos, (mMoveUp) ? mMaxHeight : mMinHeight, AnimationCurves.EaseInOut((double)mTimer, EasingType.Quadratic));

            // At the end of a segment the direction flips and the current y becomes the next
            // start. Each swing therefore runs from the height reached to the opposite limit.
            if (mTimer >= 1)
            {
                mTimer          = 0;
                mMoveUp         = !mMoveUp;
                mLastPos        = transform.position.y;
                mStartTime      = Time.time;
            }
        }
    }

    private void                DoStillMovementType(ref float xPos, ref float yPos)
    {
        // Still items scroll at full TrackSpeed with no halving and no bobbing, so they keep their
        // spawn height.
        float trackSpeed = Singleton<GameController>.Instance.TrackSpeed;

        xPos -= trackSpeed * Time.deltaTime;

        if (!IsActive)
        {
            CheckForActivate();
        }
    }

    public bool                 IsFromSlug()
    {
        // Slug sets None on the items it spawns, so None marks an item as coming from a slug.
        return (MovementType == eMovementType.None);
    }



    float           mMaxHeight;
    float           mMinHeight;

    float           mLastPos;

    float           mTimer;
    float           mStartTime;

    /// <summary>
    /// Length in seconds of one bob from one height limit to the other.
    /// </summary>
    public float    TimeToMove      = 1; // seconds
    
    private bool    mMoveUp         = true;

    /// <summary>
    /// Speed from the previous active frame, used to detect slowing down.
    /// </summary>
    protected float mLastSpeed;    
    /// <summary>
    /// True from HasAppearedOnScreen until the next HasMovedOffScreen or WasMissed. Subclasses use
    /// it to decide whether a missed sound is still owed.
    /// </summary>
    protected bool  mSoundStarted;
}
