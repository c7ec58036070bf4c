/*
 * Runs the mystery chest screen as a per-frame state machine. Each chest slides or drops on, idles
 * with random spin or flip animations, and is then either opened for a picked reward or sold for a
 * fixed orb amount. Opening grants the reward and schedules sparkles, light orb and orb-count
 * effects by timestamps, each set to -1 once it has fired or is not needed. A coroutine plays the
 * opening sounds and holds mRewardGiven false until they finish. After each chest the box slides
 * off; the next chest comes on while any remain, and otherwise the scene ends and the game moves
 * to GameOver.
 */
using UnityEngine;
using System.Collections;

public class MysteryState : MonoBehaviour
{
	public UILabel OrbLabel;
	public UILabel MysteryBoxCountLabel;
	public UILabel RewardLabel;
	public GameObject ExtraLifePrize;
	public GameObject TrippleBoostPrize;
	public GameObject UnlimitedAmmoPrize;
	public GameObject DoubleOrbsPrize;
	
	/// <summary>
	/// Delays in seconds after opening before the orb count, the light orb and the sparkles fire.
	/// </summary>
	private const float TIME_TO_TRIGGER_NUMBER_ORBS = 1.5f;
	private const float TIME_TO_TRIGGER_ORB = 1f;
	private const float TIME_TO_TRIGGER_SPARKLES = 1f;
	/// <summary>
	/// Orbs granted for selling a chest instead of opening it.
	/// </summary>
	private const int SOLD_CHEST_REWARD = 50;
	
	/// <summary>
	/// Local Y of the first reward icon in the HUD; each later icon sits mPrizeSpacing lower.
	/// </summary>
	private const float mPrizeStartPosY = -172f;
	private const float mPrizeSpacing = 54f;
	
	private Animation mAnimation;
	private eState mState;
	/// <summary>
	/// Seconds the scene must wait after a sale before it can end; the opening sound coroutine also
	/// overwrites it with the prize sound's length.
	/// </summary>
	private float mWaitTime = 1f;
	private float mTimeForRandomIdle;
	/// <summary>
	/// False while PlayOpeningSFX runs; the scene cannot end until it is true again.
	/// </summary>
	private bool mRewardGiven = true;
	private float mTimeForNextState;
	private MysteryBoxController.MysteryReward mReward;
	/// <summary>
	/// Timestamps for the pending effects in DoJustBeenUsed; -1 means the effect has fired or is
	/// not used for this reward.
	/// </summary>
	private float mTimeToTriggerNumberOrbs;
	private float mTimeToTriggerOrb;
	private float mTimeToTriggerSparkles;
	/// <summary>
	/// Per-visit flags: a second SpeedBoost or Life reward in the same visit is swapped for Orbs10.
	/// </summary>
	private bool mHasReceivedSpeedBoost = false;
	private bool mHasReceievedExtraLife = false;
	private MysteryBoxSetup mSceneSetup;
	/// <summary>
	/// A tap or sell press is stored here so it can be acted on once the state allows it.
	/// </summary>
	private bool mQuickTap;
	private bool mQuickSell;
	private float mSellTime = 0f;
	/// <summary>
	/// Count of reward icons already shown, used to stack the next icon below them.
	/// </summary>
	private int mHudRewardsVisible = 0;

	public void OnEnable()
	{
		RewardLabel.text = string.Empty;
		ExtraLifePrize.SetActive(false);
		TrippleBoostPrize.SetActive(false);
		UnlimitedAmmoPrize.SetActive(false);
		DoubleOrbsPrize.SetActive(false);
		
		mQuickSell = false;
		mQuickTap = false;
		
		// mSceneSetup must be fetched before FullReset, which switches off every effect through
		// it.
		mSceneSetup = Singleton<MysteryBoxController>.Instance.mSetup;
		
		FillInNumOrbs();
		FillInNumChests();
		
		FullReset();
		
		mAnimation = Singleton<MysteryBoxController>.Instance.mSetup.Anim;
		
		mAnimation.enabled = true;
		// Stopping before Play keeps an animation left running from the last visit from carrying
		// over.
		mAnimation.Stop();
		mAnimation.Play("Slide_In");
		
		mState = eState.SlidingOnScreen;
		
		mSceneSetup.EnableBox(true);
		
		mSceneSetup.SetMaterial();
		
		Singleton<SoundManager>.Instance.OnMysteryBoxWhooshOn();
		
		// The once-per-visit reward flags and the HUD icon stack start fresh on each enable.
		mHasReceivedSpeedBoost = false;
		mHasReceievedExtraLife = false;
		mHudRewardsVisible = 0;
	}

