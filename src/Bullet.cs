/*
 * Drives a pooled projectile. Fire aims it at a tap point at a constant speed, and LateUpdate
 * moves it until it hits a Baddie_ tag or leaves every camera's view. DelayCleanUp then hides it,
 * waits a second and returns it to GOPool. Hits extend the run's kill streak and misses reset it.
 * mHasFired and mCleaningUp together mark whether the bullet is flying, fading or idle, and a
 * level restart pushes any flying or fading bullet back to the pool.
 */
using System.Collections;
using UnityEngine;

public class Bullet : CachedBehaviour
{
	public MeshRenderer CherryMesh;

	public SphereCollider BulletCollider;

	public TrailRenderer TrailLine;

	public ParticleSystem TrailParticles;

	private bool mCleaningUp;

	[Range(100f, 2000f)]
	public float Speed = 100f;

	/// <summary>
	/// Created once and reused for every cleanup; it is the one-second wait before the bullet is
	/// pooled.
	/// </summary>
	private WaitForSeconds mCleanUpDelay = new WaitForSeconds(1f);

	public GameObject Shadow;

	public float TrailLife = 1f;

	private Vector3 mOriginalScale;

	private bool mHasFired;

	private Vector3 mDirectionFiredIn;

	private void OnEnable()
	{
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
		Reset();
		CherryMesh.enabled = true;
		BulletCollider.enabled = true;
	}

	private void OnDisable()
	{
		Reset();
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	/// <summary>
	/// Turns off both trail effects when the bullet is enabled or disabled, so a pooled bullet
	/// starts without a visible trail.
	/// </summary>
	private void Reset()
	{
		TrailParticles.enableEmission = false;
		TrailParticles.Stop();
		TrailLine.enabled = false;
		TrailLine.time = -1f;
	}

	private void Start()
	{
		// Captured once in Start, so ScaleUp always grows from the scale the bullet had when it
		// first started, even when the bullet is reused.
		mOriginalScale = base.transform.localScale;
	}

	private void OnLevelRestarted()
	{
		// A bullet still flying at restart counts as a miss and ends the streak; one that is only
		// fading out is pooled without touching stats.
		if (mHasFired && base.gameObject.activeInHierarchy)
		{
			Singleton<StatsController>.Instance.ThisRun.BaddiesKilledInARowWithoutMissing = 0;
			GOPool.Instance.Push(base.gameObject);
		}
		else if (mCleaningUp && base.gameObject.activeInHierarchy)
		{
			GOPool.Instance.Push(base.gameObject);
		}
		mHasFired = false;
		TrailParticles.enableEmission = false;
		TrailParticles.Stop();
		mCleaningUp = false;
		StopAllCoroutines();
	}

	public void Fire(Vector3 tapPosition)
	{
		if (mHasFired)
		{
			Debug.Log("*****WE'VE ALREADY FIRED THIS BULLET!!!*****");
		}
		Vector3 position = base.transform.position;
		// Puts the bullet on the gameplay depth plane, then moves the tap to that same z, so the
		// aim is only in x and y.
		position.z = Singleton<LevelController>.Instance.Gameplay.From;
		base.transform.position = position;
		base.transform.localRotation = Quaternion.identity;
		tapPosition.z = base.transform.position.z;
		// The direction is normalised and then scaled, so Speed is in units per second whatever
		// the tap distance: a tap 300 right and 400 up at Speed 100 gives a velocity of (60, 80,
		// 0).
		mDirectionFiredIn = tapPosition - base.transform.position;
		mDirectionFiredIn.z = 0f;
		mDirectionFiredIn.Normalize();
		mDirectionFiredIn *= Speed;
		base.transform.parent = null;
		mHasFired = true;
		CherryMesh.enabled = true;
		BulletCollider.enabled = true;
		mCleaningUp = false;
		if (Shadow != null)
		{
			Shadow.SetActive(true);
		}
		StartTrail();
		StartCoroutine("ScaleUp");
	}

	private IEnumerator ScaleUp()
	{
		Vector3 startScale = mOriginalScale;
		Vector3 endScale = Vector3.one * 75f;
		// With step 5 the lerp factor reaches 1 after about 0.2 seconds, growing the bullet to 75
		// on every axis.
		float step = 5f;
		float time = 0f;
		while (time < 1f)
		{
			base.transform.localScale = Vector3.Lerp(startScale, endScale, time);
			time += Time.deltaTime * step;
			yield return null;
		}
		base.transform.localScale = endScale;
	}

	private void LateUpdate()
	{
		if (mHasFired && !mCleaningUp)
		{
			base.transform.position += mDirectionFiredIn * Time.deltaTime;
			// Leaving every camera's view counts as a miss. mHasFired is cleared first, so the
			// streak reset and the cleanup start only once.
			if (CherryMesh && !CherryMesh.isVisible)
			{
				mHasFired = false;
				Singleton<StatsController>.Instance.ThisRun.BaddiesKilledInARowWithoutMissing = 0;
				StopCoroutine("ScaleUp");
				StartCoroutine(DelayCleanUp());
			}
		}
	}

	private void StartTrail()
	{
		TrailParticles.enableEmission = true;
		TrailParticles.Play();
		TrailLine.enabled = true;
		TrailLine.time = TrailLife;
	}

	private IEnumerator DelayCleanUp()
	{
		// Mesh, collider and shadow go away at once, but the trail particles only stop emitting,
		// so the existing ones keep drawing during the delay.
		mCleaningUp = true;
		TrailParticles.enableEmission = false;
		CherryMesh.enabled = false;
		BulletCollider.enabled = false;
		if (Shadow != null)
		{
			Shadow.SetActive(false);
		}
		yield return mCleanUpDelay;
		mCleaningUp = false;
		TrailParticles.Stop();
		TrailParticles.Clear();
		TrailLine.enabled = false;
		TrailLine.time = -1f;
		GOPool.Instance.Push(base.gameObject);
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (!mHasFired)
		{
			return;
		}
		// Any tag that contains Baddie_ counts as a hit, and the object is expected to carry a
		// Baddie component.
		if (collider.gameObject.tag.Contains("Baddie_"))
		{
			mHasFired = false;
			collider.gameObject.GetComponent<Baddie>().OnHit();
			Singleton<StatsController>.Instance.ThisRun.BaddiesKilledInARowWithoutMissing++;
			StopCoroutine("ScaleUp");
			StartCoroutine(DelayCleanUp());
		}
	}
}
