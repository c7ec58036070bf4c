/*
 * Moves a pooled enemy projectile from the moment it is fired until it leaves the play area or the
 * level restarts. Shoot picks a launch velocity, either a randomized up-and-left arc or a straight
 * line aimed at the target, and sets m_fired. Update then moves the bullet each unpaused frame by
 * its own velocity minus the shared track speed, and returns it to the pool once it crosses the
 * lower or left bound. Reset must be called before reuse, because Shoot adds to no state but
 * Update relies on gravity, direction and the fired flag being cleared.
 */
using UnityEngine;
using System.Collections;

public class BaddieBullet : CachedBehaviour
{
    public enum BulletType
    {
        Normal,
        Slime,
    };
    public BulletType m_bulletType = BulletType.Slime;

    public enum ShotType
    {
        Normal,
        Straight,
        ToGround,
        Direct,
    };

    /// <summary>
    /// Lower bound in degrees of the launch angle; Shoot adds a random 0 to 10 on top.
    /// </summary>
    public float FireAngle = 45f;
    public float m_speed = 500.0f;
    public float m_gravity = 0.0f;
    Vector3 m_velocity = Vector3.zero;
    [HideInInspector]
    public float m_windResistance = 0.0f;
    bool m_fired = false;
    Vector3 m_direction = Vector3.zero;
    float m_distanceToTarget = 0.0f;

    public ParticleSystem TrailParticles;

    void Start ()
    {
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    void OnEnable ()
    {
        // Starts the looping slime clip at a random point so bullets enabled together do not
        // animate in step.
        if( animation != null )
        {
            animation[ "slime" ].time = Random.Range( 0f, animation[ "slime" ].length );
        }
    }

    /// <summary>
    /// Puts the fields back to their defaults so a bullet taken from the pool does not keep the
    /// velocity or fired state of its last use.
    /// </summary>
    public void Reset()
    {
        m_speed = 500f;
        m_velocity = Vector3.zero;
        m_gravity = 0f;
        m_windResistance = 0f;
        m_fired = false;
        m_direction = Vector3.zero;
        m_distanceToTarget = 0f;
    }
    
    void Update()
    {
        if( GameController.Instance.IsGamePaused )
        {
            return;
        }
        
        // After Shoot called
        if( m_fired )
        {
            Vector3 translate = transform.position;
            
            // Calculate speed
            m_velocity.y -= m_gravity * Time.deltaTime;
            
            // The track speed is subtracted from x so the bullet also drifts with the scrolling
            // world. For example, m_velocity.x of -300 with a TrackSpeed of 200 moves it -500
            // units per second.
            Vector3 velocity = new Vector3(m_velocity.x - GameController.Instance.TrackSpeed, m_velocity.y, m_velocity.z);
            velocity *= Time.deltaTime;
            translate += velocity;
            
            transform.position = translate;
            
            // Destroy the bullet if it has passed its bounds
            DestroyBullet();
        }
    }
    
    public void Shoot( GameObject target, ShotType shotType )
    {
        switch( m_bulletType )
        {
        case BulletType.Normal:
            {
                // For example, an angle of 45 and a speed of 500 give a velocity of about (-353.6,
                // 353.6, 0); x is negated so the shot leaves up and to the left.
                float fireAngle = Random.Range( FireAngle, FireAngle + 10 );
                Vector2 fireVector = new Vector2( Mathf.Cos( fireAngle * Mathf.Deg2Rad ), Mathf.Sin( fireAngle * Mathf.Deg2Rad ) );
                
                float speed = Random.Range( m_speed, m_speed + 100 );
                fireVector *= speed;
                
                m_velocity = new Vector3(-fireVector.x, fireVector.y, 0.0f);
                StartCoroutine(ScaleUp(0.1f, 1f));
            }
            break;
        case BulletType.Slime:
            {
                float fireAngle = Random.Range( FireAngle, FireAngle + 10 );
                Vector2 fireVector = new Vector2( Mathf.Cos( fireAngle * Mathf.Deg2Rad ), Mathf.Sin( fireAngle * Mathf.Deg2Rad ) );
                
                float speed = Random.Range( m_speed - 100f, m_speed + 100 );
                fireVector *= speed;
                
                m_velocity = new Vector3(-fireVector.x, fireVector.y, 0.0f);
                // Slime bullets grow from 30 to 100 at 300 per second, reaching full size in about
                // 0.23 seconds.
                StartCoroutine(ScaleUp(30f, 100f));
                
                if( TrailParticles != null )
                {
                    TrailParticles.enableEmission = true;
                    TrailParticles.Play();
                }
            }
            break;
        }

        // Direct shots discard the arc chosen above and fly straight at the target with the
        // unrandomized m_speed.
        if( shotType == ShotType.Direct )
        {
            float targetHeight = target.renderer.bounds.size.y;
            Vector3 targetPos = target.transform.position;
            // Raises the aim point by half the target renderer's height above its transform
            // position.
            targetPos.y += (targetHeight / 2);
            
            m_direction = targetPos - transform.position;
            m_direction.Normalize();
            SetInitialspeed (m_speed);
        }
        
        m_fired = true;
    }

    IEnumerator ScaleUp( float from, float to )
    {
        transform.localScale = new Vector3( from, from, from );
        // The growth rate is three times the final scale per second, so a shot starting near zero
        // reaches full size in about a third of a second.
        Vector3 rate = new Vector3( to, to, to ) * 3f;

        while( transform.localScale.x < to )
        {
            transform.localScale += rate * Time.deltaTime;
            // Clamps the overshoot of the last step so the scale ends exactly at the requested
            // size and the loop ends.
            if( transform.localScale.x > to )
            {
                transform.localScale = new Vector3( to, to, to );
            }
            yield return 0;
        }
    }
    
    void SetInitialspeed(float speed)
    {
        m_velocity = m_direction * speed;
    }
    
    Vector3 GetEstimatedTarget(Vector3 target)
    {
        m_distanceToTarget = Vector3.Distance(transform.position, target);
        float timeToImpact = m_distanceToTarget / m_speed;
        
        Vector3 result = target;
        result.x += GameController.Instance.TrackSpeed * timeToImpact;
        result.y += (m_gravity * Time.deltaTime) * timeToImpact;

        return result;
    }
    
    void DestroyBullet()
    {
        // Each axis is checked separately; the bullet is retired as soon as it drops below -300 in
        // y or passes -300 in x.
        if (transform.position.y < -300)
        {
            Retire();
        }
        if (transform.position.x < -300)
        {
            Retire();
        }
    }
    
    public bool HasFired()
    {
        return m_fired;
    }
    
    public void Retire()
    {
        // Inactive bullets are skipped, so a bullet already returned to the pool is not pushed
        // again.
        if( gameObject.activeInHierarchy )
        {
            if( TrailParticles != null )
            {
                TrailParticles.enableEmission = false;
                // Clearing and stopping the trail keeps the particles of this flight from showing
                // when the object is reused.
                TrailParticles.Clear();
                TrailParticles.Stop();
            }
            
            GOPool.Instance.Push( gameObject );
        }
    }

    void OnLevelFinished()
    {
        Retire();
    }

    void OnLevelRestarted()
    {
        Retire();
    }
}