  	// Update
	public void Update() 
	{
		// Runs one state handler per frame; transitions happen only inside these handlers and in
		// OpenChest and OnSellPressed.
		switch(mState)
		{
			case eState.SlidingOnScreen:
				DoSlidingOnScreen();
				break;
			case eState.WaitingOnScreen:
				DoWaitingOnScreen();
				break;
			case eState.JustBeenUsed:
				DoJustBeenUsed();
				break;
			case eState.WaitAfterJustBeenUsed:
				DoWaitAfterJustBeenUsed();
				break;
			case eState.SlidingOffScreen:
				DoSlidingOffScreen();
				break;
			case eState.JustBeenSold:
				DoJustBeenSold();
				break;
		}
	}
	
	private void DoSlidingOnScreen()
	{
		// Moves to idle once the slide-in or drop-in animation ends; the first random idle comes 6
		// to 8 seconds later.
		if(mAnimation != null && !mAnimation.isPlaying)
		{
			mAnimation.CrossFade("Idle_Default", 0.25f);
			mState = eState.WaitingOnScreen;
			SetRandomTimeForNewIdleAnim(6, 8, 0);	
			
			mSceneSetup.EnablePrizePuff(false);		
		}
	}
	
	private void DoWaitingOnScreen()
	{
		// A stored tap opens the chest only after any spin or flip idle has finished, so a tap
		// made during those animations waits until they end. A tap takes priority over a stored
		// sell.
		if(mQuickTap && !mAnimation.IsPlaying("Idle_Spin") && !mAnimation.IsPlaying("Idle_Flip"))
		{
			OpenChest();
		}
		else if(mQuickSell)
		{
			// Replays a sell that was pressed during the slide-in, now that the state is
			// WaitingOnScreen.
			OnSellPressed();
		}
		else if(Time.time > mTimeForRandomIdle)
		{
			// Roughly even odds of a spin or a flip; the next idle is timed from the end of the
			// chosen clip, e.g. a 1.2 s spin with a roll of 5 s schedules the next idle at now
			// plus 6.2 s.
			if(Random.Range(0f, 100f) > 50)
			{
				mAnimation.CrossFade("Idle_Spin", 0.25f);
				SetRandomTimeForNewIdleAnim(4, 8, mAnimation["Idle_Spin"].length);
			}
			else
			{
				mAnimation.CrossFade("Idle_Flip", 0.25f);
				SetRandomTimeForNewIdleAnim(4, 8, mAnimation["Idle_Flip"].length);
			}
			
			// Queues the default idle to play again once the spin or flip ends.
			mAnimation.CrossFadeQueued("Idle_Default", 0.25f);
		}
	}
	
	private void DoJustBeenUsed()
	{
		// Each effect fires once its time passes and is then marked -1. For an Orbs10 reward
		// opened at t=10, the sparkles and light orb fire after 11 and the orb count after 11.5.
		if(mTimeToTriggerSparkles != -1 && Time.time > mTimeToTriggerSparkles)
		{
			// Empty chests get pink confetti instead of prize sparkles.
			if(mReward.Reward == MysteryBoxController.eRewards.Empty)
			{
				mSceneSetup.EnableConfettiPink(true);
			}
			else
			{
				mSceneSetup.EnablePrizeSparkles(true);
			}

			mTimeToTriggerSparkles = -1;
		}
		
		if(mTimeToTriggerNumberOrbs != -1 && Time.time > mTimeToTriggerNumberOrbs)
		{
			// Orb models are shown and orbs credited in the same frame; the coroutine updates the
			// orb label 2 seconds later.
			SetupOrbAnims();
			
			mTimeToTriggerNumberOrbs = -1;
			
			StartCoroutine(GiveOrbReward());
		}
		
		if(mTimeToTriggerOrb != -1 && Time.time > mTimeToTriggerOrb)
		{
			mSceneSetup.EnableLightOrb(true);
			
			mTimeToTriggerOrb = -1;
		}
		
		// With all three effects done, the reward HUD is shown and a 2-second pause begins.
		if(mTimeToTriggerNumberOrbs == -1 && mTimeToTriggerSparkles == -1 		
		 && mTimeToTriggerOrb == -1) 
		{
			mTimeForNextState = Time.time + 2f;
			
			SetRewardHud(mReward.Reward);
			
			mState = eState.WaitAfterJustBeenUsed;
		}
	}
	
