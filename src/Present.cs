/*
 * A present that scrolls left with the track from StartPos and returns to the pool past x=-100.
 * Collect with inGame true also adds a mystery box and plays a sound. In every case it updates the
 * present flags in GlobalGameVariables, plays the count effect and returns to the pool. A level
 * restart collects the present with inGame false.
 */
using UnityEngine;
using System;

public class Present : MonoBehaviour
{
    public Vector3 StartPos = Vector3.zero;

    Vector3 mNewPos = Vector3.zero;

    void OnEnable()
    {
        // Subscribed on each enable and removed on each disable, matching pool reuse.
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
        transform.position = StartPos;
    }

    void OnDisable()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    void Update()
    {
        mNewPos = transform.position;
        mNewPos.x -= (Singleton<GameController>.Instance.DeltaTrackSpeed);
        transform.position = mNewPos;

        if(transform.position.x <= -100)
        {
            CleanUp();
        }
    }

    public void Collect(bool inGame)
    {
        if (inGame)
        {
            Singleton<SoundManager>.Instance.OnMysteryBoxPrizeNormal();
            Singleton<GameController>.Instance.NumMysteryBoxesOwned++;
        }

        if (DateTime.Now.Year == 2014 && !Singleton<GlobalGameVariables>.Instance.FirstPresentOpened)
        {
            Singleton<GlobalGameVariables>.Instance.FirstPresentCollected = true;
        }
        else if (!Singleton<GlobalGameVariables>.Instance.PresentOpened)
        {
            Singleton<GlobalGameVariables>.Instance.PresentCollected = true;
        }

        Singleton<MysteryBoxCountParticlesController>.Instance.Play(Singleton<GameController>.Instance.NumMysteryBoxesOwned);

        CleanUp();
    }

    protected void OnLevelRestarted()
    {
        Collect(false);
    }

    private void CleanUp()
    {
        // Skips the push when the object is already inactive in the hierarchy.
        if (gameObject != null && gameObject.activeInHierarchy)
        {
            GOPool.Instance.Push(gameObject);
        }
    }
}
