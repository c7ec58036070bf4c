// Stand-in for Prime31's Facebook events, FacebookManager (plain stand-in, not the vendor's code). Fired by the
// FacebookAndroid stand-in; its login never fails.
using System;

#pragma warning disable 0067 // loginFailedEvent: the stand-in's login always succeeds
public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;

	internal static void FireSessionOpened()
	{
		if (sessionOpenedEvent != null)
		{
			sessionOpenedEvent();
		}
	}
}