	private void DoWaitAfterJustBeenUsed()
	{
		// Leaves after the 2-second pause, or at once on a tap; the tap is then cleared so it does
		// not open the next chest.
		if( Time.time > mTimeForNextState || mQuickTap )
		{
			mAnimation.CrossFade("Slide_Out", 0.25f);
			
			Singleton<SoundManager>.Instance.OnMysteryBoxWhooshOff();
			
			mState = eState.SlidingOffScreen;
			
			mQuickTap = false;
		}
	}
	
	private void DoJustBeenSold()
	{
		// Runs for a single frame after a sale: the box is hidden behind a puff, and the animation
		// is stopped so DoSlidingOffScreen sees it finished on the next frame.
		mSceneSetup.EnablePrizePuff(true);
		mSceneSetup.EnableBox(false);
		
		mAnimation.Stop();
		mState = eState.SlidingOffScreen;
	}
	
	private void DoSlidingOffScreen()
	{
		// Once we've finished sliding off screen
		if(!mAnimation.isPlaying)
		{
			// When chests remain, the previous reward's effects are cleared and the next chest
			// comes in with a random slide or drop. HalfReset leaves orb models on; only FullReset
			// turns them off.
			if(AnyMoreChestsAvailable())
			{
				HalfReset();
				
				if(Random.Range(0f, 100f) > 50)
				{
					mAnimation.CrossFade("Slide_In", 0.25f);
				}
				else
				{
					mAnimation.CrossFade("Drop_In", 0.25f);
				}
				
				mState = eState.SlidingOnScreen;
				
				// The box is re-enabled one frame later, after the new animation has been started.
				StartCoroutine(ShowBoxNextFrame());
				
				Singleton<SoundManager>.Instance.OnMysteryBoxWhooshOn();
			}
			else if(mRewardGiven && (Time.time - mSellTime) > mWaitTime)
			{
				// With no chests left, the scene ends only once the opening sounds are done and,
				// after a sale, mWaitTime seconds have passed since it. Until then this check
				// repeats every frame.
				FullReset();
				
				Singleton<MysteryBoxController>.Instance.EndScene();
				Singleton<StateManager>.Instance.SetState(StateManager.States.GameOver, true);
			}
		}
	}
	
	private IEnumerator ShowBoxNextFrame()
	{
		yield return null;
		mSceneSetup.EnableBox(true);
	}
	
	private void SetRandomTimeForNewIdleAnim(float min, float max, float animLength)
	{
		// The next idle time is now, plus a random wait between min and max, plus the length of
		// the current clip.
		mTimeForRandomIdle = Time.time + Random.Range(min, max) + animLength;
	}
	
	public void OnChestPressed()
	{
		// Only records the tap; DoWaitingOnScreen or DoWaitAfterJustBeenUsed acts on it.
		mQuickTap = true;
	}
	
	/// <summary>
	/// Uses up one chest, plays the open animation followed by the wobble, and picks and grants the
	/// reward through SetupRewardAnims.
	/// </summary>
	private void OpenChest()
	{
		// Reduce the number of chests available
		Singleton<GameController>.Instance.NumMysteryBoxesOwned--;
		FillInNumChests();
		
		mAnimation.CrossFade("Open", 0.25f);
		mAnimation.CrossFadeQueued("Wobble", 0.25f);
		
		SetupRewardAnims();
		
		mTimeForNextState = Time.time + 3;
		
		mState = eState.JustBeenUsed;
		
		mQuickTap = false;
	}
	
