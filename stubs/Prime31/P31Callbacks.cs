// Stand-in plumbing for the Prime31 plugins (plain stand-in, not the vendor's code): the plugins answer through
// their managers' events on a later frame, as the device's answers arrive; this hidden object runs them then.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class P31Callbacks : MonoBehaviour
{
	private static P31Callbacks sInstance;

	private List<Action> mPending = new List<Action>();

	// Runs the action at the next Update of the hidden object (the next frame).
	internal static void Later(Action action)
	{
		if (sInstance == null)
		{
			GameObject go = new GameObject("Prime31Callbacks");
			UnityEngine.Object.DontDestroyOnLoad(go);
			sInstance = go.AddComponent<P31Callbacks>();
		}
		sInstance.mPending.Add(action);
	}

	private void Update()
	{
		if (mPending.Count == 0)
		{
			return;
		}
		List<Action> due = mPending;
		mPending = new List<Action>();
		for (int i = 0; i < due.Count; i++)
		{
			due[i]();
		}
	}
}
