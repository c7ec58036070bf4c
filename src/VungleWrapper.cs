using UnityEngine;

/// <summary>
/// The game's wrapper over Vungle's Android plugin (VungleAndroid): starts it and shows video
/// ads, raising OnAdClose when one has ended.
/// </summary>
public class VungleWrapper : Singleton<VungleWrapper>
{
	// Placeholder: no real app id is kept here.
	private const string kAppId = "";
	private const string kPlacement = "Default";

	// Callback for after the ad is closed
	public System.Action OnAdClose;

	private void OnEnable()
	{
		VungleAndroid.onAdEndedEvent += OnAdEnded;
	}

	private void OnDisable()
	{
		VungleAndroid.onAdEndedEvent -= OnAdEnded;
	}

	public void Init()
	{
		Debug.Log("Vungle: Initialising");
		VungleAndroid.init(kAppId);
	}

	/// <summary>
	/// Plays a video ad.
	/// </summary>
	/// <returns><c>true</c> as an ad is being shown.</returns>
	public bool ShowAd()
	{
		Debug.Log("Vungle: Attempting to show a video ad");
		VungleAndroid.playAd(kPlacement);
		return true;
	}

	private void OnAdEnded()
	{
		Debug.Log("Vungle: Video ad ended");

		if (OnAdClose != null)
		{
			OnAdClose.Invoke();
		}
	}
}
