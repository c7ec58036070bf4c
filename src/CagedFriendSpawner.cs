/*
 * Initialises the CagedFriend component after each pop and cleans it up before each push, when
 * present.
 */
using UnityEngine;

public class CagedFriendSpawner : PooledObjectSpawner
{
	private CagedFriend mCagedFriend = null;

	public override void PostPop()
	{
		mCagedFriend = mPooledGO.GetComponent<CagedFriend>();
		if (mCagedFriend)
		{
			mCagedFriend.Init();
		}
	}

	public override void PrePush()
	{
		if (mCagedFriend)
		{
			mCagedFriend.Cleanup();
		}
	}
}
