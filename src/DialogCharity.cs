using UnityEngine;

public class DialogCharity : Dialog
{
	//-------------------------------------------------------------------------------
	// Public Vars
	//-------------------------------------------------------------------------------
	
	public UILabel AmountDonatedLabel;
	public GameObject AmountRaised;
	public GameObject FacebookButton;
	public GameObject TwitterButton;
	public GameObject ShareText;
	public GameObject OKButton;

	//-------------------------------------------------------------------------------
	// Functions
	//-------------------------------------------------------------------------------
	
	public override void Awake()
	{
		base.Awake();

		AmountRaised.SetActive(false);

		if(OKButton != null)
		{
			// 2D sprites have their pivot points in the center, so move the OK button left by half the size difference
			Vector3 okButtonPosition = OKButton.transform.localPosition;
			okButtonPosition.x = OKButton.transform.localPosition.x - mSizeDiff / 2f;
			OKButton.transform.localPosition = okButtonPosition;
		}
	}
	
	//-------------------------------------------------------------------------------
	public void Display(string body)
	{
		Debug.Log("Dialog Display");

		AmountRaised.SetActive(Singleton<FuseServerVariables>.Instance.ShowAmountDonated);
		Body.text = body;
		AmountDonatedLabel.text = string.Format("{0}{1}", CurrencyHelper.Pound, Singleton<FuseServerVariables>.Instance.AmountDonated);

		if(FacebookButton != null)
		{
			FacebookButton.SetActive(Singleton<FuseServerVariables>.Instance.FacebookEnabled);
		}

		if(TwitterButton != null)
		{
			TwitterButton.SetActive(Singleton<FuseServerVariables>.Instance.TwitterEnabled);
		}

		if(ShareText != null)
		{
			ShareText.SetActive(Singleton<FuseServerVariables>.Instance.FacebookEnabled || Singleton<FuseServerVariables>.Instance.TwitterEnabled);
		}
	}
	
	//-------------------------------------------------------------------------------
	public void OnFacebook()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
		else
		{
			CloseDialog();

			// Make sure the input bocker won't affect the next share dialog
			Singleton<DialogManager>.Instance.ClearInputBlocker();
			
			if (!Singleton<SocialNetworking>.Instance.FacebookIsLoggedIn())
			{
				// Prevent any other OnFacebookLoginSuccessful subscriptions from stacking them
				Singleton<SocialNetworking>.Instance.OnFacebookLoginSuccessful += ShowFacebookShareDialog;

				Singleton<SocialNetworking>.Instance.FacebookLogin();
			}
			else
			{
				ShowFacebookShareDialog();
			}
		}
	}

	void ShowFacebookShareDialog()
	{
		// Make sure this is removed when done - in case the user has to login to facebook, this wont register multiple times
		Singleton<SocialNetworking>.Instance.OnFacebookLoginSuccessful -= ShowFacebookShareDialog;
		
		Singleton<StateManager>.Instance.FacebookMessage = Language.Get("S_FACEBOOK_CHARITY_SUB_TITLE") + "\n\n" + Language.GetFormatted("S_FACEBOOK_CHARITY_BODY", new object[] { "a" });
		Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social, Singleton<StateManager>.Instance.FacebookMessage, Language.Get("S_BUTTON_SHARE"), string.Empty,
		                                                Singleton<StateManager>.Instance.PostToFacebook, null);
	}
	
	//-------------------------------------------------------------------------------
	public void OnTwitter()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
		else
		{
			CloseDialog();

			// Make sure the input bocker won't affect the next share dialog
			Singleton<DialogManager>.Instance.ClearInputBlocker();

			if (!Singleton<SocialNetworking>.Instance.TwitterIsLoggedIn())
			{
				// Prevent any other OnTwitterLoginSuccessful subscription from stacking them
				Singleton<SocialNetworking>.Instance.OnTwitterLoginSuccessful += ShowTwitterShareDialog;

				Singleton<SocialNetworking>.Instance.TwitterLogin();
			}
			else
			{
				ShowTwitterShareDialog();
			}
		}
	}
	
	void ShowTwitterShareDialog()
	{
		// Make sure this is removed when done - in case the user has to login to twitter, this wont register multiple times
		Singleton<SocialNetworking>.Instance.OnTwitterLoginSuccessful -= ShowTwitterShareDialog;
		
		Singleton<StateManager>.Instance.TwitterMessage = Language.GetFormatted("S_TWITTER_CHARITY", new object[] { "a" });
		Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social, Singleton<StateManager>.Instance.TwitterMessage, Language.Get("S_BUTTON_SHARE"), string.Empty,
		                                                Singleton<StateManager>.Instance.PostToTwitter, null);
	}
	
	//-------------------------------------------------------------------------------
	public void OnCharity1()
	{
		EtceteraWrapper.ShowWebPage(Singleton<FuseServerVariables>.Instance.CharityURI, true);
	}

}
