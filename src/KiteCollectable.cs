/*
 * A kite pickup that replaces the base movement. It flies at a random height between 20% and 70%
 * of screen height and drifts left with the track, moving 1.3 times faster once it is within 100
 * units past the right screen edge. Collecting, missing or disabling it clears KiteActive and
 * ThemeLocked on the LevelController; collecting also records the kite in GameController and
 * PlayerPrefs.
 */
using UnityEngine;
public class KiteCollectable : Collectable
{
    private float mYPos = 0;

    protected override void OnEnable()
    {
        animation.Play("KiteFlying");
        // The height is chosen once per enable and held fixed by Update. Example: a screen height
        // of 768 gives a y between about 154 and 538.
        mYPos = Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.2f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.7f);
        base.OnEnable();
    }

    public override void Collect()
    {
        Singleton<SoundManager>.Instance.OnKiteCollected();
        AchievementsManager.sHasCollectedLordaLia = true;
        // base.Collect is not called; the flags are set here and CleanUp finishes the removal.
        WasCollected = true;
        IsActive = false;
        Singleton<GameController>.Instance.KiteCollected = true;
        PlayerPrefs.SetInt("KiteCollected", 1);
        Singleton<LevelController>.Instance.KiteActive = false;
        Singleton<LevelController>.Instance.ThemeLocked = false;
        CleanUp();
    }

    protected override void Update()
    {
        if (WasCollected || Singleton<GameController>.Instance.IsGamePaused)
        {
            return;
        }

        float newXPos = transform.position.x;

        // Example: with a screen width of 1024, the faster drift starts once x is 1124 or less.
        if (transform.position.x <= Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width + 100)
        {
            newXPos -= Singleton<GameController>.Instance.DeltaTrackSpeed * 1.3f;
        }
        else
        {
            newXPos -= Singleton<GameController>.Instance.DeltaTrackSpeed;
        }

        transform.position = new Vector3(newXPos, mYPos, transform.position.z);

        // Past x=-200 the kite counts as missed; Update keeps running until WasCollected is set.
        if (newXPos < -200)
        {
            WasMissed();
        }
    }

    protected override void WasMissed()
    {
        Singleton<LevelController>.Instance.KiteActive = false;
        Singleton<LevelController>.Instance.ThemeLocked = false;
        base.WasMissed();
    }

    protected override void OnDisable()
    {
        // Skipped when no LevelController instance exists.
        if (Singleton<LevelController>.Instance)
        {
            Singleton<LevelController>.Instance.KiteActive = false;
            Singleton<LevelController>.Instance.ThemeLocked = false;
        }
        base.OnDisable();
    }
}
