/*
 * A pooled particle effect that moves left with the track on every unpaused frame. It returns
 * itself to GOPool once its particles have died or the level finishes or restarts. OnEnable
 * subscribes to the level events and Retire unsubscribes, so each activation from the pool pairs
 * one subscription with one removal.
 */
using UnityEngine;

public class PlayerDeathEffect : CachedBehaviour
{
    private ParticleSystem m_particleSystem;

    public void Start()
    {
        // Cached once in Start; Update uses it without a null check.
        m_particleSystem = GetComponent<ParticleSystem>();
    }

    private void OnEnable()
    {
        EventsEngine.OnLevelFinished += OnLevelFinished;
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    public void Reset(Vector3 position)
    {
        transform.position = position;
    }

    public void Update()
    {
        if (Singleton<GameController>.Instance.IsGamePaused)
        {
            return;
        }

        // IsAlive turns false once no particles remain, and that is the point where the effect
        // retires itself.
        if (!m_particleSystem.IsAlive())
        {
            Retire();
        }
        else
        {
            var pos = transform.position;
            // Subtracting DeltaTrackSpeed each frame keeps the effect fixed to the scrolling
            // scenery.
            pos.x -= Singleton<GameController>.Instance.DeltaTrackSpeed;
            transform.position = pos;
        }
    }

    private void Retire()
    {
        // Pushing happens only while the object is active. This stops an inactive effect from
        // being pushed again when a level event arrives later.
        if (gameObject != null && gameObject.activeInHierarchy)
        {
            if (m_particleSystem)
            {
                m_particleSystem.Stop();
                m_particleSystem.Clear();
            }
            
            GOPool.Instance.Push(gameObject);
        }
        
        // The handlers are removed even when no push happened, so a stale effect stops reacting to
        // level events.
        EventsEngine.OnLevelFinished -= OnLevelFinished;
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    private void OnLevelFinished()
    {
        Retire();
    }

    private void OnLevelRestarted()
    {
        Retire();
    }
}
