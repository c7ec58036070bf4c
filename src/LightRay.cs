/*
 * Colours a light-ray particle system for the current sky each time it is enabled. It sets the
 * start colour for new particles and recolours particles that are already alive. Nothing changes
 * when no SkyController instance exists.
 */
using UnityEngine;
public class LightRay : MonoBehaviour
{
    public Color DayColour    = new Color(255.0f / 255.0f, 237.0f / 255.0f, 156.0f / 255.0f, 97.0f / 255.0f);
    public Color SunsetColour = new Color(255.0f / 255.0f, 237.0f / 255.0f, 156.0f / 255.0f, 97.0f / 255.0f);
    public Color NightColour  = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 97.0f / 255.0f);

    private ParticleSystem mParticleSystem;
    /// <summary>
    /// Buffer kept across enables for reading live particles and writing them back.
    /// </summary>
    private ParticleSystem.Particle[] mParticles = new ParticleSystem.Particle[5];
    void Awake()
    {
        mParticleSystem = GetComponent<ParticleSystem>();
    }
    void OnEnable()
    {
        if (Singleton<SkyController>.Instance)
        {
            switch (Singleton<SkyController>.Instance.CurrentSky)
            {
                // Sky types not listed keep the start colour from the previous enable.
                case SkyController.SkyType.Day:
                    mParticleSystem.startColor = DayColour;
                    break;
                case SkyController.SkyType.Sunset:
                    mParticleSystem.startColor = SunsetColour;
                    break;
                case SkyController.SkyType.Night:
                    mParticleSystem.startColor = NightColour;
                    break;
            }

            // Live particles keep the colour they were emitted with, so they are rewritten to
            // match the new start colour.
            int numParticlesAlive = mParticleSystem.particleCount;
            if (numParticlesAlive > 0)
            {
                mParticleSystem.GetParticles(mParticles);
                for (int i = 0; i < numParticlesAlive; i++)
                {
                    mParticles[i].color = mParticleSystem.startColor;
                }
                mParticleSystem.SetParticles(mParticles, mParticleSystem.particleCount);
            }
        }
    }
}
