using UnityEngine;

/// <summary>
/// Base of the enemies (Hornet, RedHornet, Slug, Spider, SpiderFalling, SpiderHanging). They come
/// from the GOPool: a baddie is alive from when it is enabled until it dies; when shot (OnHit) it
/// bursts into light orbs that fly to the player (its LightOrbExplosion) and dies; dying hands it
/// back to the pool, which deactivates it. Fhc is the floor-height controller it walks on: its
/// own (FloorHeightChanger/FloorTypeChanger set it as it passes), else the player's.
/// </summary>
public class Baddie : MonoBehaviour
{
	protected bool mIsAlive;
	protected LightOrbExplosion mExplosion;
	protected FloorHeightController Fhc;

	public virtual void Awake()
	{
		mExplosion = GetComponentInChildren<LightOrbExplosion>();
		Fhc = GetComponent<FloorHeightController>();
	}

	public virtual void OnEnable()
	{
		mIsAlive = true;

		if (Fhc == null)
		{
			Fhc = Singleton<GameController>.Instance.Switch.Fhc;
		}
	}

	public virtual void OnDisable()
	{
		mIsAlive = false;
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Shot by the player: the baddie's orbs burst out towards the player and it dies.
	/// </summary>
	public virtual void OnHit()
	{
		if (mIsAlive && mExplosion)
		{
			mExplosion.Explode(gameObject);
		}
		Die();
	}

	/// <summary>
	/// Ends the baddie: back to the pool (inactive), where the spawner sees it is gone.
	/// </summary>
	public virtual void Die()
	{
		mIsAlive = false;

		if (gameObject.activeInHierarchy)
		{
			GOPool.Instance.Push(gameObject);
		}
	}
}
