/*
 * Exposes server-tunable settings: each getter asks Fuse for a keyed value, passing its backing
 * field by ref so the lookup can overwrite it, and then returns that field. The lookup runs again
 * on every read, and the field initializers are the values the getters start from. Several keys
 * differ from their property names, so renaming a property does not change what it reads.
 */
using UnityEngine;

public class FuseServerVariables : Singleton<FuseServerVariables>
{
	private bool _ShowAmountDonated = false;
	private int _CurrentQuestID = 0;
	private bool _ChristmasPresent = false;
	private bool _CharityActive = true;
	/// <summary>
	/// Price and donation total are strings so they can be shown as text, e.g. inside the
	/// remove-ads message after a pound sign.
	/// </summary>
	private string _RemoveAdsPrice = "0.69";
	private string _AmountDonated = "0.00";
	private float _KiteRequiredScore = 2000000;
	private float _AdvertMessageFrequency = 2.0f;
	private string _CharityURI = "http://studio.example/game/firefly-runner/";
	private bool _FacebookEnabled = true;
	private bool _TwitterEnabled = true;
	private int _TrialDeaths = 10;
	private string _AppUKGUID = "YOUR_APP_UK_GUID";
	private int _GameBootAdFrequency = 1;
	private int _GameOverAdFrequency = 3;
	private int _Update2FreeOrbs = 1000;
	private int _Update2DistanceNeeded = 300;
	private bool _ExtraLifeForAdIsActive = true;
	private bool _SpeedBoostForAdIsActive = true;

	public bool CharityActive
	{
		get
		{
			Fuse.GetValueAsBool("CharityActive", ref _CharityActive);
			return _CharityActive;
		}
	}

	public string RemoveAdsPrice
	{
		get
		{
			Fuse.GetValueAsString("RemoveAdsPrice", ref _RemoveAdsPrice);
			return _RemoveAdsPrice;
		}
	}

	public string AmountDonated
	{
		get
		{
			// Read from key CharityMoneyRaised, not AmountDonated.
			Fuse.GetValueAsString("CharityMoneyRaised", ref _AmountDonated);
			return _AmountDonated;
		}
	}

	public bool ShowAmountDonated
	{
		get
		{
			// Key ShowCharityMoneyRaised; DialogCharity uses it to show or hide the amount raised.
			Fuse.GetValueAsBool("ShowCharityMoneyRaised", ref _ShowAmountDonated);
			return _ShowAmountDonated;
		}
	}

	public float KiteRequiredScore
	{
		get
		{
			Fuse.GetValueAsFloat("KiteRequiredScore", ref _KiteRequiredScore);
			return _KiteRequiredScore;
		}
	}

	public float AdvertMessageFrequency
	{
		get
		{
			Fuse.GetValueAsFloat("AdvertMessageFrequency", ref _AdvertMessageFrequency);
			return _AdvertMessageFrequency;
		}
	}

	public string CharityURI
	{
		get
		{
			Fuse.GetValueAsString("CharityURI", ref _CharityURI);
			return _CharityURI;
		}
	}

	public bool FacebookEnabled
	{
		get
		{
			// Keys carry an Is prefix here and for Twitter.
			Fuse.GetValueAsBool("IsFacebookEnabled", ref _FacebookEnabled);
			return _FacebookEnabled;
		}
	}

	public bool TwitterEnabled
	{
		get
		{
			Fuse.GetValueAsBool("IsTwitterEnabled", ref _TwitterEnabled);
			return _TwitterEnabled;
		}
	}

	public int TrialDeaths
	{
		get
		{
			Fuse.GetValueAsInt("TrialDeaths", ref _TrialDeaths);
			return _TrialDeaths;
		}
	}

	public string AppUKGUID
	{
		get
		{
			Fuse.GetValueAsString("AppUKGUID", ref _AppUKGUID);
			return _AppUKGUID;
		}
	}
	public int GameBootAdFrequency
	{
		get
		{
			// Ads_GameBoot_Frequency here, but plain AdFrequency for the game-over value below.
			Fuse.GetValueAsInt("Ads_GameBoot_Frequency", ref _GameBootAdFrequency);
			return _GameBootAdFrequency;
		}
	}
	
	public int GameOverAdFrequency
	{
		get
		{
			Fuse.GetValueAsInt("AdFrequency", ref _GameOverAdFrequency);
			return _GameOverAdFrequency;
		}
	}
	public int Update2FreeOrbs
	{
		get
		{
			Fuse.GetValueAsInt("Update2FreeOrbs", ref _Update2FreeOrbs);
			return _Update2FreeOrbs;
		}
	}
	public int Update2DistanceNeeded
	{
		get
		{
			Fuse.GetValueAsInt("Update2DistanceNeeded", ref _Update2DistanceNeeded);
			return _Update2DistanceNeeded;
		}
	}
	public bool ExtraLifeForAdIsActive
	{
		get
		{
			// Key Ads_ExtraLife_IsActive, unlike the speed-boost key below, which matches its
			// property name.
			Fuse.GetValueAsBool("Ads_ExtraLife_IsActive", ref _ExtraLifeForAdIsActive);
			return _ExtraLifeForAdIsActive;
		}
	}
	public bool SpeedBoostForAdIsActive
	{
		get
		{
			Fuse.GetValueAsBool("SpeedBoostForAdIsActive", ref _SpeedBoostForAdIsActive);
			return _SpeedBoostForAdIsActive;
		}
	}

	public int CurrentQuestID
	{
		get
		{
			// CommonGUI compares this with the player's LastKnownQuestID to raise the quest
			// notification.
			Fuse.GetValueAsInt("CurrentQuestID", ref _CurrentQuestID);
			return _CurrentQuestID;
		}
	}

	public bool ChristmasPresent
	{
		get
		{
			Fuse.GetValueAsBool("ChristmasPresent", ref _ChristmasPresent);
			return _ChristmasPresent;
		}
	}
}
