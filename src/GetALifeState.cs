/*
 * Runs the extra-life offer shown after the player dies, using a three-state machine driven by
 * Update. In Wait, a coroutine pulses the heart objects; once TimeBeforeContinue seconds of
 * pulsing have passed and a beat has finished, the run ends (mystery box if any are owned, else
 * game over). Buying with orbs switches to CountDown, which drains the orb counter down to the
 * target and then resumes the game. Watching an ad switches to WatchingAd, and
 * GlobalAdController's OnAdClosed resumes the game for the ExtraLife location. OnEnable resets all
 * per-offer state, so each showing starts fresh.
 */
using System.Collections;
using UnityEngine;

public class GetALifeState : MonoBehaviour
{
	/// <summary>
	/// Index 0 is treated separately from the rest: RemoveAdvertButton keeps only it, and the
	/// heartbeat leaves it unscaled when orbs are short.
	/// </summary>
	public GameObject[] HeartsToBeat;

    enum eState
    {
        Wait,
        CountDown,
        WatchingAd
    }

    private eState              mState;

    /// <summary>
    /// Static, so every instance shares one price; SetInstruction formats it into the label text.
    /// </summary>
    static public int           OrbCostForExtraLife = 500;
	/// <summary>
	/// Orbs removed on the next countdown tick; it grows by one each tick, so the drain speeds up.
	/// </summary>
	private int                 mCountSub           = 1;
	public float                TimeBeforeContinue  = 4f;
	private int                 mOrbTarget          = 0;
	private float               mNextTick           = 0;
    /// <summary>
    /// Seconds of heartbeat so far; it stops growing while a purchase or ad is under way, which
    /// holds the timeout.
    /// </summary>
    private float               mTimeActive         = 0;
    
    public UILabel              mLightOrbCreditLabel;
    public UILabel              InstructionsLabel;

    public float                MinScale            = 0.85f;
    public float                MaxScale            = 1.2f;
    /// <summary>
    /// Set by the coroutine when a full beat finishes, so the timeout only fires with the hearts
    /// back at scale 1.
    /// </summary>
    private bool                mEndOfHeartBeat     = false;
    private bool                mIsPlayingHeartbeat = true;

    private bool                mNoAds              = false;
    /// <summary>
    /// Computed once in OnEnable; orbs gained while the screen is up do not change it.
    /// </summary>
    private bool                mCanAfford          = true;

    public GreyOutButton        OrbHeartButton;
    /// <summary>
    /// Also guards the WatchingAd state: after one second it falls back to Wait.
    /// </summary>
    private float               mAdTimer            = 0;

    void Awake()
    {
        // Subscribed in Awake and not OnEnable, so the handler stays registered while the screen
        // is hidden.
        Singleton<GlobalAdController>.Instance.OnAdClosed += OnAdClosed;
    }
    
    void OnDestroy()
    {
        if(Singleton<GlobalAdController>.Instance)
        {
            Singleton<GlobalAdController>.Instance.OnAdClosed -= OnAdClosed;
        }
    }
    
	void OnEnable()
	{
		NetworkConnectionChecker.Check();
		mPressed             = false;
		// Must be reset before the ad check below, because SetInstruction reads it to choose its
		// text.
		mNoAds               = false;
	    mCanAfford           = Singleton<GameController>.Instance.OrbCurrency >= OrbCostForExtraLife;
	    Singleton<StatsController>.Instance.OrbsCollected = Singleton<GameController>.Instance.OrbsCollected;
	    
	    mState              = eState.Wait;
	    mCountSub           = 1;
        mTimeActive         = 0;

        mIsPlayingHeartbeat = true;
        
        mLightOrbCreditLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
		
		for (int i = 0; i < HeartsToBeat.Length; i++)
		{
			HeartsToBeat[i].transform.localScale = Vector3.one;
		}

        Debug.Log("Extra Life Screen: Is ad location active? " + Singleton<FuseServerVariables>.Instance.ExtraLifeForAdIsActive);

        // The button is removed when the server turns the ad location off or the player bought ad
        // removal; if both hold, the log gives the second reason.
        if (Singleton<FuseServerVariables>.Instance.ExtraLifeForAdIsActive == false || (Singleton<GameController>.Instance && Singleton<GameController>.Instance.RemoveAdsPurchased))
        {
            string disablingReason = string.Empty;

            if(!Singleton<FuseServerVariables>.Instance.ExtraLifeForAdIsActive)
            {
                disablingReason = "Inactive ad location";
            }

            if(Singleton<GameController>.Instance && Singleton<GameController>.Instance.RemoveAdsPurchased)
            {
                disablingReason = "Ads have been removed";
            }

            Debug.Log("Extra Life Screen: Disabling the advert button. Reason: " + disablingReason);

            RemoveAdvertButton();
        }
        else
        {
            Debug.Log("Extra Life Screen: No need to disable the advert button.");
        }

        if(OrbHeartButton)
        {
            OrbHeartButton.SetEffect(!mCanAfford);
        }

        // Runs after RemoveAdvertButton, since that call sets mNoAds.
        SetInstruction();     

        StartCoroutine(DoHeartBeat());
    }

