/*
 * Drives the game's screen flow. SetState picks which UI panels are active for each screen, tells
 * the game controller and sound manager about the change, and pushes the screen being left onto a
 * stack so SetLastState and the Back/Escape handling can return to it. Awake hooks the Fuse
 * configuration event that can overwrite the share links. Init then applies the saved volume,
 * hooks the purchase-restore events and defers the first switch to Start until the end of the
 * frame. Most button handlers check connectivity first, then open a dialog whose confirm callback
 * does the work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StateManager : Singleton<StateManager>
{
	/// <summary>
	/// None is only the value set in Awake: it has no case in SetState's switch and is never pushed
	/// onto the back stack.
	/// </summary>
	public enum States
	{
		None,
		Start,
		Game,
		Pause,
		GameOver,
		Credits,
		Options,
		MysteryBox,
		GetALife
	}
	
	public States State { get; private set; }
	/// <summary>
	/// Updated by every SetState call that changes state; the Game case reads it to tell a resume
	/// from Pause apart from a fresh run.
	/// </summary>
	public States PreviousState { get; private set; }
	
	public GameObject StartState;
	public GameObject HudState;
	public GameObject PauseState;
	public GameOverState GameOverState;
	public GameObject CreditsState;
	public GameObject GetALifeState;
	public GameObject MysteryState;
	public GameObject Background;
	public CommonGUI Common;
	public GameObject Options;
	public GameObject BackButton;
	public ToggleButton AudioToggleButton;
	public ToggleButton InvincibilityToggleButton;
	
	/// <summary>
	/// Back stack of screens. It is pushed only when SetState gets newState true, popped by
	/// SetLastState, and cleared on entering Game.
	/// </summary>
	private Stack<States> mStateStack = new Stack<States>();
	
	/// <summary>
	/// Default share links; OnFuseGameConfigurationProcessed can replace each one through its ref
	/// argument.
	/// </summary>
	private string miOSStoreLink = "https://itunes.apple.com/gb/app/firefly-runner/id833410470";
	private string mAndroidStoreLink = "https://play.google.com/store/apps/details?id=com.bluefinstudio.firefly";
	private string mKindleStoreLink = "http://www.amazon.com/gp/product/B00KPF1YQO";
	private string mWindowsPhoneStoreLink = "http://bluefinstudio.example/game/firefly-runner/";
	private string mWindowsStoreStoreLink = "http://bluefinstudio.example/game/firefly-runner/";
	private string mFacebookImageLink = "http://bluefinstudio.example/wp-content/uploads/2014/05/Firefly_Runner_Facebook_600x600.png";
	
	public string FacebookMessage;
	public string TwitterMessage;
	
	/// <summary>
	/// True until the first entry into Start, so the charity dialog or boot ad check runs once per
	/// instance.
	/// </summary>
	private bool mFirstBoot = true;
	
	/// <summary>
	/// Set by RestorePurchases. Cleared when a success dialog is acknowledged or when a restore
	/// fails.
	/// </summary>
	public bool RestoringPurchases;

	public GameObject StartScreenChest;
	public GameObject PauseScreenChest;
	public GameObject GameOverScreenChest;
	
	public override void Awake()
	{
		base.Awake();
		
		// Starting from None means the first SetState(Start) passes the same-state check and
		// pushes nothing.
		State = States.None;
		
		Fuse.OnGameConfigurationProcessed += OnFuseGameConfigurationProcessed;
	}
	
	public void Init()
	{
		// Volume is applied from the saved audio toggle right away, while the Start screen only
		// appears after DelayInit's end-of-frame wait.
		StartCoroutine(DelayInit());
		
		SetVolume();

		Singleton<IAP>.Instance.OnRestorePurchasesSuccessful += OnRestorePurchasesSuccessful;
		Singleton<IAP>.Instance.OnRestorePurchasesFailed += OnRestorePurchasesFailed;
	}
	void OnDestroy()
	{
		// Unity objects compare equal to null once destroyed, so unsubscribing is skipped if the
		// IAP singleton is already gone during teardown.
		if(Singleton<IAP>.Instance != null)
		{
			Singleton<IAP>.Instance.OnRestorePurchasesSuccessful -= OnRestorePurchasesSuccessful;
			Singleton<IAP>.Instance.OnRestorePurchasesFailed -= OnRestorePurchasesFailed;
		}

		Fuse.OnGameConfigurationProcessed -= OnFuseGameConfigurationProcessed;
	}
	
	IEnumerator DelayInit()
	{
		// Holds the first state switch until the end of the frame, so objects set up later this
		// frame exist before the Start case calls into other singletons.
		yield return new WaitForEndOfFrame();

		SetState(States.Start, true);
	}
	
	void OnFuseGameConfigurationProcessed()
	{
		// Each configuration key may overwrite its matching field, which is passed by reference
		// with its current value.
		Fuse.GetValueAsString("StoreLinkiOS", ref miOSStoreLink);
		Fuse.GetValueAsString("StoreLinkAndroid", ref mAndroidStoreLink);
		Fuse.GetValueAsString("StoreLinkKindle", ref mKindleStoreLink);
		Fuse.GetValueAsString("StoreLinkWindowsPhone", ref mWindowsPhoneStoreLink);
		Fuse.GetValueAsString("StoreLinkWindowsStore", ref mWindowsStoreStoreLink);
		Fuse.GetValueAsString("FacebookPostImageLink", ref mFacebookImageLink);
	}
	
	/// <summary>
	/// newState true means a forward move: the current screen is pushed for Back, and first-entry
	/// work runs (saving stats, GameOverState.Init). false is used when popping back, so nothing is
	/// pushed and that work is skipped. Example: Start to Options with true pushes Start;
	/// SetLastState later pops Start and calls SetState(Start, false).
	/// </summary>
	public void SetState(States state, bool newState)
	{
		// Unlocked on every call, even when the same-state check below returns early.
		UIButtonMessage.sLocked = false;
		
		// Re-requesting the current state leaves PreviousState and the stack untouched.
		if(State == state)
		{
			return;
		}
		
		PreviousState = State;
		
		if(newState)
		{
			// Because None is never pushed, the first switch to Start leaves the stack empty.
			if(State != States.None)
			{
				mStateStack.Push(State);
			}
		}
		
		State = state;

		// Each case sets all eleven panel objects explicitly, so no screen depends on what the
		// previous screen left visible.
		switch(State)
		{
		case States.GetALife:
			{
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, false);
				NGUITools.SetActiveSelf(HudState, false);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, true);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, true);
				NGUITools.SetActiveSelf(Common.gameObject, false);
				NGUITools.SetActiveSelf(BackButton, false);
				break;
			}
		case States.MysteryBox:
			{
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, false);
				NGUITools.SetActiveSelf(HudState, false);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, true);
				NGUITools.SetActiveSelf(Background, false);
				NGUITools.SetActiveSelf(Common.gameObject, false);
				NGUITools.SetActiveSelf(BackButton, false);
				
				// The mystery box scene starts on every entry to this state, whatever newState is.
				Singleton<MysteryBoxController>.Instance.StartScene();
				break;
			}
		case States.Start:
			{
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, true);
				NGUITools.SetActiveSelf(HudState, false);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, false);
				NGUITools.SetActiveSelf(Common.gameObject, true);
				NGUITools.SetActiveSelf(BackButton, false);
				
				// The player is reset to level start on every entry, returns through Back
				// included.
				Singleton<GameController>.Instance.Switch.SetState(Player.State.LevelStart);
				
				Common.PulsateOptionsButton();
				
				// Boot-only logic. A player who has neither played since the update nor unlocked
				// its features may see the charity dialog, but only when the server flag is on and
				// remove_ads was not bought. Everyone else may get a boot ad.
				if(mFirstBoot)
				{
					if(!Singleton<GlobalGameVariables>.Instance.PlayedSinceUpdate2 &&
					   !Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
					{
						if(Singleton<FuseServerVariables>.Instance.CharityActive)
						{
							//We display charity
							if(!Singleton<IAP>.Instance.HasPurchasedProduct("remove_ads"))
							{
								ShowCharityDialog();
							}
						}
					}
					else
					{
						if(Singleton<GameController>.Instance.CanShowBootAd())
						{
							GlobalAdController.AdPlayResult adResult;
							Singleton<GlobalAdController>.Instance.PlayAd(GlobalAdController.AdLocations.GameBoot, out adResult);
						}
					}

					// Runs on the first Start entry whichever branch was taken.
					Singleton<GameController>.Instance.CanUseUpdate2Features();
				}
				
				// Cleared after the first pass, so later returns to Start skip the boot checks.
				mFirstBoot = false;
				
				break;
			}
		case States.Game:
			{
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, false);
				NGUITools.SetActiveSelf(HudState, true);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, false);
				NGUITools.SetActiveSelf(Common.gameObject, false);
				NGUITools.SetActiveSelf(BackButton, false);
				
				// Returning from Pause leaves the run as it was; any other route puts the player
				// into Running.
				if(PreviousState != States.Pause)
				{
					Singleton<GameController>.Instance.Switch.SetState(Player.State.Running);
				}
				
				// Screens visited before the run can no longer be reached through SetLastState.
				mStateStack.Clear();
				
				break;
			}
		case States.Pause:
			{
				// Stats are saved only on a forward move into Pause, not when coming back to it
				// from Options.
				if(newState)
				{
					Singleton<StatsController>.Instance.SaveBestStats(false);
				}
				
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, false);
				// The HUD stays active underneath the pause panel.
				NGUITools.SetActiveSelf(HudState, true);
				NGUITools.SetActiveSelf(PauseState, true);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, true);
				NGUITools.SetActiveSelf(Common.gameObject, true);
				NGUITools.SetActiveSelf(BackButton, false);
				break;
			}
		case States.GameOver:
			{
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, false);
				NGUITools.SetActiveSelf(HudState, false);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, true);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, true);
				NGUITools.SetActiveSelf(Common.gameObject, true);
				NGUITools.SetActiveSelf(BackButton, false);
				
				// Saving and GameOverState.Init do not run again when this screen is reached
				// through Back.
				if(newState)
				{
					Singleton<StatsController>.Instance.SaveBestStats(false);
					
					GameOverState.Init();
				}
				
				break;
			}
		case States.Credits:
			{
				NGUITools.SetActiveSelf(Options, false);
				NGUITools.SetActiveSelf(StartState, false);
				NGUITools.SetActiveSelf(HudState, false);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, true);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, true);
				NGUITools.SetActiveSelf(Common.gameObject, false);
				NGUITools.SetActiveSelf(BackButton, true);
				break;
			}
		case States.Options:
			{
				NGUITools.SetActiveSelf(Options, true);
				NGUITools.SetActiveSelf(StartState, false);
				NGUITools.SetActiveSelf(HudState, false);
				NGUITools.SetActiveSelf(PauseState, false);
				NGUITools.SetActiveSelf(GameOverState.gameObject, false);
				NGUITools.SetActiveSelf(CreditsState, false);
				NGUITools.SetActiveSelf(GetALifeState, false);
				NGUITools.SetActiveSelf(MysteryState, false);
				NGUITools.SetActiveSelf(Background, true);
				NGUITools.SetActiveSelf(Common.gameObject, false);
				NGUITools.SetActiveSelf(BackButton, true);
				break;
			}
		}
		
		// Unity's implicit bool test is false for a missing or destroyed object, so each update is
		// skipped when that singleton is gone.
		if(Singleton<GameController>.Instance)
		{
			Singleton<GameController>.Instance.IsGameRunning = state == States.Game;
		}
		
		if(Singleton<SoundManager>.Instance)
		{
			// The flag is true only for Start, Game, Pause, GameOver and Options; Credits,
			// MysteryBox and GetALife set it false.
			Singleton<SoundManager>.Instance.IsValidMusicState = state == States.Start || state == States.Game
				|| state == States.Pause || state == States.GameOver || state == States.Options;
		}
	}
	
	public void OnToggleInvincibilityPressed()
	{
		// Does nothing without a player switch. Otherwise it flips the player's invincibility and
		// the button, whose setter saves its own state.
		if(Singleton<GameController>.Instance.Switch)
		{
			Singleton<GameController>.Instance.Switch.IsInvincible = !Singleton<GameController>.Instance.Switch.IsInvincible;
			
			InvincibilityToggleButton.IsEnabled = !InvincibilityToggleButton.IsEnabled;
		}
	}
	
	public void OnAudioTogglePressed()
	{
		// The setter saves the new toggle state; SetVolume then applies it to the global listener.
		AudioToggleButton.IsEnabled = !AudioToggleButton.IsEnabled;
		
		SetVolume();
	}
	
	public void OnFacebookPressed()
	{
		// When offline, only a system dialog is shown.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
		else
		{
			if(!Singleton<SocialNetworking>.Instance.FacebookIsLoggedIn())
			{
				// If not logged in, the share dialog waits for the login-success event.
				// ShowFacebookShareDialog removes this handler, so a later login does not open it
				// again.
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
		Singleton<SocialNetworking>.Instance.OnFacebookLoginSuccessful -= ShowFacebookShareDialog;
		
		// The message depends on the current screen; in any other state no dialog appears.
		switch(State)
		{
		case States.Start:
			// Pause below reuses these Start texts.
			FacebookMessage = Language.Get("S_FACEBOOK_START_SUB_TITLE") + "\n\n" + Language.Get("S_FACEBOOK_START_BODY");
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social,
			                                                FacebookMessage,
			                                                Language.Get("S_BUTTON_SHARE"),
			                                                string.Empty,
			                                                PostToFacebook);
			break;
		case States.GameOver:
			// N0 adds group separators and no decimals, e.g. 12345 becomes "12,345" under an
			// English culture. Distance is cut to a whole number by the int cast.
			string score = (Singleton<Scoring>.Instance.Score).ToString("N0");
			string distance = ((int)Singleton<GameController>.Instance.DistanceRan).ToString();
			string orbStock = Singleton<GameController>.Instance.OrbsCollected.ToString();
			
			FacebookMessage = Language.Get("S_FACEBOOK_GAME_OVER_SUB_TITLE") + "\n\n" +
				Language.GetFormatted("S_FACEBOOK_GAME_OVER_BODY", score, distance, orbStock);
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social,
			                                                FacebookMessage,
			                                                Language.Get("S_BUTTON_SHARE"),
			                                                string.Empty,
			                                                PostToFacebook);
			break;
		case States.Pause:
			FacebookMessage = Language.Get("S_FACEBOOK_START_SUB_TITLE") + "\n\n" + Language.Get("S_FACEBOOK_START_BODY");
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social,
			                                                FacebookMessage,
			                                                Language.Get("S_BUTTON_SHARE"),
			                                                string.Empty,
			                                                PostToFacebook);
			break;
		}
	}
	
	public void OnTwitterPressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty,  Language.Get("S_BUTTON_OK"));
		}
		else
		{
			if(!Singleton<SocialNetworking>.Instance.TwitterIsLoggedIn())
			{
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
		// Same flow as Facebook, except each message is a single localized string.
		Singleton<SocialNetworking>.Instance.OnTwitterLoginSuccessful -= ShowTwitterShareDialog;
		
		switch(State)
		{
		case States.Start:
			TwitterMessage = Language.Get("S_TWITTER_START");
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social,
			                                                TwitterMessage,
			                                                Language.Get("S_BUTTON_SHARE"),
			                                                string.Empty,
			                                                PostToTwitter);
			break;
		case States.GameOver:
			string score = (Singleton<Scoring>.Instance.Score).ToString("N0");
			string distance = ((int)Singleton<GameController>.Instance.DistanceRan).ToString();
			string orbStock = Singleton<GameController>.Instance.OrbsCollected.ToString();
			
			TwitterMessage = Language.GetFormatted("S_TWITTER_GAME_OVER", score, distance, orbStock);
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social,
			                                                TwitterMessage,
			                                                Language.Get("S_BUTTON_SHARE"),
			                                                string.Empty,
			                                                PostToTwitter);
			break;
		case States.Pause:
			TwitterMessage = Language.Get("S_TWITTER_START");
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Social,
			                                                TwitterMessage,
			                                                Language.Get("S_BUTTON_SHARE"),
			                                                string.Empty,
			                                                PostToTwitter);
			break;
		}
	}
	
	public void PostToFacebook()
	{
		string storeLink = "http://bluefinstudio.example/game/firefly-runner/";
		
		// The post uses the Android link field, which the configuration may have replaced.
		storeLink = mAndroidStoreLink;
		
		Singleton<SocialNetworking>.Instance.FacebookPostWithLinkAndLinkToImage(FacebookMessage, storeLink, "Firefly Runner", mFacebookImageLink, "Firefly Runner By Bluefin Studio");
	}
	
	public void PostToTwitter()
	{
		string storeLink = string.Empty;
		storeLink = mAndroidStoreLink;
		
		// A non-empty link is appended after a space, e.g. "Msg" becomes "Msg <link>".
		// TwitterMessage itself keeps the appended text.
		if(!string.IsNullOrEmpty(storeLink))
		{
			TwitterMessage = string.Format("{0} {1}", TwitterMessage, storeLink);
		}
		
		Singleton<SocialNetworking>.Instance.TwitterPostStatusUpdate(TwitterMessage);
	}
	
	public void OnCreditsPressed()
	{
		// Sound is told about credits before the switch; OnBackPressed sends the matching finished
		// call.
		Singleton<SoundManager>.Instance.OnCreditsPressed();
		Singleton<StateManager>.Instance.SetState(StateManager.States.Credits, true);
	}
	
	public void OnAchievementsPressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
		else
		{
			Achievements.ShowOverlay();
		}
	}
	
	public void OnLeaderboardsPressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty,  Language.Get("S_BUTTON_OK"));
		}
		else
		{
			Leaderboards.ShowOverlay();
		}
	}
	
	public void OnQuestsPressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty,  Language.Get("S_BUTTON_OK"));
		}
		else
		{
			// Only with the update features unlocked does this clear the quest pulse and
			// notification and record the current quest ID. The overlay opens either way.
			if(Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
			{
				Singleton<GlobalGameVariables>.Instance.QuestButtonPressed = true;

				Common.StopQuestPulsate();
				Common.QuestNotification.SetActive(false);

				Singleton<GlobalGameVariables>.Instance.LastKnownQuestID = Singleton<FuseServerVariables>.Instance.CurrentQuestID;
			}

			QuestManager.ShowOverlay();
		}
	}

	public void OnCharityPressed()
	{
		ShowCharityDialog();
	}

	void ShowCharityDialog()
	{
		Singleton<DialogManager>.Instance.DisplayCharityDialog();
	}
	
	public void OnRestorePurchasesPressed()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
		}
		else
		{
			// RestorePurchases runs only if the user confirms.
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.IAP,
			                                                Language.Get("S_RESTORE_PURCHASES_Q"),
			                                                Language.Get("S_BUTTON_YES"),
			                                                Language.Get("S_BUTTON_NO"),
			                                                RestorePurchases);
		}
	}
	
	public void RestorePurchases()
	{
		// Set before the request; the IAP success or failure handlers below end it.
		RestoringPurchases = true;
		
		Singleton<IAP>.Instance.RestorePurchasedProducts();
	}
	
	public void OnScoreResetPressed()
	{
		Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.YesNo, Language.Get("S_SCORES_RESET_Q"), Language.Get("S_BUTTON_YES"), Language.Get("S_BUTTON_NO"), ResetScores);
	}
	
	public void ResetScores()
	{
		// Confirm callback of the reset dialog; it clears both stats and achievements.
		Singleton<StatsController>.Instance.CompleteReset();
		
		Achievements.Reset();
	}
	
	public void OnOptionsPressed()
	{
		SetState(States.Options, true);
	}
	
	void SetVolume()
	{
		// Full volume when audio is on, silent otherwise.
		SetVolume(AudioToggleButton.IsEnabled ? 1 : 0);
	}
	
	public void SetVolume(float vol)
	{
		// The toggle overrides the argument: with audio off the listener stays at 0 whatever vol
		// is, e.g. SetVolume(0.5f) gives 0.5 only when audio is on.
		AudioListener.volume = AudioToggleButton.IsEnabled ? vol : 0;
	}
	
	public void OnBackPressed()
	{
		// Credits gets its sound wrap-up before the screen is left.
		if(State == States.Credits)
		{
			Singleton<SoundManager>.Instance.OnCreditsFinished();
		}
		
		SetLastState();
	}
	
	public void SetLastState()
	{
		// With an empty stack, Start is entered as a forward move, so the current screen is
		// pushed.
		if(mStateStack.Count > 0)
		{
			SetState(mStateStack.Pop(), false);
		}
		else
		{
			SetState(States.Start, true);
		}
	}
	
	void OnRestorePurchasesSuccessful()
	{
		// Any open dialog, such as the restore prompt, is closed through its No path before the
		// result is shown.
		if(Singleton<DialogManager>.Instance.ActiveDialog != null)
		{
			Singleton<DialogManager>.Instance.ActiveDialog.OnNo();
		}
		
		// No result dialog appears during gameplay, and on success RestoringPurchases is then left
		// set, since only the acknowledgement clears it.
		if(State != States.Game)
		{
			Debug.Log("Restoring Purchases Successful");
			
			// The same callback is given for both dialog actions, so either one clears the flag.
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, Language.Get("S_RESTORE_PURCHASES_SUCCESS"), Language.Get("S_BUTTON_OK"), string.Empty, OnRestorePurchasesSuccessfulAcknowledged, OnRestorePurchasesSuccessfulAcknowledged);
		}
	}
	
	void OnRestorePurchasesSuccessfulAcknowledged()
	{
		RestoringPurchases = false;
	}
	
	void OnRestorePurchasesFailed()
	{
		if(Singleton<DialogManager>.Instance.ActiveDialog != null)
		{
			Singleton<DialogManager>.Instance.ActiveDialog.OnNo();
		}
		
		if(State != States.Game)
		{
			Debug.Log("Restoring Purchases Failed");
			
			string message = string.Format("{0}\n\n{1}", Language.Get("S_RESTORE_PURCHASES_FAILED"), Language.Get("S_PLEASE_TRY_AGAIN"));
			
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, message, Language.Get("S_BUTTON_OK"), string.Empty);
		}
		
		// Failure always clears the flag, even during gameplay.
		RestoringPurchases = false;
	}

	public void ToggleChests(bool show)
	{
		// Only the chest belonging to the current Start, Pause or GameOver screen changes; other
		// states ignore the call.
		switch(State)
		{
		case States.Start:
			StartScreenChest.SetActive(show);
			break;
		case States.Pause:
			PauseScreenChest.SetActive(show);
			break;
		case States.GameOver:
			GameOverScreenChest.SetActive(show);

			break;
		}
	}
	
	public void OnThemeSwitchPressed()
	{
		Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.YesNo, Language.Get("S_SCORES_RESET_Q"), Language.Get("S_BUTTON_YES"), Language.Get("S_BUTTON_NO"), SwitchTheme);
	}

	void SwitchTheme()
	{
		if(!Singleton<GlobalGameVariables>.Instance.VisitedOptions)
		{
			Singleton<GlobalGameVariables>.Instance.VisitedOptions = true;
		}
		
		// VisitedOptions is set first; the theme switcher then picks up the request through its
		// flag.
		Singleton<ThemeSwitcher>.Instance.PerformSwitch = true;
	}

	public void Update()
	{
		// Escape (the Android back key in Unity) first closes an open dialog through No, unless it
		// is a DialogTrialOver. Otherwise the action depends on the screen.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(Singleton<DialogManager>.Instance != null && Singleton<DialogManager>.Instance.DialogActive && Singleton<DialogManager>.Instance.ActiveDialog as DialogTrialOver == null)
			{
				Singleton<DialogManager>.Instance.ActiveDialog.OnNo();
			}
			else
			{
				switch (State)
				{
				case States.Start:
					
					// Escape on the start screen quits the application.
					Application.Quit();
					
					break;
				case States.Game:
					
					Singleton<HUD>.Instance.OnPausePressed();
					
					break;
				case States.Pause:
					
					Singleton<HUD>.Instance.OnPausePressed();
					
					break;
				case States.GameOver:
					
					GameOverState.OnQuitPressed();
					
					break;
				case States.Options:
					
					// Options returns directly; Credits goes through OnBackPressed so its sound
					// callback runs.
					SetLastState();
					
					break;
				case States.Credits:
					
					OnBackPressed();
					
					break;
				}
			}
		}
	}
}
