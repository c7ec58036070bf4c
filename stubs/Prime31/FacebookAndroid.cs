// Stand-in for Prime31's Facebook plugin call surface on Android, FacebookAndroid (plain stand-in, not the
// vendor's code). A login always succeeds with the asked permissions (FacebookManager.sessionOpenedEvent on the
// next frame); the session is kept in memory.
using System.Collections.Generic;
using UnityEngine;

public static class FacebookAndroid
{
	private static bool sSessionValid;
	private static List<object> sPermissions = new List<object>();

	// Host side: closes the session and forgets its permissions.
	public static void Reset()
	{
		sSessionValid = false;
		sPermissions.Clear();
	}

	public static void init(bool printDebug)
	{
	}

	public static void loginWithPublishPermissions(string[] permissions)
	{
		Host.Later(() =>
		{
			sSessionValid = true;
			AddPermissions(permissions);
			FacebookManager.FireSessionOpened();
		});
	}

	public static bool isSessionValid()
	{
		return sSessionValid;
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>(sPermissions);
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		Host.Later(() =>
		{
			if (sSessionValid)
			{
				AddPermissions(permissions);
			}
		});
	}

	private static void AddPermissions(string[] permissions)
	{
		for (int i = 0; i < permissions.Length; i++)
		{
			if (!sPermissions.Contains(permissions[i]))
			{
				sPermissions.Add(permissions[i]);
			}
		}
	}
}