    void Update()
    {
        switch(mState)
		{
			case eState.Wait:                
                if(mIsPlayingHeartbeat)
                {
                    mTimeActive += Time.deltaTime;
                }

				// Example: with TimeBeforeContinue at 4, the offer ends on the first beat that
				// completes after 4 seconds of pulsing.
				if (mTimeActive > TimeBeforeContinue && mEndOfHeartBeat == true)
				{
                    mIsPlayingHeartbeat = false;

                    // Stops the heartbeat coroutine so it cannot rescale the hearts after the
                    // state change.
                    StopAllCoroutines();
                    Singleton<SoundManager>.Instance.OnExtraLifeOptionEnd();

                    if(Singleton<GameController>.Instance.NumMysteryBoxesOwned > 0)
                    {   
                        Singleton<StateManager>.Instance.SetState(StateManager.States.MysteryBox, true);
                    }
                    else
                    {
                        Singleton<StateManager>.Instance.SetState(StateManager.States.GameOver, true);
                    }
				}
				break;

			case eState.CountDown:
				// Worked example for a cost of 500: ticks remove 1, 2, 3 and so on; after 32 ticks
				// 528 have gone, so the next frame sets the balance to exactly the target.
				if (Singleton<GameController>.Instance.OrbCurrency <= mOrbTarget)
				{
					Singleton<GameController>.Instance.SetOrbs(mOrbTarget);
                    ResumeGame();
				}
				else if (Time.time > mNextTick)
				{
					Singleton<GameController>.Instance.ChangeOrbs(-mCountSub);
					mLightOrbCreditLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
					// At most one tick a frame, so at high frame rates the 0.01-second gap rarely
					// limits it.
					mNextTick = Time.time + 0.01f;
					mCountSub++;
				}
				break;

            case eState.WatchingAd:
				mAdTimer += Time.deltaTime;

				if (mAdTimer >= 1.0f)
				{
					mState = eState.Wait;
					// Clears mPressed so the buttons work again if no ad close arrived.
					mPressed = false;                  
				}
                break;
        }
    }

    private void ResumeGame()
    {
        Singleton<StateManager>.Instance.SetState(StateManager.States.Game, true);
        Singleton<GameController>.Instance.Switch.ContinueAfterDying();
        Singleton<SoundManager>.Instance.PlayBackgroundMusicAfterGetALife();
    }

	private bool mPressed = false;

	public void OnBuyForOrbsPressed()
	{        
		if (mCanAfford && mPressed == false)
		{
			mPressed            = true;
			mAdTimer            = 0.0f;
            mIsPlayingHeartbeat = false;
            mState              = eState.CountDown;            
			// The target is fixed at the moment of purchase; the countdown moves the balance
			// toward it.
			mOrbTarget          = Singleton<GameController>.Instance.OrbCurrency - OrbCostForExtraLife;
            Singleton<SoundManager>.Instance.OnExtraLifeOptionEnd();
        }
	}

    public void OnBuyForWatchAd()
	{
		if(mPressed)
		{
			return;
		}        

        // The state changes before PlayAd is called, so the timeout keeps waiting while the ad is
        // requested.
        mState              = eState.WatchingAd;
        mAdTimer            = 0.0f;
        mIsPlayingHeartbeat = false;

		GlobalAdController.AdPlayResult watchingAdResult;
		Singleton<GlobalAdController>.Instance.PlayAd(GlobalAdController.AdLocations.ExtraLife, out watchingAdResult);

		switch (watchingAdResult)
		{
		case GlobalAdController.AdPlayResult.AttemptingToShow:
		    {
                    Singleton<SoundManager>.Instance.OnExtraLifeOptionEnd();
                    mPressed = true;
		    }
			break;

		case GlobalAdController.AdPlayResult.AdProviderIssue:
			// Both dialog buttons call UnpauseCountdown, which restarts the heartbeat timeout.
			Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, string.Format("{0}\n\n{1}", Language.Get("S_NO_AD_AVAILABLE"), Language.Get("S_PLEASE_TRY_AGAIN")), Language.Get("S_BUTTON_OK"), string.Empty, UnpauseCountdown, UnpauseCountdown);
			break;

		case GlobalAdController.AdPlayResult.AdsRemoved:
			{
				RemoveAdvertButton();
				// Ads removed means the offer cannot be met by an ad, so the run ends straight
				// away.
				Singleton<StateManager>.Instance.SetState(StateManager.States.GameOver, true);
			}
			break;

		case GlobalAdController.AdPlayResult.NoInternet:
			{
				EtceteraWrapper.ShowSystemDialog(Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK"));
				UnpauseCountdown();
				// Returns early, so the switch's remaining cases and anything after it are
				// skipped.
				return;
			}

        case GlobalAdController.AdPlayResult.InactiveLocation:
            {
                //Note: Ads are usually reintroduced after a game over screen. So, this shouldn't happen, here. Don't stop the countdown, though.
                RemoveAdvertButton();
                UnpauseCountdown();
            }
            break;
        }
    }

