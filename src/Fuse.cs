using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's wrapper over the Fuse SDK (FuseAPI): starts the session, tells the game when the
/// server's game configuration has arrived (OnGameConfigurationProcessed), reads its values by
/// type, and shows Fuse ads.
/// </summary>
public class Fuse : Singleton<Fuse>
{
	// Placeholder: no real app id is kept here.
	private const string kAppId = "";
	private const string kAdZone = "Default";

	// Raised once the game configuration from the server can be read.
	public static Action OnGameConfigurationProcessed;

	public override void Awake()
	{
		base.Awake();
		FuseAPI.GameConfigurationReceived += OnGameConfigurationReceived;
		FuseAPI.StartSession(kAppId);
	}

	private void OnDestroy()
	{
		FuseAPI.GameConfigurationReceived -= OnGameConfigurationReceived;
	}

	private void OnGameConfigurationReceived()
	{
		Debug.Log("Fuse: game configuration received");
		if (OnGameConfigurationProcessed != null)
		{
			OnGameConfigurationProcessed();
		}
	}

	/// <summary>
	/// Shows a Fuse ad; FuseAPI.AdWillClose follows when it closes.
	/// </summary>
	public bool ShowFuseAd()
	{
		FuseAPI.ShowAd(kAdZone);
		return true;
	}

	// Each GetValueAs* sets value and returns true when the configuration holds key as that type;
	// otherwise value is left as it is (the game's default) and false is returned.

	public static bool GetValueAsBool(string key, ref bool value)
	{
		string raw = FuseAPI.GetGameConfigurationValue(key);
		if (raw == null)
		{
			return false;
		}

		raw = raw.Trim();
		bool parsed;
		if (bool.TryParse(raw, out parsed))
		{
			value = parsed;
			return true;
		}
		if (raw == "1" || raw == "0")
		{
			value = raw == "1";
			return true;
		}
		return false;
	}

	public static bool GetValueAsInt(string key, ref int value)
	{
		string raw = FuseAPI.GetGameConfigurationValue(key);
		int parsed;
		if (raw != null && int.TryParse(raw.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
		{
			value = parsed;
			return true;
		}
		return false;
	}

	public static bool GetValueAsFloat(string key, ref float value)
	{
		string raw = FuseAPI.GetGameConfigurationValue(key);
		float parsed;
		if (raw != null && float.TryParse(raw.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
		{
			value = parsed;
			return true;
		}
		return false;
	}

	public static bool GetValueAsString(string key, ref string value)
	{
		string raw = FuseAPI.GetGameConfigurationValue(key);
		if (raw == null)
		{
			return false;
		}
		value = raw;
		return true;
	}
}
