/*
 * A pooled pickup that adds AmmoCount to the player's ammo when collected. It restores its scale
 * and particle effects each time it is reused, and plays sounds as it appears, leaves the screen
 * or is missed. Collect does not call the base version; it sets the flags itself and returns the
 * crate to the pool through CleanUp.
 */
using UnityEngine;
using LitJson;

public class AmmoCrate : Collectable
{
    public GameObject ParticleEffectsRoot;

    public int AmmoCount = 5;
    Vector3 mOriginalScale;

    protected override         void OnEnable()
    {
        // mOriginalScale is captured in Awake, which Unity runs before the first OnEnable, so a
        // reused crate starts again from its authored scale.
        transform.localScale        = mOriginalScale;
        ParticleEffectsRoot.SetActive(true);

        base.OnEnable();

        // AmmoCount is passed by reference, so the value keyed AmmoGainedFromCrate may replace the
        // inspector default of 5 on each enable.
        Fuse.GetValueAsInt("AmmoGainedFromCrate", ref AmmoCount);
    }

    private void Awake()
    {
        mOriginalScale = transform.localScale;
    }

    //--------------------------
    public override void Collect()
    {
        Singleton<StatsController>.Instance.ThisRun.AmmoCratesCollected++;
        Singleton<SoundManager>.Instance.OnAmmoCollected();

        Singleton<QuestManager>.Instance.CachedQuestEventEntries["cherries_collected"].Value += AmmoCount;

        Singleton<GameController>.Instance.Switch.CurrentAmmo += AmmoCount;

        Singleton<HUD>.Instance.OnCollectedAmmo(transform.position);

        WasCollected               = true;
        IsActive                    = false;
        ParticleEffectsRoot.SetActive(false);

        CleanUp();
    }

    public override void        HasAppearedOnScreen()
    {
        Singleton<SoundManager>.Instance.OnAmmoHasAppeared(IsFromSlug());
        base.HasAppearedOnScreen();
    }

    public override void        HasMovedOffScreen()
    {
        Singleton<SoundManager>.Instance.OnAmmoMissed();
        base.HasMovedOffScreen();
    }

    protected override void     WasMissed()
    {
        Singleton<StatsController>.Instance.ThisRun.AmmoCratesMissed++;

        // This is checked before base.WasMissed, which clears mSoundStarted. HasMovedOffScreen has
        // already cleared it once it has played the missed sound, so that sound is not played
        // twice.
        if (mSoundStarted)
        {
            Singleton<SoundManager>.Instance.OnAmmoMissed();
        }

        base.WasMissed();
    }
}
