using System.IO;
using Example;
using UnityEngine;

// Boots the scene the example builds, on a fresh PlayerPrefs file holding the given whole numbers.
public static class Session
{
	public static string Boot(params (string key, int value)[] prefs)
	{
		string file = Path.GetTempFileName();
		PlayerPrefs.FilePath = file;
		foreach (var pref in prefs)
		{
			PlayerPrefs.SetInt(pref.key, pref.value);
		}
		PlayerPrefs.Save();
		Runner.Boot("Boot", file);
		return file;
	}

	// Carries out input lines as the example does, and returns what `screen` would print then.
	public static string Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			Runner.Execute(line);
		}
		return Screens.Describe();
	}
}
