// Stand-in for the Fuse SDK's FuseAPI (plain stand-in, not the vendor's code). Events are printed; the game
// configuration is read from a plain key=value file (FuseAPI.ConfigurationFile) when a session starts and
// announced a second later (GameConfigurationReceived); an ad shows by printing its zone and closes at once
// (AdWillClose) on the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class FuseAPI
{
	// Host side: the game configuration file, one `key=value` a line (`#` starts a comment line). A relative path
	// is taken from the working directory. Missing file: an empty configuration.
	public static string ConfigurationFile = Path.Combine(AppContext.BaseDirectory, "fuse.cfg");

	public static event Action GameConfigurationReceived;
	public static event Action AdWillClose;

	private static Dictionary<string, string> sConfiguration = new Dictionary<string, string>();

	// Starts a session: reads the configuration file now; GameConfigurationReceived follows a second later, after the
	// server's round trip.
	public static void StartSession(string appId)
	{
		sConfiguration = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(ConfigurationFile) && File.Exists(ConfigurationFile))
		{
			foreach (string rawLine in File.ReadAllLines(ConfigurationFile))
			{
				string line = rawLine.Trim();
				int equals = line.IndexOf('=');
				if (line.Length == 0 || line.StartsWith("#") || equals <= 0)
				{
					continue;
				}
				sConfiguration[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
			}
		}
		float due = Time.realtimeSinceStartup + 1f;
		Action answer = null;
		answer = () =>
		{
			if (Time.realtimeSinceStartup < due)
			{
				Host.Later(answer);
			}
			else if (GameConfigurationReceived != null)
			{
				GameConfigurationReceived();
			}
		};
		Host.Later(answer);
	}

	// The configuration value of the key as written in the file, or null when the key is not there.
	public static string GetGameConfigurationValue(string key)
	{
		string value;
		return sConfiguration.TryGetValue(key, out value) ? value : null;
	}

	public static void RegisterEvent(string name, string paramName, string paramValue, Hashtable variables)
	{
		Debug.Log("Fuse: event " + name + ": " + paramName + "=" + paramValue + " " + Describe(variables));
	}

	public static void RegisterEvent(string name, string paramName, string paramValue, string variableName, double variableValue)
	{
		Debug.Log("Fuse: event " + name + ": " + paramName + "=" + paramValue + " {" + variableName + "=" + variableValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}");
	}

	// Variables in key order, so the line is the same each run.
	private static string Describe(Hashtable variables)
	{
		if (variables == null)
		{
			return "{}";
		}
		List<string> keys = new List<string>();
		foreach (object key in variables.Keys)
		{
			keys.Add(Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture));
		}
		keys.Sort(StringComparer.Ordinal);
		StringBuilder text = new StringBuilder("{");
		for (int i = 0; i < keys.Count; i++)
		{
			text.Append(i == 0 ? "" : ", ").Append(keys[i]).Append('=')
				.Append(Convert.ToString(variables[keys[i]], System.Globalization.CultureInfo.InvariantCulture));
		}
		return text.Append('}').ToString();
	}

	// Shows an ad: prints its zone; AdWillClose follows on the next frame.
	public static void ShowAd(string adZone)
	{
		Debug.Log("Fuse: showing an ad at " + adZone);
		Host.Later(() =>
		{
			if (AdWillClose != null)
			{
				AdWillClose();
			}
		});
	}

}
