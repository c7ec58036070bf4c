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
		Host.Later(() =>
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

}
