/*
 * Scrolls an object left by the track's per-frame distance while the game is unpaused. It removes
 * the object past x=-2000 when RemoveWhenOffScreen is set, and on any level restart while active.
 * Removal returns the object to the pool when Recycle is set and destroys it otherwise.
 */
using UnityEngine;
public class MoveWithGameLayer : CachedBehaviour
{
    public bool Recycle = false;
    public bool RemoveWhenOffScreen = true;

    void Start()
    {
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }


    void Update()
    {
        if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.IsGamePaused == false)
        {
            Vector3 pos = transform.position;
            pos.x -= Singleton<GameController>.Instance.DeltaTrackSpeed;
            transform.position = pos;

            // Objects with RemoveWhenOffScreen cleared keep scrolling indefinitely.
            if (pos.x < -2000 && RemoveWhenOffScreen)
            {
                Remove();
            }
        }


    }

    void OnLevelRestarted()
    {
        if (gameObject.activeInHierarchy)
        {
            Remove();
        }
    }

    private void Remove()
    {
        if (Recycle)
        {
            GOPool.Instance.Push(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