	public void OnSellPressed()
	{
		// A sale happens only from WaitingOnScreen. During the slide-in the press is stored, and
		// in every other state it is dropped. A sale uses up a chest, grants SOLD_CHEST_REWARD
		// orbs and starts the 1-second end delay from now.
		if(mState == eState.WaitingOnScreen)
		{
			// Reduce the number of chests available
			Singleton<GameController>.Instance.NumMysteryBoxesOwned--;
			FillInNumChests();
			
			GiveSoldReward();

			Singleton<SoundManager>.Instance.OnMysteryBoxTrade();
			
			mState = eState.JustBeenSold;
			
			mSellTime = Time.time;
			mWaitTime = 1f;
			
			mQuickSell = false;
		}
		else if(mState == eState.SlidingOnScreen)	//We can still sell instantly after sliding on
		{
			mQuickSell = true;
		}
	}

	
	//********************************************************
	//HUD
	//********************************************************
	private void FillInNumChests()
	{
		// Shown as "x" followed by the count, e.g. "x3".
		MysteryBoxCountLabel.text = "x" + Singleton<GameController>.Instance.NumMysteryBoxesOwned.ToString();
	}
	
	private void FillInNumOrbs()
	{
		OrbLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
	}
	
	//********************************************************
	//Rewards
	//********************************************************
	
	private bool AnyMoreChestsAvailable()
	{
		// A count of zero or less means no chests are left.
		return Singleton<GameController>.Instance.NumMysteryBoxesOwned > 0;
	}
	
	private void GiveSoldReward()
	{
		Singleton<GameController>.Instance.ChangeOrbs(SOLD_CHEST_REWARD);
		FillInNumOrbs();
	}
	
	private IEnumerator GiveOrbReward()
	{
		int  orbPoints = 0;
		// Maps orb rewards to amounts, with Present giving 1000. Any other reward leaves orbPoints
		// at 0, so ChangeOrbs(0) is called.
		switch(mReward.Reward)
		{
			case MysteryBoxController.eRewards.Orbs1:
				orbPoints = 1;
				break;
			case MysteryBoxController.eRewards.Orbs5:
				orbPoints = 5;
				break;
			case MysteryBoxController.eRewards.Orbs10:
				orbPoints = 10;
				break;
			case MysteryBoxController.eRewards.Orbs20:
				orbPoints = 20;
				break;
			case MysteryBoxController.eRewards.Orbs50:
				orbPoints = 50;
				break;	
			case MysteryBoxController.eRewards.Orbs100:
				orbPoints = 100;
				break;
			case MysteryBoxController.eRewards.Orbs200:
				orbPoints = 200;
				break;
			case MysteryBoxController.eRewards.Orbs250:
				orbPoints = 250;
				break;
			case MysteryBoxController.eRewards.Orbs500:
				orbPoints = 500;
				break;	
			case MysteryBoxController.eRewards.Present:
				orbPoints = 1000;
				break;	
		}

		Singleton<GameController>.Instance.ChangeOrbs(orbPoints);
		
		// The new total appears on the label 2 seconds after the orbs are credited.
		yield return new WaitForSeconds(2f);
		
		FillInNumOrbs();
	}
	
	/// <summary>
	/// Cherry and Life rewards add one to a counter each time they are won, while the other three
	/// rewards set a flag, so repeats of those do not stack.
	/// </summary>
	private void GiveCherryReward()
	{
		Singleton<GlobalGameVariables>.Instance.AmmoReward++;
	}
	
	private void GiveLifeReward()
	{
		Singleton<GlobalGameVariables>.Instance.LifeReward++;
	}
	
	private void GiveSpeedBoostReward()
	{
		Singleton<GlobalGameVariables>.Instance.SpeedBoostReward = true;
	}
	
	private void GiveUnlimitedCherriesReward()
	{
		Singleton<GlobalGameVariables>.Instance.UnlimitedCherriesReward = true;
	}
	
	private void GiveDoubleOrbsReward()
	{
		Singleton<GlobalGameVariables>.Instance.DoubleOrbReward = true;
	}
	
