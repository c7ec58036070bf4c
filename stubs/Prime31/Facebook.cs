// Stand-in for Prime31's Facebook graph helper, Facebook (plain stand-in, not the vendor's code). A post prints
// its text and answers through the completion handler on the next frame: an error when no session is open or
// there is no network, otherwise success with the new post's id.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Facebook
{
	public static Facebook instance = new Facebook();

	private int mPostCount;

	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
	{
		if (!FacebookAndroid.isSessionValid())
		{
			Host.Later(() => completionHandler("no open session", null));
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Host.Later(() => completionHandler("no internet connection", null));
			return;
		}
		Debug.Log("Facebook: posting: " + message + " | " + linkName + " " + link + " | image " + linkToImage + " | " + caption);
		Dictionary<string, object> result = new Dictionary<string, object>();
		result["id"] = "post_" + (++mPostCount);
		Host.Later(() => completionHandler(null, result));
	}
}
