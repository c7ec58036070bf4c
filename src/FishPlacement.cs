/*
 * Spawns a pooled angler fish, picking the cave or normal prefab name. It registers the fish's
 * FishSetPiece with FishSet when popped from the pool and deregisters it before pushing it back.
 * Placements made through InitDynamic clean themselves up once they scroll past x = -100.
 */
using UnityEngine;

public class FishPlacement : PooledObjectSpawner
{
    private FishSetPiece mFishSetRef;
    
    private bool mIsDynamicSpawn = false;

    public void InitDynamic()
    {
        // The prefab name is chosen from the theme being spawned before Setup is called.
        SetPrefabName(Singleton<LevelController>.Instance.SpawningCurrentTheme == PieceTheme.TheCaves);
        Setup();

        mIsDynamicSpawn = true;
    }

    public void SetPrefabName(bool isCavePiece)
    {
        PrefabName = isCavePiece ? "AnglerFishCave" : "AnglerFish";
    }

    public override void PostPop()
    {
        if (Singleton<FishSet>.Instance)
        {
            // The piece is kept so that PrePush deregisters the same one. This happens only when a
            // FishSet instance exists.
            mFishSetRef = mPooledGO.GetComponentInChildren<FishSetPiece>();

            Singleton<FishSet>.Instance.RegisterFish(mFishSetRef);
        }
    }
    
    public override void PrePush()
    {
        if (Singleton<FishSet>.Instance)
        {
            Singleton<FishSet>.Instance.DeregisterFish(mFishSetRef);
        }

        // Clearing the flag stops a reused placement from cleaning itself up unless InitDynamic
        // runs again.
        mIsDynamicSpawn = false;
    }

    void Update()
    {
        if (mIsDynamicSpawn)
        {
            if (transform.position.x < -100f)
            {
                Cleanup();
            }
        }
    }
    
    public void Cleanup()
    {
        PrePush();

        Teardown();
    }
}
