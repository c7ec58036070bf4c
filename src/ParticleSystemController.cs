/*
 * Places emitted particles at requested positions. Emit pushes one position per particle and then
 * emits that many. LateUpdate moves each particle whose x truncates to 0 onto the next stored
 * position at z 100. Initialise must be called first with the system to control.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleSystemController : MonoBehaviour
{
	ParticleSystem PS = null;
	public ParticleSystem.Particle[] m_particles;
	int m_particleCount = 0;
	public int MaxParticles = 100;

	public Stack<Vector3> m_transforms = new Stack<Vector3>();

	public void Initialise(ParticleSystem newPS)
	{
		PS = newPS;
		m_particles = new ParticleSystem.Particle[MaxParticles];
		m_particleCount = PS.GetParticles(m_particles);
	}

	public void LateUpdate()
	{
		m_particleCount = PS.GetParticles(m_particles);

		for (int i=0; i<m_particleCount && m_transforms.Count>0; i++)
		{
			if ((int)m_particles[i].position.x == 0)
			{
				m_particles[i].position = new Vector3(m_transforms.Peek().x, m_transforms.Peek().y, 100);
				// The positions sit on a stack, so the most recently pushed one is used first.
				m_transforms.Pop();
			}
		}

		PS.SetParticles(m_particles, m_particleCount);
	}

	public void Emit(int count, Vector3 position)
	{
		for (int i=0; i<count; i++)
		{
			m_transforms.Push(position);
		}

		PS.Emit(count);
	}
}
