/*
 * A spawner that picks which light-ray prefab to pop from the pool and copies its own local
 * rotation onto it. The name is "Light_Rays", plus "_Cave" when IsCave is set, plus "_Prewarm"
 * when Prewarm is set and the StateManager exists and is outside the Game state.
 */
using UnityEngine;
public class LightRayPlacement : PooledObjectSpawner
{
    public bool IsCave = false;
    public bool Prewarm = false;

    public override void PrePop()
    {
        // Example: IsCave set while prewarm applies gives "Light_Rays_Cave_Prewarm".
        bool usePrewarm = (Prewarm && Singleton<StateManager>.Instance != null && Singleton<StateManager>.Instance.State != StateManager.States.Game);
        PrefabName = "Light_Rays" + (IsCave ? "_Cave" : string.Empty) + (usePrewarm ? "_Prewarm" : string.Empty);
    }

    public override void PostPop()
    {
        if (mPooledGO != null)
        {
            mPooledGO.transform.localRotation = transform.localRotation;
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.yellow;
            Gizmos.matrix = transform.localToWorldMatrix;
            // Outlines a 120 by 1000 box hanging below the object in its local space.
            Gizmos.DrawWireCube(new Vector3(0, -500f, 0), new Vector3(120, 1000, 10));
        }
    }
}
