/*
 * Starts the bat particles and sound once the Switch is 3.5 seconds away, and reports the bats
 * gone when disabled or once the particles have died.
 */
using UnityEngine;

public class CaveBats : MonoBehaviour
{
	public ParticleSystem Particles;

	private float mTimeTillSwitch;

	private bool mActive;

	private void OnDisable()
	{
		if (Particles)
		{
			Particles.Clear();
			Particles.Stop();
		}
		mActive = false;
		if (Singleton<SoundManager>.Instance)
		{
			Singleton<SoundManager>.Instance.OnBatsDisappeared();
		}
	}

	private void Update()
	{
		if (!mActive)
		{
			// The time is the x distance over RealTrackSpeed: 700 units ahead at 200 per second
			// gives 3.5 seconds, the trigger point.
			mTimeTillSwitch = (base.transform.position.x - Singleton<GameController>.Instance.Switch.transform.position.x) / Singleton<GameController>.Instance.RealTrackSpeed;
			if (mTimeTillSwitch <= 3.5f)
			{
				Particles.Play();
				mActive = true;
				Singleton<SoundManager>.Instance.OnBatsAppeared();
			}
		}
		else if (!Particles.IsAlive())
		{
			Singleton<SoundManager>.Instance.OnBatsDisappeared();
		}
	}
}
