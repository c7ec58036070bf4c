/*
 * Spawns OrbCount pooled light orbs at a parent's spawn offset and fires them outward at evenly
 * spaced angles with random jitter, before each one flies to the player. When enabled outside a
 * flourish, the minimum flight speed is set to twice the track speed and the maximum to 2.5 times
 * that.
 */
using UnityEngine;

public class LightOrbExplosion : MonoBehaviour
{
	public int	OrbCount = 5;
	public float 	MinFlightSpeed = 300;
	public float 	MaxFlightSpeed = 500;
	public float 	FireSpeed = 500;
	public float 	AngleVariance = 45;

	public void OnEnable()
	{
		if (Singleton<GameController>.Instance.PerformingFlourish == false)
		{
			MinFlightSpeed = Singleton<GameController>.Instance.TrackSpeed * 2.0f;
			MaxFlightSpeed = MinFlightSpeed * 2.5f;
		}
	}


	public void Explode(GameObject parent)
	{
		if (parent == null)
		{
			return;
		}

		// With the default 5 orbs each slice is 72 degrees, giving base angles of 0, 72, 144, 216
		// and 288, each shifted by up to 45 either way.
		float angleSlice = 360f / OrbCount;
		// The parent must carry a LocalSpawnPosition; its Position is added to the parent's world
		// position.
		Vector3 offset = parent.GetComponent<LocalSpawnPosition>().Position;
		for (int i = 0; i < OrbCount; ++i)
		{
			GameObject orb = GOPool.Instance.Pop("LightOrb");
			orb.transform.position = parent.transform.position + offset;
			LightOrb lightOrb = orb.GetComponent<LightOrb>();

			float angle = i * angleSlice;
			angle += Random.Range(-AngleVariance, AngleVariance);
			angle *= Mathf.Deg2Rad;
			Vector3 startVelocity = new Vector3(Mathf.Cos(angle) * FireSpeed, Mathf.Sin(angle) * FireSpeed, 0);
			lightOrb.Reset();
			lightOrb.FlyToPlayer(startVelocity, Random.Range(0, 100));
		}
	}
}
