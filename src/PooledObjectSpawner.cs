/*
 * Attaches one pooled prefab instance under this object on Setup and returns it to GOPool on
 * Teardown, with virtual hooks around each step for subclasses. Both calls do nothing for low-end
 * candidates when BootLoader.sLowEnd is set, or during an excluded holiday theme.
 */
using UnityEngine;

public class PooledObjectSpawner : CachedBehaviour
{
	public string PrefabName;
	public bool IsLowEndCandidate;
	public bool ExcludeOnHalloween;
	public bool ExcludeOnChristmas;
	protected GameObject mPooledGO;
	private Transform mOriginalParent;
	public bool mIsActive = false;

	public void Setup()
	{
		if(ShouldBeSkipped())
		{
			return;
		}
		if (!string.IsNullOrEmpty(PrefabName))
		{
			PrePop();
			mPooledGO = GOPool.Instance.Pop(PrefabName);
			// The pool's own parent is kept so Teardown can restore it before pushing.
			mOriginalParent = mPooledGO.transform.parent;
			mPooledGO.transform.parent = transform;
			mPooledGO.transform.localPosition = Vector3.zero;
			PostPop();
			mIsActive = true;
		}
	}
	
	public void Teardown()
	{
		// mIsActive stops a second Teardown, or one without a Setup, from pushing anything.
		if(!mIsActive || ShouldBeSkipped())
		{
			return;
		}
		if (mPooledGO)
		{
			PrePush();
			mPooledGO.transform.parent = mOriginalParent;
			mPooledGO.transform.localPosition = Vector3.zero;
			GOPool.Instance.Push(mPooledGO);
			PostPush();
			mPooledGO = null;
			mIsActive = false;
		}
	}

	private bool ShouldBeSkipped()
	{
		if(BootLoader.sLowEnd && IsLowEndCandidate)
		{
			return true;
		}

		if(Holidays.Instance)
		{
			if(Holidays.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween && ExcludeOnHalloween)
			{
				return true;
			}
			else if(Holidays.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas && ExcludeOnChristmas)
			{
				return true;
			}
		}

		return false;
	}
	
	public virtual void PrePop() {}
	public virtual void PostPop() {}
	public virtual void PrePush() {}
	public virtual void PostPush() {}
}