	//********************************************************
	//Reward Hud
	//********************************************************
	private void SetRewardHud(MysteryBoxController.eRewards reward)
	{
		// Sets the reward text and, for the four lasting rewards, shows that reward's icon stacked
		// under the icons already shown, at y = -172 - 54 × count: the first at -172, the second
		// at -226. Cherries and Present only set the text, and any other reward leaves the label
		// empty as HalfReset left it.
		switch(mReward.Reward)
		{
			case MysteryBoxController.eRewards.SpeedBoost:
				RewardLabel.text = Language.Get("S_SUPER_SPEED_BOOST_PRIZE");
				
				TrippleBoostPrize.SetActive(true);
				
				// We change the position of the prizes depending upon how many have been displayed so far
				float speedY = mPrizeStartPosY - (mPrizeSpacing * mHudRewardsVisible);
				TrippleBoostPrize.transform.localPosition = 
					new Vector3(TrippleBoostPrize.transform.localPosition.x, speedY, TrippleBoostPrize.transform.localPosition.z);
				
				mHudRewardsVisible++;
				break;
				
			case MysteryBoxController.eRewards.Life:
				RewardLabel.text = Language.Get("S_EXTRA_LIFE_PRIZE");
			
				ExtraLifePrize.SetActive(true);
				
				float lifeY = mPrizeStartPosY - (mPrizeSpacing * mHudRewardsVisible);
				ExtraLifePrize.transform.localPosition = new Vector3(ExtraLifePrize.transform.localPosition.x, lifeY, ExtraLifePrize.transform.localPosition.z);
				
				mHudRewardsVisible++;
				break;
				
			case MysteryBoxController.eRewards.UnlimitedCherries:
				RewardLabel.text = Language.Get("S_UNLIMITED_CHERRIES_PRIZE");
			
				UnlimitedAmmoPrize.SetActive(true);
				
				float unlimitedCherriesY = mPrizeStartPosY - (mPrizeSpacing * mHudRewardsVisible);
				UnlimitedAmmoPrize.transform.localPosition = 
					new Vector3(UnlimitedAmmoPrize.transform.localPosition.x, unlimitedCherriesY, UnlimitedAmmoPrize.transform.localPosition.z);
				
				mHudRewardsVisible++;
				break;
				
			case MysteryBoxController.eRewards.DoubleOrbs:
				RewardLabel.text = Language.Get("S_2X_LIGHT_ORBS_PRIZE");
			
				DoubleOrbsPrize.SetActive(true);
				
				float doubleOrbsY = mPrizeStartPosY - (mPrizeSpacing * mHudRewardsVisible);
				DoubleOrbsPrize.transform.localPosition = 
					new Vector3(DoubleOrbsPrize.transform.localPosition.x, doubleOrbsY, DoubleOrbsPrize.transform.localPosition.z);
				
				mHudRewardsVisible++;
				break;
				
			case MysteryBoxController.eRewards.Cherries:
				RewardLabel.text = Language.Get("S_BONUS_CHERRIES_PRIZE");
				break;
				
			case MysteryBoxController.eRewards.Present:
				RewardLabel.text = Language.Get("S_MERRY_CHRISTMAS");
				break;
		}
	}
	
	//********************************************************
	//Rewards
	//********************************************************
	
