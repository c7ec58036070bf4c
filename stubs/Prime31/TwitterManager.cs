// Stand-in for Prime31's Twitter events, TwitterManager (plain stand-in, not the vendor's code). Fired by the
// TwitterAndroid stand-in; its login never fails.
using System;

#pragma warning disable 0067 // loginFailedEvent: the stand-in's login always succeeds
public static class TwitterManager
{
	public static event Action<string> loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> requestDidFinishEvent;
	public static event Action<string> requestDidFailEvent;

	internal static void FireLoginSucceeded(string screenName)
	{
		if (loginSucceededEvent != null)
		{
			loginSucceededEvent(screenName);
		}
	}

	internal static void FireRequestDidFinish(object result)
	{
		if (requestDidFinishEvent != null)
		{
			requestDidFinishEvent(result);
		}
	}

	internal static void FireRequestDidFail(string error)
	{
		if (requestDidFailEvent != null)
		{
			requestDidFailEvent(error);
		}
	}
}
