using UnityEngine;

public class CagedFriendSpawner : PooledObjectSpawner
{
	private CagedFriend mRef = null;

	public override void PostPop()
	{
		mRef = mPooledGO.GetComponent<CagedFriend>();
		if (mRef)
		{
			mRef.Init();
		}
	}

	public override void PrePush()
	{
		if (mRef)
		{
			mRef.Cleanup();
		}
	}
}