    private void UnpauseCountdown()
    {
        mState              = eState.Wait;
        mIsPlayingHeartbeat = true;
    }

    private void OnAdClosed(GlobalAdController.AdLocations location)
    {
        if (location == GlobalAdController.AdLocations.ExtraLife)
        {
            ResumeGame();
        }
    }

    private void RemoveAdvertButton()
    {
        if (HeartsToBeat != null)
        {
            // Starts at 1 so the first heart stays visible.
            for (int i = 1; i < HeartsToBeat.Length; i++)
            {
                if(HeartsToBeat[i])
                {
                    HeartsToBeat[i].SetActive(false);
                }
            }
            // Shrinking the array means the heartbeat loops scale only the remaining heart.
            System.Array.Resize(ref HeartsToBeat, 1);

            Vector3 center = HeartsToBeat[0].transform.localPosition;
            // Centres the remaining heart horizontally.
            center.x = 0.0f;
            HeartsToBeat[0].transform.localPosition = center;
        }

        mNoAds = true;
    }

    private void SetInstruction()
    {
        if(mNoAds)
        {
            //e.g. You could buy an extra life with all ads removed for "x orbs".
            InstructionsLabel.text = Language.GetFormatted("S_CONTINUE_BODY_NO_ADS", OrbCostForExtraLife);
        }
        else if(!mCanAfford)
        {
            //e.g. If you do not have enough orbs, the option will be omitted.
            InstructionsLabel.text = Language.Get("S_CONTINUE_BODY_NO_LIGHT_ORBS");
        }
        else
        {
            //e.g. Warn the player that they will loss x orbs if they choose to buy an extra life.
            InstructionsLabel.text = Language.GetFormatted("S_CONTINUE_BODY", OrbCostForExtraLife);    
        }
    }

    private IEnumerator DoHeartBeat()
	{
        // Each beat shrinks the hearts to MinScale, grows them to MaxScale, pauses, then returns
        // them to 1. Example of the first beat at speed 1.2: about 0.13 seconds down, 0.29 seconds
        // up, a 0.25 second pause, and 0.17 seconds back.
        float currentScale = 1.0f;
		float speed        = 1.2f;
        bool playedSound   = false;

		while (true)
		{
			if(mIsPlayingHeartbeat == true)
			{
				mEndOfHeartBeat = false;
				playedSound     = false;

				// MoveTowards lands exactly on its target, so the exact-equality test ends the
				// loop.
				while (currentScale != MinScale)
				{
					currentScale = Mathf.MoveTowards(currentScale, MinScale, speed * Time.deltaTime);

					Vector3 newScale = new Vector3(currentScale, currentScale, currentScale);

					for(int i = 0, count = HeartsToBeat.Length; i < count ; ++i)
					{
                        // When orbs are short, the first heart is left at its size.
                        if(!mCanAfford && i == 0) //Uses button
                        {
                            continue;
                        }

						HeartsToBeat[i].transform.localScale = newScale;
					}

					//This is a bit hacky but the min value isn't always sticking so let's do a check
					if (currentScale < 0.9f && !playedSound)
					{
						Singleton<SoundManager>.Instance.OnExtraLifeOptionStart();
						playedSound = true;
					}

					yield return null;
				}

				while (currentScale != MaxScale)
				{
					currentScale = Mathf.MoveTowards(currentScale, MaxScale, speed * Time.deltaTime);

					Vector3 newScale = new Vector3(currentScale, currentScale, currentScale);

					for(int i = 0, count = HeartsToBeat.Length; i < count ; ++i)
					{
                        if(!mCanAfford && i == 0) //Uses button
                        {
                            continue;
                        }

						HeartsToBeat[i].transform.localScale = newScale;
					}

					yield return null;
				}

				yield return new WaitForSeconds(0.3f / speed);

				while (currentScale != 1f)
				{
					currentScale = Mathf.MoveTowards(currentScale, 1f, speed * Time.deltaTime);

					Vector3 newScale = new Vector3(currentScale, currentScale, currentScale);

					for(int i = 0, count = HeartsToBeat.Length; i < count ; ++i)
					{
                        if(!mCanAfford && i == 0) //Uses button
                        {
                            continue;
                        }

						HeartsToBeat[i].transform.localScale = newScale;
					}

					yield return null;
				}

				// Each beat is faster than the last, which builds urgency as the timeout nears.
				speed += 0.2f;

				mEndOfHeartBeat = true;
			}
			
			// Yields every frame even while paused, so the loop does not block the main thread.
			yield return null;
		}
    }
}
