using UnityEngine;

/// <summary>
/// The app's store and service settings (billing key and products, Twitter app keys), set in the
/// inspector. No real keys are kept here: the values are placeholders.
/// </summary>
public class AppSettings : Singleton<AppSettings>
{
	[System.Serializable]
	public class AppData
	{
		// The products sold in the store (CommonGUI sells "remove_ads").
		public string[] IapSkus = new string[] { "remove_ads" };
		public string GoogleIABPublicKey = string.Empty;
		public string TwitterKey = string.Empty;
		public string TwitterSecret = string.Empty;
		public string TwitterCallbackUrlScheme = string.Empty;
	}

	public AppData Data = new AppData();
}
