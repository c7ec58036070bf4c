/*
 * Drives the shared sidebar: on each enable it sets which social, quest and store buttons are
 * visible, fills the rank label, stacks SideBarButtons top to bottom and raises quest or options
 * notifications. The store button tracks the remove-ads purchase, which is read from the IAP
 * singleton and mirrored into the "AdsRemoved" PlayerPrefs key and
 * GameController.RemoveAdsPurchased. IAP events are subscribed in Start and removed in OnDestroy;
 * they close or replace the purchase dialog and re-run the layout whenever the purchase state may
 * have changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonGUI : MonoBehaviour
{
	public GameObject			StoreButton;
	public UILabel				RankLabel;
	public GameObject			CharityButton;
	public GameObject			FacebookButton;
	public GameObject			TwitterButton;
	public GameObject			GameCenterButton;
	public GameObject			PlayGameServicesButton;
	public GameObject			GameCircleButton;
	public GameObject			LeaderboardsButton;
	public GameObject			QuestButton;
	public GameObject			OptionsButton;
	public GameObject			OptionsNotification;
	public GameObject			AppUKButton;
	public GameObject			QuestNotification;

	/// <summary>
	/// Buttons handed to OrganiseObjects, with the height and spacing constants below, whenever
	/// their visibility may have changed.
	/// </summary>
	public List<GameObject>		SideBarButtons					= new List<GameObject>();
	const string				kRemoveAdsSku					= "remove_ads";
	const float					kButtonSpriteHeight				= 80f; // Global height for all button assets (PSD)
	const float					kButtonSpacing					= 10f; // Global Spacing between all buttons (PSD)

	void Start()
	{
		Singleton<IAP>.Instance.OnPurchaseSuccessful += OnRemoveAdsPurchaseSuccessful;
		Singleton<IAP>.Instance.OnPurchaseFailed += OnRemoveAdsPurchaseFailed;
		Singleton<IAP>.Instance.OnPurchaseCancelled += OnRemoveAdsPurchaseCancelled;
		Singleton<IAP>.Instance.OnRestorePurchasesSuccessful += OnRestorePurchasesSuccessful;
		Singleton<IAP>.Instance.OnCacheUpdated += OnIAPCacheUpdated;
	}

	void OnDestroy()
	{
		// Unsub from IAP events
		if(Singleton<IAP>.Instance != null)
		{
			Singleton<IAP>.Instance.OnPurchaseSuccessful -= OnRemoveAdsPurchaseSuccessful;
			Singleton<IAP>.Instance.OnPurchaseFailed -= OnRemoveAdsPurchaseFailed;
			Singleton<IAP>.Instance.OnPurchaseCancelled -= OnRemoveAdsPurchaseCancelled;
			Singleton<IAP>.Instance.OnRestorePurchasesSuccessful -= OnRestorePurchasesSuccessful;
			Singleton<IAP>.Instance.OnCacheUpdated -= OnIAPCacheUpdated;
		}
	}

	void OnEnable()
	{
		// Runs first so the store button's visibility is settled before the sidebar layout below.
		UpdateStoreButton();

		int rank = Singleton<StatsController>.Instance.CurrentRank;

		// Rank is zero-padded to two digits, e.g. rank 7 reads key S_FLIGHT_BADGE_RANK_07; a rank
		// of 0 or less falls back to the generic S_RANK text.
		RankLabel.text = rank > 0 ? Language.Get("S_FLIGHT_BADGE_RANK_" + rank.ToString("00")) : Language.Get("S_RANK");

		CharityButton.SetActive(Singleton<FuseServerVariables>.Instance.CharityActive);
		PlayGameServicesButton.SetActive(true);
		// For now all leaderboards and achievements are for Play Games only
		GameCircleButton.SetActive(false);
		QuestButton.SetActive(true);
		GameCenterButton.SetActive(false);
		LeaderboardsButton.SetActive(true);
		AppUKButton.SetActive(false);
		FacebookButton.SetActive(Singleton<FuseServerVariables>.Instance.FacebookEnabled);
		TwitterButton.SetActive(Singleton<FuseServerVariables>.Instance.TwitterEnabled);

		// Laid out only after every sidebar visibility change above.
		GUIHelper.OrganiseObjects(SideBarButtons, GUIHelper.OrganiseType.TopToBottom, kButtonSpriteHeight, kButtonSpacing, Vector3.zero);

		// Cleared first so it ends up shown only when one of the two checks below holds: the quest
		// button was never pressed, or the server's CurrentQuestID is newer than the last one the
		// player saw.
		QuestNotification.SetActive(false);

		if(Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features  && !Singleton<GlobalGameVariables>.Instance.QuestButtonPressed)
		{
			PulsateQuestButton();
		}

		if(Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features  && 
		   Singleton<GlobalGameVariables>.Instance.LastKnownQuestID < Singleton<FuseServerVariables>.Instance.CurrentQuestID)
		{
			QuestNotification.SetActive(true);
		}

		// Always hidden on enable; PulsateOptionsButton has to be called afterwards to show it.
		OptionsNotification.SetActive(false);
	}

	void OnDisable()
	{
		// Stops any pulse and restores unit scale so the buttons are not left mid-pulse the next
		// time the sidebar appears.
		GUIHelper.RemoveFromPulsateList(QuestButton.transform);
		GUIHelper.RemoveFromPulsateList(OptionsButton.transform);

		QuestButton.transform.localScale = Vector3.one;
		OptionsButton.transform.localScale = Vector3.one;
	}

	public void PulsateQuestButton()
	{
		QuestNotification.SetActive(true);
		GUIHelper.AddToPulsateList(QuestButton.transform);
	}

	public void PulsateOptionsButton()
	{
		// Options only pulse once the update features are unlocked and the options screen has not
		// yet been visited.
		if(Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features && 
		   !Singleton<GlobalGameVariables>.Instance.VisitedOptions)
		{
			GUIHelper.AddToPulsateList(OptionsButton.transform);
			OptionsNotification.SetActive(true);
		}
	}

	public void StopOptionsPulsate()
	{
		GUIHelper.RemoveFromPulsateList(OptionsButton.transform);
		OptionsButton.transform.localScale = Vector3.one;
		OptionsNotification.SetActive(false);
	}

	/// <summary>
	/// Unlike StopOptionsPulsate, this leaves QuestNotification as it is.
	/// </summary>
	public void StopQuestPulsate()
	{
		GUIHelper.RemoveFromPulsateList(QuestButton.transform);
		QuestButton.transform.localScale = Vector3.one;
	}

	void UpdateStoreButton()
	{
		// Stays false when IAP is unsupported, so the PlayerPrefs fallback below decides.
		bool productPurchased = false;

		Debug.Log("CommonGUI.UpdateStoreButton()");

		// Before deciding if we should hide the button has the product been purchased, first check if IAP is supported
		if(Singleton<IAP>.Instance.IsSupported)
		{
			Debug.Log("IAP is supported, has product? " + (Singleton<IAP>.Instance.HasPurchasedProduct(kRemoveAdsSku) ? "Yes" : "No"));

			productPurchased = Singleton<IAP>.Instance.HasPurchasedProduct(kRemoveAdsSku);
			StoreButton.SetActive(!productPurchased);

			if(productPurchased)
			{
				// Persisting the purchase lets the button stay hidden on later runs even when the
				// store does not report the product.
				PlayerPrefs.SetInt("AdsRemoved", 1);
				PlayerPrefs.Save();

				Singleton<GameController>.Instance.RemoveAdsPurchased = true;
			}
		}

		// Reached when IAP is unsupported or reports no purchase: the button shows only if
		// AdsRemoved was never set to 1 (default 0).
		if(!productPurchased)
		{
			Debug.Log("Is AdsRemoved in PlayerPrefs? " + (PlayerPrefs.GetInt("AdsRemoved", 0) == 1 ? "Yes" : "No"));

			StoreButton.SetActive(PlayerPrefs.GetInt("AdsRemoved", 0) == 0);
		}
	}

	void OnIAPCacheUpdated()
	{
		UpdateStoreButton();
		// The store button may have been shown or hidden, so the sidebar is restacked.
		GUIHelper.OrganiseObjects(SideBarButtons, GUIHelper.OrganiseType.TopToBottom, kButtonSpriteHeight, kButtonSpacing, Vector3.zero);
	}

	public void OnStorePressed()
	{
		// With no network, only a system message is shown; otherwise an IAP dialog with the
		// server-set price asks for confirmation and calls RemoveAds on Yes.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
		else
		{
			string body = Language.Get("S_ADVERTS_BODY") +
				"\n\n" +
				Language.GetFormatted("S_ADVERTS_Q", new object[] { CurrencyHelper.Pound, Singleton<FuseServerVariables>.Instance.RemoveAdsPrice });

			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.IAP, body, Language.Get("S_BUTTON_YES"), Language.Get("S_BUTTON_NO"), RemoveAds, null);
		}
	}

	public void RemoveAds()
	{
		Debug.Log("Attempting to purchase the remove ads product");
		// Actual purchase
		Singleton<IAP>.Instance.PurchaseProduct(kRemoveAdsSku, 1);
	}

	void OnRemoveAdsPurchaseSuccessful(string sku)
	{
		Debug.Log("Purchase was successful, sku: " + sku);

		// As long as the user purchased remove_ads then close the dialogs and disable the button
		if (!Singleton<StateManager>.Instance.RestoringPurchases && Singleton<DialogManager>.Instance.ActiveDialog != null)
		{
			// Closes whatever dialog is open (normally the IAP spinner dialog) for any purchased
			// SKU, but not while purchases are being restored.
			Singleton<DialogManager>.Instance.ActiveDialog.OnNo();
		}

		// Only the remove_ads SKU changes ad state; a restore skips the confirmation message but
		// still persists the flag.
		if (sku == kRemoveAdsSku)
		{
			if(!Singleton<StateManager>.Instance.RestoringPurchases)
			{
				Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, Language.Get("S_PURCHASE_SUCCESS"), Language.Get("S_BUTTON_OK"));
			}

			Debug.Log("Ads are now removed");
			PlayerPrefs.SetInt("AdsRemoved", 1);
			PlayerPrefs.Save();
			
			StoreButton.SetActive(false);
			Singleton<GameController>.Instance.RemoveAdsPurchased = true;
		}
	}
	
	void OnRemoveAdsPurchaseFailed(string error)
	{
		Debug.Log("Purchase failed, Error: " + error);
		
		// Close the IAP dialog
		if (Singleton<DialogManager>.Instance.ActiveDialog != null)
		{
			Singleton<DialogManager>.Instance.ActiveDialog.OnNo();
		}

		// Show "Purchase failed. Try again later" message.
		string body = string.Format("{0}\n\n{1}", Language.Get("S_PURCHASE_FAILED"), Language.Get("S_PLEASE_TRY_AGAIN"));
		Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, body, Language.Get("S_BUTTON_OK"));

		// Setting active here is a no-brainer, it's going to be active but we still must update the sidebar
		StoreButton.SetActive(!Singleton<IAP>.Instance.HasPurchasedProduct(kRemoveAdsSku));
		// Update the sidebar if it's to be changed on purchases
		GUIHelper.OrganiseObjects(SideBarButtons, GUIHelper.OrganiseType.TopToBottom, kButtonSpriteHeight, kButtonSpacing, Vector3.zero);

		// Everything here is recomputed from the store's own purchase record, so a failure never
		// clears a purchase the store still reports.
		Singleton<GameController>.Instance.RemoveAdsPurchased = Singleton<IAP>.Instance.HasPurchasedProduct(kRemoveAdsSku);
	}
	
	void OnRemoveAdsPurchaseCancelled(string error)
	{
		Debug.Log("Purchase cancelled, Error: " + error);
		
		// Close the IAP dialog - no error message
		if (Singleton<DialogManager>.Instance.ActiveDialog != null)
		{
			Singleton<DialogManager>.Instance.ActiveDialog.OnNo();
		}
	}

	void OnRestorePurchasesSuccessful()
	{
		bool productPurchased = Singleton<IAP>.Instance.HasPurchasedProduct(kRemoveAdsSku);

		// Both visibility and the GameController flag follow the restored record, which can also
		// show the button again if the store reports no purchase.
		StoreButton.SetActive(!productPurchased);
		// Update the sidebar - all purchases
		GUIHelper.OrganiseObjects(SideBarButtons, GUIHelper.OrganiseType.TopToBottom, kButtonSpriteHeight, kButtonSpacing, Vector3.zero);

		Singleton<GameController>.Instance.RemoveAdsPurchased = productPurchased;
	}

	public void OnAppUKPressed()
	{
		// Opens an external page whose query string carries the server-provided AppUKGUID.
		EtceteraWrapper.ShowWebPage("http://theukappchallenge.azurewebsites.net/redirect?app="+Singleton<FuseServerVariables>.Instance.AppUKGUID );
	}
}
