/*
 * A slug enemy that scrolls with the track and runs a small coroutine state machine. NextState
 * starts the coroutine for the current SlugState, and each coroutine changes the state and calls
 * NextState when it ends. Wait idles until the slug crosses FireDistancePercent of the screen
 * width. Fire launches either a bullet or a collectable, then switches to Fleeing once the walk
 * clip plays; Fleeing has no coroutine. Die stops all coroutines. Passing x = -200 kills the slug
 * and counts a miss, while OnHit records a kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class Slug : Baddie
{
    public enum SlugFireType
    {
        Bullet,
        Key,
        MysteryBoxToken,
        Ammo,
    }

    public enum SlugStates
    {
        Waiting,
        PoweringUp,
        Firing,
        Fleeing,
        Dead
    }

    [HideInInspector]
    public SlugStates           SlugState;
    public GameObject           Bullet;

    [Range(0.0f, 1.0f)]
    public float                FireDistancePercent         = 0.85f;
    /// <summary>
    /// Percentage chance, from 0 to 100, that a shot is replaced by a collectable. The bullet
    /// threshold is 100 minus this value.
    /// </summary>
    public int                  ChanceToSpawnCollectable    = 30;

    float                       mChanceToFireBullet;
    SlugFireType                mBulletType;
    public Transform            FirePosTransform;
    Vector3                     mFirePos;
    //--------------------------------------------------------------------------------------------------
    public override void        OnEnable()
    {
        base.OnEnable();
        EventsEngine.OnLevelRestarted += OnLevelRestarted;

        SlugState = SlugStates.Waiting;
        Singleton<SoundManager>.Instance.OnSlugAppeared();

        // The default of 30 gives a bullet threshold of 70 for PickBulletType.
        mChanceToFireBullet = 100 - ChanceToSpawnCollectable;

        // Starts the Wait coroutine, since the state was just set to Waiting.
        NextState();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }
    //--------------------------------------------------------------------------------------------------
    void                        OnLevelRestarted()
    {
        Die();
    }

    //--------------------------------------------------------------------------------------------------
    void                        LateUpdate()
    {
       if (Singleton<GameController>.Instance.IsGamePaused == true)
            return;

        Vector3 _position   = transform.position;
        // DeltaTrackSpeed is applied as it is, without multiplying by Time.deltaTime.
        _position.x         -= Singleton<GameController>.Instance.DeltaTrackSpeed;
        transform.position  = _position;

        if (transform.position.x < -200)
        {
            Die();
            Singleton<StatsController>.Instance.ThisRun.SlugsMissed++;
            Singleton<SoundManager>.Instance.OnBaddieMissed();
        }


    }

    IEnumerator                 Wait()
    {
        // PingPong keeps the power-up pose cycling while the slug waits.
        animation["PowerUp"].wrapMode = WrapMode.PingPong;
        
        animation.CrossFade("PowerUp", 0.25f);

        while (SlugState == SlugStates.Waiting)
        {
            if (transform.position.x <= Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * FireDistancePercent)
            {
                // Wait sets Firing directly rather than PoweringUp.
                SlugState = SlugStates.Firing;
            }

            yield return null;
        }

        NextState();
    }

    IEnumerator                 PowerUp()
    {
        float           _speed      = 1f;

        // Above a track speed of 400, the animation plays faster by the factor from
        // GetTrackSpeedIncrease. The wait is divided by the same factor, so it ends when the clip
        // does.
        if (Singleton<GameController>.Instance.TrackSpeed > 400f)
            _speed      = Singleton<GameController>.Instance.GetTrackSpeedIncrease();

        animation["PowerUp"].speed  = _speed;
        animation.CrossFade("PowerUp");

        yield return new WaitForSeconds(animation["PowerUp"].length / _speed);


        SlugState = SlugStates.Firing;

        NextState();
    }


    IEnumerator                 Fire()
    {
        animation.CrossFade("Shoot", 0.25f);
        animation.CrossFadeQueued("PowerUp", 0.25f);

        PickBulletType();
        
        bool    _wasSomethingFired = false;

        // A collectable is tried first. If its spawner returns nothing, MakeNonBullet returns
        // false and a normal bullet is fired instead, so each Fire still shoots.
        if (mBulletType != SlugFireType.Bullet)
            _wasSomethingFired = MakeNonBullet();

        if (_wasSomethingFired == false)
            MakeBullet();


        // The change to Fleeing depends on the walk clip playing; neither Shoot nor PowerUp is
        // that clip.
        while(SlugState == SlugStates.Firing)
        {
           if (animation.IsPlaying("walk") == true)
          {
               SlugState = SlugStates.Fleeing;
          }
            
            yield return null;
        }

        NextState();
    }
  
    private void                NextState()
    {
        // Fleeing and Dead have no case, so reaching either one ends the coroutine chain.
        switch (SlugState)
        {
            case SlugStates.Waiting:        StartCoroutine(Wait());     break;
            case SlugStates.PoweringUp:     StartCoroutine(PowerUp());  break;
            case SlugStates.Firing:         StartCoroutine(Fire());     break;
        }
    }


    public void PickBulletType()
    {
        // With the default of 30, a roll of 42 is at most 70, so a bullet is fired. A roll of 85
        // goes on to the spawners.
        float   _random     = UnityEngine.Random.Range(0f, 100f);

        mBulletType         = SlugFireType.Bullet;

        // During a speed hoop the threshold is 0, so nearly every roll goes on to the collectable
        // spawners.
        if (_random <= (Singleton<GameController>.Instance.PerformingSpeedHoop == true ? 0 : mChanceToFireBullet))
            return;

        // The spawners are asked in the order mystery box, key, ammo. If none of them agrees, the
        // type stays Bullet.
        if (MysteryBoxSpawner.Instance.ShouldSpawn(true))
            mBulletType = SlugFireType.MysteryBoxToken;

        else    if (Keyspawner.Instance.ShouldSpawn(true))      mBulletType = SlugFireType.Key;

        else    if (AmmoSpawner.Instance.ShouldSpawn(true))     mBulletType = SlugFireType.Ammo;
    }

    public override void 	    Die()
    {
        base.Die();
        mIsAlive    = false;

        // Stopping the coroutines means no further state change runs on a dead slug.
        StopAllCoroutines();
    }
    //--------------------------------------------------------------------------------------------------
    public override void        OnHit()
    {
        Singleton<QuestManager>.Instance.CachedQuestEventEntries["slugs_defeated"].Value++;

        //Death effect
        GameObject      _effect         = GOPool.Instance.Pop("BaddieDeathEffectSlug");

        Vector3         _position       = transform.position;
        _position.z                     = -300;

        _effect.transform.position      = _position;
        // Dead ends the Fire loop's condition, and NextState has no case for it, so the state
        // machine halts.
        SlugState           = SlugStates.Dead;

        Singleton<Scoring>.Instance.KilledSlug();
        Singleton<StatsController>.Instance.ThisRun.SlugsKilled++;
        Singleton<StatsController>.Instance.SlugsKilledTotal++;

        Singleton<SoundManager>.Instance.OnSlugDeath();

        base.OnHit();
    }

    //--------------------------------------------------------------------------------------------------
    void                        MakeBullet()
    {
        // Pops a pooled instance by the prefab's name and shoots it at the player's object.
        GameObject      _bullet     = GOPool.Instance.Pop(this.Bullet.name);

        mFirePos                    = FirePosTransform.position;
        // The fire point is 10 units left of and 5 units below FirePosTransform. MakeNonBullet
        // uses the same offset.
        mFirePos.x                  -= 10f;
        mFirePos.y                  -= 5;

        _bullet.transform.position  = mFirePos;

        BaddieBullet    _baddieBullet   = _bullet.GetComponent<BaddieBullet>();

        _baddieBullet.Shoot(Singleton<GameController>.Instance.Switch.gameObject, BaddieBullet.ShotType.Normal);

        Singleton<SoundManager>.Instance.OnSlugAttack();
    }
    
    private bool        MakeNonBullet()
    {
        mFirePos                    = FirePosTransform.position;
        mFirePos.x                  -= 10f;
        mFirePos.y                  -= 5;

        GameObject      _spawned    = null;

        switch (mBulletType)
        {
            case SlugFireType.Key:                  _spawned = Keyspawner.Instance.Spawn(mFirePos.xy(), true, true);             break;            
            case SlugFireType.Ammo:                 _spawned = AmmoSpawner.Instance.Spawn(mFirePos.xy(), true, true);            break;
            case SlugFireType.MysteryBoxToken:      _spawned = MysteryBoxSpawner.Instance.Spawn(mFirePos.xy(), true, true);      break;
        }

        if (_spawned)
        {
            Collectable     _col    = _spawned.GetComponent<Collectable>();

            if (_col != null)
            {
                // None must be set before WasSpawnedBySlug, because activation calls
                // HasAppearedOnScreen, and for ammo that method checks IsFromSlug. Setting None
                // here also overrides the Default that Collectable.OnEnable assigned.
                _col.MovementType      = Collectable.eMovementType.None;
                _col.WasSpawnedBySlug();
            }

            // A spawned object may also carry a BaddieBullet. In that case it is fired at the
            // player like a normal shot.
            BaddieBullet    _baddieBullet   = _spawned.GetComponent<BaddieBullet>();

            if (_baddieBullet != null)
                _baddieBullet.Shoot(Singleton<GameController>.Instance.Switch.gameObject, BaddieBullet.ShotType.Normal);

            Singleton<SoundManager>.Instance.OnSlugAttack();
        }

        // Returns false when the spawner gave no object, which tells Fire to shoot a bullet
        // instead.
        return (_spawned != null);
    }
}
