/*
 * Drives a character's running and landing dust from its animation state and the player's floor
 * height. Update stops every emitter while the player is dead. It starts the running particles
 * when "Run" begins, with a grass or dust landing burst if the player was last flying, and stops
 * them when Run ends. Every emitter is held at a cached floor height, and the landing emitters
 * drift left at half the track speed. A level restart stops and clears all the systems.
 */
using UnityEngine;

public class FootDust : MonoBehaviour
{
    public ParticleSystem RunningParticles;
    public ParticleSystem LandingParticlesDust;
    public ParticleSystem LandingParticlesGrass;
    public Animation CharacterAnimation;

    /// <summary>
    /// Tracks whether the running particles are on, so Play and Stop fire only when Run starts or
    /// stops, not every frame.
    /// </summary>
    private bool mParticlesActive = false;
    /// <summary>
    /// Last floor height at or above BridgeFloorPos; it is 0 until the first qualifying frame.
    /// </summary>
    private float mFloorHeightCache;

    void Start()
    {
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    private void OnLevelRestarted()
    {
        // Stop(true) and Clear(true) include child systems and remove particles already alive; the
        // plain Stop calls in Update let live particles finish instead.
        RunningParticles.Stop(true);
        RunningParticles.Clear(true);
        LandingParticlesDust.Stop(true);
        LandingParticlesDust.Clear(true);
        // The grass system is optional, and every use of it is checked for null.
        if (LandingParticlesGrass != null)
        {
            LandingParticlesGrass.Stop(true);
            LandingParticlesGrass.Clear(true);
        }
        mParticlesActive = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(!Singleton<GameController>.Instance.Switch)
        {
            return;
        }

        if(!Singleton<GameController>.Instance.Switch.IsAlive())
        {
            RunningParticles.Stop();
            LandingParticlesDust.Stop();
            if(LandingParticlesGrass != null)
            {
                LandingParticlesGrass.Stop();
            }
            return;
        }

        //if the player is diving through the water, we don't want the particles to follow them down
        if (Singleton<GameController>.Instance.Switch.Fhc.CurrentFloorHeight >= Singleton<GameController>.Instance.BridgeFloorPos)
        {
            mFloorHeightCache = Singleton<GameController>.Instance.Switch.Fhc.CurrentFloorHeight;
        }

        if (CharacterAnimation.IsPlaying("Run") && !mParticlesActive)
        {
            RunningParticles.Play();
            if(Singleton<GameController>.Instance.Switch.m_lastState == Player.State.Flying)
            {
                if(Singleton<GameController>.Instance.Switch.Fhc.FloorType == GameController.FloorTypes.Grass)
                {
                    if(LandingParticlesGrass != null)
                    {
                        // The burst starts at the character's local origin and then drifts away in
                        // the lines below.
                        LandingParticlesGrass.transform.localPosition = Vector3.zero;
                        LandingParticlesGrass.Play();
                    }
                }
                else
                {
                    LandingParticlesDust.transform.localPosition = Vector3.zero;
                    LandingParticlesDust.Play();
                }
            }            
            mParticlesActive = true;
        }
        else if (!CharacterAnimation.IsPlaying("Run") && mParticlesActive)
        {
            RunningParticles.Stop();
            mParticlesActive = false;
        }

        // Running dust keeps its x and follows only the cached floor height.
        RunningParticles.transform.position = new Vector3(
            RunningParticles.transform.position.x,
            mFloorHeightCache,
            RunningParticles.transform.position.z);

        // Moves left by half the track speed per second, independent of frame rate; a track speed
        // of 20 gives 10 units per second.
        LandingParticlesDust.transform.position = new Vector3(
            LandingParticlesDust.transform.position.x - Singleton<GameController>.Instance.TrackSpeed / 2 * Time.deltaTime,
            mFloorHeightCache,
            LandingParticlesDust.transform.position.z);

        if(LandingParticlesGrass != null)
        {
            LandingParticlesGrass.transform.position = new Vector3(
            LandingParticlesGrass.transform.position.x - Singleton<GameController>.Instance.TrackSpeed / 2 * Time.deltaTime,
            mFloorHeightCache,
            LandingParticlesGrass.transform.position.z);
        }
    }
}
