using UnityEngine;

// Used to make sure particle emissions do not happen before 
// they are seen and start playing when the object is seen.
// The particle emissions are initially set to "Stop"
// and only played when they first become visible

public class ParticleEnabler : MonoBehaviour
{
	private ParticleSystem[] m_particles;
	
	void Start()
	{
		// back-up all the particle systems attached for later
	 	m_particles = GetComponentsInChildren<ParticleSystem >();

		// prevent the particle emissions from initially happening
		foreach(ParticleSystem particle in m_particles)
		{
			particle.Stop();
		}
	}
	
	// Once visible, then resume emission of particles
	public void OnBecameVisible()
	{
		foreach(ParticleSystem particle in m_particles)
		{
			if (particle != null)
			{
				particle.Play();
			}
		}
	}
}
