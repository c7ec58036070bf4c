/*
 * At Start, sets the sorting layer and order from LayerType, on the particle system's renderer
 * when there is one and otherwise on the object's renderer.
 */
using UnityEngine;

public class ParticleLayerFixer : CachedBehaviour
{
    /// <summary>
    /// Indexed by the LayerTypes value, so it must keep the same order as the enum.
    /// </summary>
    private static string[] LayerTypesEnumMap = { 
        "Particles",
        "Foreground",
        "SpecialParticles", 
    };

    public enum LayerTypes
    {
        Particles,
        Foreground,
        SpecialParticles,
    }

    public LayerTypes LayerType;

    void Start()
    {
        if(particleSystem)
        {
            particleSystem.renderer.sortingLayerName = LayerTypesEnumMap[(int)LayerType];
            // The order is the enum index plus 2: Particles 2, Foreground 3, SpecialParticles 4.
            particleSystem.renderer.sortingOrder = (int)LayerType + 2;
        }
        else
        {
            renderer.sortingLayerName = LayerTypesEnumMap[(int)LayerType];
            renderer.sortingOrder = (int)LayerType + 2;
        }
    }

    public string GetLayerName()
    {
        return LayerTypesEnumMap[(int)LayerType];
    }
}
