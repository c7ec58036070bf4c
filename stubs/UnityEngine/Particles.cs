// Stand-in for Unity's UnityEngine.ParticleSystem and ParticleSystem.Particle (engine stand-in; not the real engine).
// A system plays for its duration (then stops unless loop) and plays on activation when playOnAwake. Defaults here
// (the host may change them): playOnAwake true, loop false, duration 1 s, startLifetime 1 s. Only particles made with
// Emit exist (they live startLifetime); emission by rate makes none, so particleCount is 0 for such systems.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Emitted particles are kept in a list that Advance ages and moves each step, dropping any
	/// whose lifetime runs out, while play time is counted against duration. Each particle carries
	/// only position, velocity, color and two lifetimes, fewer fields than Unity's particle.
	/// </summary>
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public Color32 color;
			public float lifetime;
			public float startLifetime;
		}

		internal bool mPlaying;
		internal float mTime;
		internal bool mEnableEmission = true;
		internal float mEmissionRate = 10f;
		internal float mStartLifetime = 1f;
		internal Color mStartColor = Color.white;
		internal List<Particle> mParticles = new List<Particle>();

		// Host-side settings (Unity's inspector values).
		public bool playOnAwake = true;
		public bool loop;
		public float duration = 1f;

		public bool isPlaying { get { return mPlaying; } }
		public float time { get { return mTime; } set { mTime = value; } }
		public bool enableEmission { get { return mEnableEmission; } set { mEnableEmission = value; } }
		public float emissionRate { get { return mEmissionRate; } set { mEmissionRate = value; } }
		public float startLifetime { get { return mStartLifetime; } set { mStartLifetime = value; } }
		public Color startColor { get { return mStartColor; } set { mStartColor = value; } }
		public int particleCount { get { return mParticles.Count; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (!ps.mPlaying) ps.mTime = 0f;
				ps.mPlaying = true;
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.mPlaying = false;
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.mParticles.Clear();
		}

		public bool IsAlive() { return IsAlive(true); }

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				if (ps.mPlaying || ps.mParticles.Count > 0) return true;
			return false;
		}

		/// <summary>
		/// Every particle starts at the transform's position with zero velocity, where Unity places
		/// particles by the system's shape and start speed; a count of zero or less adds none.
		/// </summary>
		public void Emit(int count)
		{
			Vector3 at = transform.position;
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = at;
				p.color = mStartColor;
				p.lifetime = mStartLifetime;
				p.startLifetime = mStartLifetime;
				mParticles.Add(p);
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, mParticles.Count);
			for (int i = 0; i < n; i++) particles[i] = mParticles[i];
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			mParticles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) mParticles.Add(particles[i]);
		}

		private List<ParticleSystem> Systems(bool withChildren)
		{
			if (!withChildren) return new List<ParticleSystem> { this };
			return new List<ParticleSystem>(mGameObject.GetComponentsInChildren<ParticleSystem>(true));
		}

		internal void Activated()
		{
			if (!playOnAwake) return;
			mTime = 0f;
			mPlaying = true;
		}

		internal void Advance(float dt)
		{
			if (!mGameObject.activeInHierarchy) return;
			for (int i = mParticles.Count - 1; i >= 0; i--)
			{
				Particle p = mParticles[i];
				p.lifetime -= dt;
				p.position += p.velocity * dt;
				if (p.lifetime <= 0f) mParticles.RemoveAt(i);
				else mParticles[i] = p;
			}
			if (!mPlaying) return;
			mTime += dt;
			if (mTime >= duration)
			{
				if (loop) mTime = duration > 0f ? mTime % duration : 0f;
				else mPlaying = false;
			}
		}
	}
}