	private void SetupRewardAnims()
	{
		// PickReward is called once per opening; its result is adjusted below before anything is
		// granted.
		mReward = Singleton<MysteryBoxController>.Instance.PickReward();
		
		//We want to make sure that the same prize can't be given twice in a row
		//and we don't want to cap the orbs
		if(mReward.Reward == MysteryBoxController.eRewards.SpeedBoost)
		{
			// The flags stay set until the next OnEnable, so only the first SpeedBoost or Life in
			// a visit is kept.
			if(mHasReceivedSpeedBoost)
			{
				mReward.Reward = MysteryBoxController.eRewards.Orbs10;
			}
			
			mHasReceivedSpeedBoost = true;
		}
		
		//We want to make sure that the same prize can't be given twice in a row
		//and we don't want to cap the orbs
		if(mReward.Reward == MysteryBoxController.eRewards.Life)
		{
			if(mHasReceievedExtraLife)
			{
				mReward.Reward = MysteryBoxController.eRewards.Orbs10;
			}
			
			mHasReceievedExtraLife = true;
		}
		
		// Clears the last chest's effects before scheduling this one's.
		HalfReset();
		
		// All three effects are scheduled here, and each case below cancels with -1 the ones its
		// reward does not use. Orb amounts and Present fall to the default case and keep all
		// three.
		mTimeToTriggerNumberOrbs = Time.time + TIME_TO_TRIGGER_NUMBER_ORBS;
		mTimeToTriggerOrb = Time.time + TIME_TO_TRIGGER_ORB;
		mTimeToTriggerSparkles = Time.time + TIME_TO_TRIGGER_SPARKLES;
		
		switch(mReward.Reward)
		{
			case MysteryBoxController.eRewards.Cherries:
				mSceneSetup.EnableCherries(true);
				GiveCherryReward();
				
				mTimeToTriggerNumberOrbs = -1;
				mTimeToTriggerOrb = -1;
				break;
			
			case MysteryBoxController.eRewards.Life:
				mSceneSetup.EnableLife(true);
				GiveLifeReward();
				
				mTimeToTriggerNumberOrbs = -1;
				mTimeToTriggerOrb = -1;
				break;
			
			case MysteryBoxController.eRewards.SpeedBoost:
				mSceneSetup.EnableSpeedBoost(true);
				GiveSpeedBoostReward();
				
				mTimeToTriggerNumberOrbs = -1;
				mTimeToTriggerOrb = -1;
				break;
			
			case MysteryBoxController.eRewards.Empty:
				// Empty keeps the orb-count step, which gives 0 orbs and shows no orb model, so
				// DoJustBeenUsed still waits the 1.5 seconds.
				mTimeToTriggerOrb = -1;
				mSceneSetup.Spring.SetActive(true);
				break;
			
			case MysteryBoxController.eRewards.UnlimitedCherries:
				mSceneSetup.EnableUnlimitedCherries(true);
				mTimeToTriggerNumberOrbs = -1;
				mTimeToTriggerOrb = -1;
				GiveUnlimitedCherriesReward();
				break;
			
			case MysteryBoxController.eRewards.DoubleOrbs:
				mSceneSetup.EnableDoubleOrbs(true);
				// DoubleOrbs keeps the light orb but skips the orb count.
				mTimeToTriggerNumberOrbs = -1;
				GiveDoubleOrbsReward();
				break;
			
			default: 
				break;
		}
		
		// Started by name, with the reward type passed as its argument.
		StartCoroutine("PlayOpeningSFX", mReward.RewardType);
	}
	
	private IEnumerator PlayOpeningSFX(MysteryBoxController.RewardTypes prizeType)
	{
		// Holds mRewardGiven false while the wind-up, the optional spring, the open and the prize
		// sounds play. The value each SoundManager call returns is used as the wait in seconds.
		// Only half the spring's length is waited before the open sound starts.
		mRewardGiven = false;
		
		//Wind
		yield return new WaitForSeconds(Singleton<SoundManager>.Instance.OnMysteryBoxWindUp());
		
		//Plays the spring sound effect for empty prize boxes
		if(mSceneSetup.Spring.activeSelf)
		{ 
			yield return new WaitForSeconds(Singleton<SoundManager>.Instance.OnMysteryBoxSpring() * 0.5f);
		}
		
		yield return new WaitForSeconds(Singleton<SoundManager>.Instance.OnMysteryBoxOpen());
		
		//Prize Pop and Delay
		switch(prizeType)
		{
			case MysteryBoxController.RewardTypes.Normal:
				// The prize sound's length becomes mWaitTime.
				mWaitTime = Singleton<SoundManager>.Instance.OnMysteryBoxPrizeNormal();
				break;
			case MysteryBoxController.RewardTypes.Nothing:
				mWaitTime = Singleton<SoundManager>.Instance.OnMysteryBoxPrizeNothing();
				break;
			case MysteryBoxController.RewardTypes.Jackpot:
				mWaitTime = Singleton<SoundManager>.Instance.OnMysteryBoxPrizeJackpot();
				break;
		}
		
		// On the last chest, the prize sound is waited out before the scene may end; otherwise
		// mRewardGiven is set straight away.
		if(!AnyMoreChestsAvailable())
		{
			yield return new WaitForSeconds(mWaitTime);
		}
		
		mRewardGiven = true;
	}
	
