/*
 * A spider hanging from a web that scrolls left with the track. When its SpiderWeb is hit, WebHit
 * starts a fall that ProcessFalling animates each frame while the web is moved away. Landing on
 * water kills the spider through OnHit with a splash effect. Landing on a floor only plays a
 * landing sound, and the spider keeps scrolling. Past x = -100 it deactivates and counts a miss.
 */
using UnityEngine;
using LitJson;

public class SpiderHanging : Baddie
{
    /// <summary>
    /// The default of 0 makes the spider move at exactly the track's speed.
    /// </summary>
    public float MoveSpeed = 0;

    public override void Awake()
    {
        base.Awake();

        // Looked up once. GetComponentInChildren also searches this object itself. The result may
        // be null, which the falling code checks.
        mSpiderWebComponent = GetComponentInChildren<SpiderWeb>();
    }

    //----------------------------------- 
    float mStartYPos;
    float mEndYPos;
    float mFallt;

    //-----------------------------------
    enum eFallState
    {
        None,
        Falling,
        Landed
    }

    /// <summary>
    /// None while hanging, Falling after WebHit, and Landed once the fall completes.
    /// </summary>
    eFallState mFallState;

    public override void        OnEnable()
    {
        base.OnEnable();
        EventsEngine.OnLevelRestarted += OnLevelRestarted;

        animation.Stop();
        animation.Play();

        Singleton<SoundManager>.Instance.OnHangingSpiderAppeared();

        // Reset on each enable so a reused spider hangs again.
        mFallState              = eFallState.None;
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

        // This runs before the pause check, so IsGamePaused does not gate it.
        ProcessFalling();

        if (Singleton<GameController>.Instance.IsGamePaused == false)
        {
            Vector3 _newPos     = transform.position;            
            _newPos.x           -= (Singleton<GameController>.Instance.TrackSpeed + MoveSpeed) * Time.deltaTime;
            transform.position  = _newPos;
                       
            if (transform.position.x < -100)
            {
                Singleton<StatsController>.Instance.ThisRun.HangingSpidersMissed++;
                Singleton<StatsController>.Instance.ThisRun.SpidersMissed++;
                Singleton<SoundManager>.Instance.OnBaddieMissed();
                gameObject.SetActive(false);
            }
        }
    }
    
    void                        OnLevelRestarted()
    {
        Die();
    }

    //-----------------------------------
    public override void OnHit()
    {
	Singleton<QuestManager>.Instance.CachedQuestEventEntries["spiders_defeated"].Value++;
        //Death effect
        GameObject          _effect         = GOPool.Instance.Pop("BaddieDeathEffectSpider");

        SpiderDeathEffect   _spiderEffect   = _effect.GetComponent<SpiderDeathEffect>();
        _spiderEffect.SetScoreParticles(false, transform.position.y);

        
        Vector3             _position       = transform.position;
        _position.z                         = -300;

        _effect.transform.position          = _position;
        // The death effect is raised 20 units above the spider.
        _effect.transform.position          += new Vector3(0, 20, 0);

        Singleton<Scoring>.Instance.KilledSpider();
        Singleton<StatsController>.Instance.ThisRun.HangingSpidersKilled++;
        Singleton<StatsController>.Instance.ThisRun.SpidersKilled++;
        Singleton<StatsController>.Instance.HangingSpidersKilledTotal++;
        Singleton<StatsController>.Instance.SpidersKilledTotal++; 

        Singleton<SoundManager>.Instance.OnSpiderDeath();
        base.OnHit();
    }

    // Called from SpiderWeb.
    public void                 WebHit()
    {
        // Called by SpiderWeb on its first qualifying trigger hit.
        mFallState = eFallState.Falling;
        mFallt     = 0;

        mStartYPos = transform.position.y;
        // Over water the fall ends at y = 20 rather than at the floor height.
        mEndYPos = (Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water) ? 20 : Fhc.CurrentFloorHeight;
        Singleton<SoundManager>.Instance.OnHangingSpiderWebSnap();
    }

    private SpiderWeb mSpiderWebComponent;

    void                ProcessFalling()
    {
        switch (mFallState)
        {
            case eFallState.None:           break;
            case eFallState.Falling:        DoFalling();    break;
            case eFallState.Landed:         DoLanded();     break;
        }
    }

    void                DoFalling()
    {
        Vector3 _newPos = transform.position;

        // At 1.5 per second the fall takes about 0.67 seconds. The clamp lets mFallt reach 1 and
        // end it.
        mFallt              += Time.deltaTime * 1.5f;
        mFallt              = Mathf.Clamp(mFallt, 0, 1);

        // The cubic ease-in starts slowly and speeds up toward the end height.
        _newPos.y           = Mathf.Lerp(mStartYPos, mEndYPos, AnimationCurves.EaseIn(mFallt, EasingType.Cubic));

        if (mSpiderWebComponent)
        {
            // Passes this frame's change in y. SpiderWeb.Move subtracts it from the web's y and
            // adds a rise of 1000 units per second, so the web pulls upward instead of dropping
            // with the spider.
            mSpiderWebComponent.Move((_newPos.y - transform.position.y));
        }

        transform.position = _newPos;

        if (mFallt >= 1)
        {
            mFallState = eFallState.Landed;

            if (mSpiderWebComponent)
            {
                // Hide moves the web to y = 10000. SpiderWeb.OnEnable puts it back on reuse.
                mSpiderWebComponent.Hide();
            }

            if (Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water)
            {
                Singleton<SoundManager>.Instance.OnDeathByWater();
                GameObject _waterDeathEffect = GOPool.Instance.Pop((Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.TheCaves)?"PlayerDeathEffectWaterCave":"PlayerDeathEffectWater");

                if (_waterDeathEffect != null)
                {
                    Vector3 _pos = transform.position;
                    // The splash is placed at the spider's x, with y fixed at 40.
                    _pos.y = 40;
                    _waterDeathEffect.GetComponent<PlayerDeathEffect>().Reset(_pos);
                }

                // A water landing counts as a kill, with the score, quest and stats that OnHit
                // records.
                OnHit();
            }
            else
            {
                Singleton<SoundManager>.Instance.OnSpiderFallingHasLanded(Fhc.FloorType == GameController.FloorTypes.Wood, false);
            }
        }

    }

    void                DoLanded()
    {
        // A landed spider needs no extra per-frame work; Update still scrolls it horizontally.
        return;
    }

}
