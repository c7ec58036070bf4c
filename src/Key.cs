/*
 * A key pickup that hooks the Collectable callbacks for appearing, leaving the screen, being
 * collected and being missed. These callbacks update stats, quest counters, sounds, the player's
 * key flag and the HUD. Both collecting and missing set FavourFriendPiece on the LevelController.
 */
using UnityEngine;
public class Key : Collectable
{
    public override void HasAppearedOnScreen()
    {
        Singleton<SoundManager>.Instance.OnKeyHasAppeared(IsFromSlug());
        base.HasAppearedOnScreen();
    }
    public override void HasMovedOffScreen()
    {
        Singleton<SoundManager>.Instance.OnKeyMissed();
        base.HasMovedOffScreen();
    }

    public override void Collect()
    {
        Singleton<StatsController>.Instance.ThisRun.KeysCollected++;
        Singleton<StatsController>.Instance.KeysCollectedTotal++;
        Singleton<SoundManager>.Instance.OnKeyCollected();
        // Indexing throws if the quest cache has no "keys_collected" entry.
        Singleton<QuestManager>.Instance.CachedQuestEventEntries["keys_collected"].Value++;
        Singleton<GameController>.Instance.Switch.HasKey = true;
        Singleton<HUD>.Instance.StartCoroutine(Singleton<HUD>.Instance.DisplayKey(transform.position));
        Singleton<LevelController>.Instance.FavourFriendPiece = true;

        base.Collect();
    }

    protected override void WasMissed()
    {
        Singleton<StatsController>.Instance.ThisRun.KeysMissed++;
        // The missed sound plays only when mSoundStarted is set.
        if (mSoundStarted)
        {
            Singleton<SoundManager>.Instance.OnKeyMissed();
        }
        Singleton<LevelController>.Instance.FavourFriendPiece = true;
        base.WasMissed();
    }
}
