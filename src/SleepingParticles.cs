/*
 * Shows sleep particles only at night, by chance; otherwise the object deactivates itself.
 */
using UnityEngine;

public class SleepingParticles : MonoBehaviour
{
	public ParticleSystem SleepParticles;

	public float ChanceToAppear = 70f;

	private void OnEnable()
	{
		if (!Singleton<SkyController>.Instance)
		{
			return;
		}
		if (Singleton<SkyController>.Instance.CurrentSky == SkyController.SkyType.Night)
		{
			// The integer range runs from 0 to 100 inclusive, so at 70 the particles appear for 71
			// of 101 values.
			if (Random.Range(0, 101) <= ChanceToAppear)
			{
				base.gameObject.SetActive(true);
				SleepParticles.Play(true);
			}
			else
			{
				base.gameObject.SetActive(false);
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}
}
