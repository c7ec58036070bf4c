// Stand-in for Prime31's Twitter plugin call surface on Android, TwitterAndroid (plain stand-in, not the
// vendor's code). The login always succeeds; a status update prints its text. Answers arrive through
// TwitterManager's events on the next frame; a post without a login or a network fails.
using System.Collections.Generic;
using UnityEngine;

public static class TwitterAndroid
{
	private const string kScreenName = "player";

	private static bool sLoggedIn;
	private static int sPostCount;

	// Host side: logs out.
	public static void Reset()
	{
		sLoggedIn = false;
	}

	public static void init(string consumerKey, string consumerSecret, string callbackUrlScheme)
	{
	}

	public static void showLoginDialog(bool useExternalBrowserForAuthentication)
	{
		Host.Later(() =>
		{
			sLoggedIn = true;
			TwitterManager.FireLoginSucceeded(kScreenName);
		});
	}

	public static bool isLoggedIn()
	{
		return sLoggedIn;
	}

	public static void postStatusUpdate(string status)
	{
		if (!sLoggedIn)
		{
			Host.Later(() => TwitterManager.FireRequestDidFail("not logged in"));
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Host.Later(() => TwitterManager.FireRequestDidFail("no internet connection"));
			return;
		}
		Debug.Log("Twitter: posting: " + status);
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["id"] = "tweet_" + (++sPostCount);
		result["text"] = status;
		Host.Later(() => TwitterManager.FireRequestDidFinish(result));
	}
}
