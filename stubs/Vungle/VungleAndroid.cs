// Stand-in for Vungle's Android plugin, VungleAndroid (plain stand-in, not the vendor's code). A video ad shows
// by printing its placement and ends at once: onAdEndedEvent on the next frame. Pause and resume do nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class VungleAndroid
{
	public static event Action onAdEndedEvent;

	public static void init(string appId)
	{
	}

	public static void playAd(string placement)
	{
		Debug.Log("Vungle: showing a video ad at " + placement);
		Later(() =>
		{
			if (onAdEndedEvent != null)
			{
				onAdEndedEvent();
			}
		});
	}

	public static void onPause()
	{
	}

	public static void onResume()
	{
	}

	// Runs the action at the next Update of a hidden object (the next frame).
	private static void Later(Action action)
	{
		if (sCallbacks == null)
		{
			GameObject go = new GameObject("VungleCallbacks");
			UnityEngine.Object.DontDestroyOnLoad(go);
			sCallbacks = go.AddComponent<Callbacks>();
		}
		sCallbacks.mPending.Add(action);
	}

	private static Callbacks sCallbacks;

	private class Callbacks : MonoBehaviour
	{
		public List<Action> mPending = new List<Action>();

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
}
