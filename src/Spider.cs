/*
 * A ground or ceiling spider that runs left faster than the track, at TrackSpeed plus MoveSpeed,
 * and snaps to the current floor height unless IsUpsideDown is set. Past x = -100 it deactivates
 * and counts a miss. OnHit scores it as a ceiling or a floor kill depending on which half of the
 * screen it was in.
 */
using UnityEngine;
using LitJson;

public class Spider : Baddie
{
    public float MoveSpeed = 250;

    public bool IsUpsideDown
    {
        get;
        set;
    }

    //-----------------------------------
    public override void        OnEnable()
    {
        base.OnEnable();
        EventsEngine.OnLevelRestarted += OnLevelRestarted;

        animation.Play();

        Singleton<SoundManager>.Instance.OnSpiderAppeared();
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
            Vector3 _newPos     = transform.position;
            // MoveSpeed is added to the track speed, so with a TrackSpeed of 400 and the default
            // 250 the spider covers 650 units per second.
            _newPos.x           -= (Singleton<GameController>.Instance.TrackSpeed + MoveSpeed) * Time.deltaTime;

            if (!IsUpsideDown)
            {
                _newPos.y = Fhc.CurrentFloorHeight;
            }

            transform.position  = _newPos;

            if (transform.position.x < -100)
            {
                Singleton<StatsController>.Instance.ThisRun.SpidersMissed++;
                Singleton<SoundManager>.Instance.OnBaddieMissed();
                // Deactivating runs OnDisable, which also unsubscribes from level restarts.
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
        // A spider in the upper half of the screen counts as a ceiling spider. With a height of
        // 640, any y above 320 gives 5 orbs and the ceiling score instead of 3 orbs and the normal
        // score.
        bool _isUpper       =  transform.position.y > Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.5f;

        mExplosion.OrbCount = _isUpper ? 5 : 3;

        //Death effect
        GameObject          _effect         = GOPool.Instance.Pop("BaddieDeathEffectSpider");

        SpiderDeathEffect   _spiderEffect   = _effect.GetComponent<SpiderDeathEffect>();
        _spiderEffect.SetScoreParticles(_isUpper, transform.position.y);

        
        Vector3             _position       = transform.position;
        _position.z                         = -300;

        _effect.transform.position          = _position;

        if (_isUpper)   Singleton<Scoring>.Instance.KilledCeilingSpider();        
        else            Singleton<Scoring>.Instance.KilledSpider();

        Singleton<StatsController>.Instance.ThisRun.SpidersKilled++;
        Singleton<StatsController>.Instance.SpidersKilledTotal++;

        Singleton<SoundManager>.Instance.OnSpiderDeath();
        base.OnHit();
    }
}