	//********************************************************
	//Orbs
	//********************************************************
	
	private void SetupOrbAnims()
	{
		if(Time.time > mTimeToTriggerNumberOrbs)
		{
			// Present shows the 1000-orb model; rewards that are not orb amounts enable no model.
			switch(mReward.Reward)
			{
				case MysteryBoxController.eRewards.Orbs1:
					mSceneSetup.EnableOrbs1(true);
					break;
				case MysteryBoxController.eRewards.Orbs5:
					mSceneSetup.EnableOrbs5(true);
					break;
				case MysteryBoxController.eRewards.Orbs10:
					mSceneSetup.EnableOrbs10(true);
					break;
				case MysteryBoxController.eRewards.Orbs20:
					mSceneSetup.EnableOrbs20(true);
					break;
				case MysteryBoxController.eRewards.Orbs50:
					mSceneSetup.EnableOrbs50(true);
					break;	
				case MysteryBoxController.eRewards.Orbs100:
					mSceneSetup.EnableOrbs100(true);
					break;
				case MysteryBoxController.eRewards.Orbs200:
					mSceneSetup.EnableOrbs200(true);
					break;
				case MysteryBoxController.eRewards.Orbs250:
					mSceneSetup.EnableOrbs250(true);
					break;
				case MysteryBoxController.eRewards.Orbs500:
					mSceneSetup.EnableOrbs500(true);
					break;	
				case MysteryBoxController.eRewards.Present:
					mSceneSetup.EnableOrbs1000(true);
					break;	
			}
		}
	}

	//********************************************************
	//Reset
	//********************************************************
	
	private void HalfReset()
	{
		// Turn off lightOrb
		mSceneSetup.EnableLightOrb(false);
		
		// Turn off cherries
		mSceneSetup.EnableCherries(false);
		
		// Turn off speed boost
		mSceneSetup.EnableSpeedBoost(false);
		
		// Turn off life
		mSceneSetup.EnableLife(false);
		
		// Turn of the spring
		mSceneSetup.Spring.SetActive(false);
		
		// Turn off the prize sparkles / pink confetti
		mSceneSetup.EnablePrizeSparkles(false);
		mSceneSetup.EnableConfettiPink(false);
		
		// The double orbs and unlimited cherries models go off too, while orb models and the prize
		// puff are left for FullReset.
		mSceneSetup.EnableDoubleOrbs(false);
		
		mSceneSetup.EnableUnlimitedCherries(false);
		
		// Clears the reward text so the HUD starts blank for the next chest.
		RewardLabel.text = string.Empty;
	}
	
	private void FullReset()
	{
		// Used on enable and when the scene ends, so nothing from the last chest stays visible.
		HalfReset();
		
		// Turn orbs back off
		mSceneSetup.EnableOrbs1(false);
		mSceneSetup.EnableOrbs5(false);
		mSceneSetup.EnableOrbs10(false);
		mSceneSetup.EnableOrbs20(false);
		mSceneSetup.EnableOrbs50(false);
		mSceneSetup.EnableOrbs100(false);
		mSceneSetup.EnableOrbs200(false);
		mSceneSetup.EnableOrbs250(false);
		mSceneSetup.EnableOrbs500(false);
		mSceneSetup.EnableOrbs1000(false);

		// Turn off box effect
		mSceneSetup.EnablePrizePuff(false); // just in case it's left on
	}
	
	//********************************************************
	//States
	//********************************************************
	
	private enum eState
	{
		/// <summary>
		/// Listed in the order a chest normally passes through them; JustBeenSold lasts one frame
		/// and leads to SlidingOffScreen.
		/// </summary>
		SlidingOnScreen,
		WaitingOnScreen,
		JustBeenUsed,
		WaitAfterJustBeenUsed,
		SlidingOffScreen,
		JustBeenSold
	}

}
