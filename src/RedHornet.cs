/*
 * Drives a two-hit red hornet enemy with the same coroutine state machine as the regular hornet:
 * each state coroutine loops while mHornetState keeps its value, then NextState starts the
 * coroutine for the new state. It enters from the right and repeats Hover passes. Instead of
 * fleeing on a timer, it charges along a line through the Switch, and it flees only when the
 * Switch is no longer alive. OnHit and Charge share mPlayingHitAnim, mHornetCharging,
 * mStartedChargeMove and mChargeInterrupted, so a first, non-lethal hit can start or restart the
 * charge wind-up while the second hit kills. Leaving the left edge counts a miss and calls Die,
 * which stops all coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.TelleRo.Extensions;

public class RedHornet : Baddie
{
	/// <summary>
	/// Numbering differs from HornetStates (Flee is 4 here and 3 there), so values of the two enums
	/// do not match; NextState starts nothing for Shoot, Die or Dead.
	/// </summary>
	public enum RedHornetStates
	{
		MoveOnScreen = 0,
		Hover = 1,
		Shoot = 2,
		Charge = 3,
		Flee = 4,
		Die = 5,
		Dead = 6,
		ReactToBoost = 7
	}
	
	//public
	public float MaxSpeed = 500f;
	/// <summary>
	/// Seconds of counted time before Update forces Charge; a tutorial hornet uses 12 seconds
	/// instead.
	/// </summary>
	public float TimeBeforeCharge = 5f;	
	
	public float MinHoverTime = 0.3f;
	public float MaxHoverTime = 1.0f;
	/// <summary>
	/// The bone that the non-lethal hit effect follows after the first hit.
	/// </summary>
	public Transform BulletNonLethalEffectBoneTransform;
	
	/// <summary>
	/// Reset to 2 on each spawn; OnHit kills the hornet once this drops below 1.
	/// </summary>
	float mRedHornetLives = 2;
	
	//cache
	RedHornetStates mHornetState;	
	float mChargeTimer;
	bool mTutorialHornet;
	bool mLongerHover;
	bool mPlayingHitAnim;
	/// <summary>
	/// Set when Charge starts; later non-lethal hits then skip switching into Charge again.
	/// </summary>
	bool mHornetCharging;
	/// <summary>
	/// Set once the charge movement starts; after that, a hit no longer interrupts the wind-up.
	/// </summary>
	bool mStartedChargeMove;
	/// <summary>
	/// Set by a hit during the wind-up so that Charge replays RaiseStinger; only OnEnable clears
	/// it.
	/// </summary>
	bool mChargeInterrupted;
	float mBoostSpeed;
	
	/// <summary>
	/// Effect popped on the first hit and retired on the killing hit.
	/// </summary>
	BaddieDeathEffectTracked mTrackedEffect;

	public override void OnEnable()
	{
		base.OnEnable();
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
		
		mTutorialHornet = !Singleton<TutorialController>.Instance.DoneShootTutorial;
		
		SetupAnimations();
		mRedHornetLives = 2;
		
		mHornetCharging = false;
		mStartedChargeMove = false;
		mChargeInterrupted = false;
		
		mLongerHover = false;
		
		mChargeTimer = 0f;
		
		mHornetState = RedHornetStates.MoveOnScreen;
		
		NextState();
		
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	void OnLevelRestarted()
	{
		Die();
	}
	
#region State update	
	public override void Update()
	{
		if (Singleton<GameController>.Instance.IsGamePaused)
			return;	
		
		// The charge timer only advances while the Switch is alive and no speed hoop is running.
		// With the Switch gone, any state other than Charge or Flee becomes Flee, so a charge
		// already under way finishes.
		if(!Singleton<GameController>.Instance.PerformingSpeedHoop)
		{   
			if (Singleton<GameController>.Instance.Switch.IsAlive())
			{
			    mChargeTimer += Time.deltaTime;
				if (mChargeTimer >= (mTutorialHornet ?12f:TimeBeforeCharge))
					mHornetState = RedHornetStates.Charge;
			}
			else if (mHornetState != RedHornetStates.Charge && mHornetState != RedHornetStates.Flee)
			{
				mHornetState = RedHornetStates.Flee;
			}
		}
	}
	
	/// <summary>
	/// Same boost exit as the regular hornet: loops on mIsAlive, not on the state, and ends only
	/// through OnHornetMissed at x &lt;= -100.
	/// </summary>
	private IEnumerator ReactToSpeedBoost()
	{
		float maxSpeed = Singleton<GameController>.Instance.SpeedHoopIncrease * 2.5f;
		float startTime = Time.time;

		while(mIsAlive)
		{
			float currentTime = Time.time - startTime;
			mBoostSpeed = Mathf.Lerp(0, maxSpeed, AnimationCurves.EaseIn(currentTime, EasingType.Quadratic));
			
			Vector3 newPos = transform.position;
			newPos.x -= mBoostSpeed * Time.deltaTime;
			transform.position = newPos;
			if (transform.position.x <= -100f)
			{
				OnHornetMissed();
			}
			yield return null;
		}
	}
	
	IEnumerator MoveOnScreen()
	{
		Singleton<SoundManager>.Instance.OnRedHornetAppeared();	
		animation.Play("fly");

		// Always enters to 0.85 of the screen width; the time is horizontal distance over MaxSpeed
		// plus track speed.
		Vector3 target = new Vector3(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.85f, transform.position.y, transform.position.z);
		float distanceToMove = transform.position.x - target.x;
		Vector3 startPos = transform.position;
		float timeToGetThere = distanceToMove / (MaxSpeed + Singleton<GameController>.Instance.GetTrackSpeedIncludeFlourish());
		float startTime = Time.time;
		while(mHornetState == RedHornetStates.MoveOnScreen)
		{
			float currentTime = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, target, currentTime);
			if (currentTime >= 1f)
			{
				mHornetState = RedHornetStates.Hover;
			}
			yield return null;
		}
		NextState();
	}
	
	IEnumerator Hover()
	{
	    bool HoverComplete=false;
		float randWait = UnityEngine.Random.Range(MinHoverTime,MaxHoverTime);
		if (mLongerHover)
		{
			randWait = MaxHoverTime*2f;
			mLongerHover = false;
		}
		
		float timeStamp = Time.time;
		while ((Time.time - timeStamp) < randWait)
		{
			// Cave spikes or a speed hoop end the wait, and spikes lead to Charge here, not Flee.
			// The state change makes the movement loop below skip straight to NextState.
			if (Singleton<LevelController>.Instance.GetPieceAtPosition(transform.position.x).Floor == FloorType.CaveSpikes)
			{
				mHornetState = RedHornetStates.Charge;
				break;
			}
			else if (Singleton<GameController>.Instance.PerformingSpeedHoop)
			{
				mHornetState = RedHornetStates.ReactToBoost;
				break;
			}
		
			yield return null;
		}

		Vector3 targetPos = transform.position;
		// Tutorial hornets older than 3 seconds go to 0.83 of the width and 0.38 of the height.
		// Otherwise x is random in 0.75 to 0.85 of the width and y in 0.2 to 0.7 (caves) or 0.2 to
		// 0.8 of the height. No spacing against another hornet is applied.
		if (Singleton<TutorialController>.Instance.ShootTutorialActive && mChargeTimer >= 3f)
		{
			targetPos.x = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.83f;
		}
		else
		{
			targetPos.x = UnityEngine.Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.75f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.85f);
		}
		if (Singleton<TutorialController>.Instance.ShootTutorialActive && mChargeTimer >= 3f)
		{
			targetPos.y = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.38f;
		}
		else if (Singleton<LevelController>.Instance.GetPieceAtPosition(targetPos.x).Theme == PieceTheme.TheCaves)
			{
				targetPos.y = UnityEngine.Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.2f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.7f);
			}
			else
			{           
                targetPos.y = UnityEngine.Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.2f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.8f);
			}
		
		float distanceToMove = Mathf.Abs(Vector3.Distance(transform.position, targetPos));
		Vector3 startPos = transform.position;
		float timeToGetThere = distanceToMove / (MaxSpeed * 1.5f);
		float startTime = Time.time;
		while(mHornetState == RedHornetStates.Hover && !HoverComplete)
		{
			if (Singleton<LevelController>.Instance.GetPieceAtPosition(targetPos.x).Floor == FloorType.CaveSpikes)
			{
				mHornetState = RedHornetStates.Charge;
				break;
			}
			else if (Singleton<GameController>.Instance.PerformingSpeedHoop)
			{
				mHornetState = RedHornetStates.ReactToBoost;
				break;
			}
			float currentTime = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, targetPos, AnimationCurves.EaseInOut((double)currentTime, EasingType.Quadratic));
			if (currentTime >= 1f)
			{
				HoverComplete = true;
			}
			yield return null;
		}
		// If the state is still Hover, another Hover pass starts, so hovering repeats until
		// Update, OnHit or the checks above change the state.
		NextState();
	}
	
	IEnumerator Charge()
	{
		mHornetCharging = true;
		// After a first hit, RaiseStinger and Charge are queued behind Hit and the wait covers the
		// Hit length; otherwise the wind-up starts at once.
		if (mPlayingHitAnim)
		{
			animation.PlayQueued("RaiseStinger");
			animation.PlayQueued("Charge");
			yield return new WaitForSeconds(animation["Hit"].length);
			mPlayingHitAnim = false;
		}
		else
		{
			animation.Play("RaiseStinger");
			animation.PlayQueued("Charge");
		}
		// Waits for the wind-up plus half a second before moving; OnHit can set mChargeInterrupted
		// during this wait.
		yield return new WaitForSeconds(animation["RaiseStinger"].length + 0.5f);
		
		// A hit during the wind-up stopped the animations and played Hit, so the wind-up is queued
		// again. The coroutine waits for RaiseStinger to start and then to finish.
		if (mChargeInterrupted)
		{
			animation.PlayQueued("RaiseStinger");
			animation.PlayQueued("Charge");
			while (!animation.IsPlaying("RaiseStinger"))
			{
				yield return null;
			}
			while (animation.IsPlaying("RaiseStinger"))
			{
				yield return null;
			}
		}
		
		Singleton<SoundManager>.Instance.OnRedHornetCharge();
		
		mStartedChargeMove = true;
		Vector3 startPos = transform.position;
		// The target extends the line from the hornet through the Switch to five times its length.
		// Example: from (870, 400) toward a Switch at (200, 300), the target is (-2480, -100), and
		// 3350 horizontal units at 750 + 300 speed take about 3.19 s. The miss fires once x
		// reaches -200.
		Vector3 target = startPos + (Singleton<GameController>.Instance.Switch.transform.position - startPos)* 5f;
		float distanceToMove = transform.position.x - target.x;
		float timeToGetThere = distanceToMove / (MaxSpeed * 1.5f + Singleton<GameController>.Instance.GetTrackSpeedIncludeFlourish());
		float startTime = Time.time;
		while(mHornetState == RedHornetStates.Charge)
		{
			float currentTime = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, target, currentTime);
			if (transform.position.x <= -200f)
			{
				OnHornetMissed();
			}
			yield return null;
		}
		NextState();
	}
	
	IEnumerator Flee()
	{
		float targetY = 50f;
		
		// Flees along the edge opposite the Switch: 50 when the Switch is in the upper half,
		// height minus 50 otherwise.
		if(Singleton<GameController>.Instance.Switch.transform.position.y < Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height*0.5f)
		{
			targetY = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height - 50f;
		}
		
		Vector3 target = new Vector3(-200f, targetY, transform.position.z);
		float distanceToMove = transform.position.x- target.x;
		Vector3 startPos = transform.position;
		float timeToGetThere = distanceToMove / (MaxSpeed*1.5f + Singleton<GameController>.Instance.GetTrackSpeedIncludeFlourish());
		float startTime = Time.time;
		while(mHornetState == RedHornetStates.Flee)
		{
			float currentTime = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, target, currentTime);
			// Tests x against -200 rather than progress; the mIsAlive check keeps a dead hornet
			// from counting a miss.
			if ((transform.position.x <= -200f) &&mIsAlive)
			{
				OnHornetMissed();
			}
			yield return null;
		}
		NextState();
	}
	private void OnHornetMissed()
	{
		Singleton<StatsController>.Instance.ThisRun.RedHornetsMissed++;
		Singleton<SoundManager>.Instance.OnBaddieMissed();
		Die();
	}
#endregion
	
	/// <summary>
	/// Restarts the current Hover pass with a wait of twice MaxHoverTime; does nothing in other
	/// states.
	/// </summary>
	public void ResetHover()
	{
		if (mHornetState == RedHornetStates.Hover)
		{
			mLongerHover = true;
			StopAllCoroutines();
			NextState();
		}
	}
	
	void NextState()
	{
    	switch(mHornetState)
		{
			case RedHornetStates.MoveOnScreen:
				StartCoroutine(MoveOnScreen());
				break;
			case RedHornetStates.Hover:
				StartCoroutine(Hover());
				break;
			case RedHornetStates.Charge:
				StartCoroutine(Charge());
				break;
			case RedHornetStates.ReactToBoost:
				StartCoroutine(ReactToSpeedBoost());
				break;
			case RedHornetStates.Flee:
				StartCoroutine(Flee());
				break;
		}
	}
	
	public override void Die()
	{
		base.Die();
		mIsAlive = false;
		StopAllCoroutines();
	}
	
	public override void OnHit()
	{		
		// Example: the first hit leaves 1 life and takes the else branch; the second leaves 0 and
		// kills.
		mRedHornetLives--;
			

		if(mRedHornetLives<1)
		{
			Singleton<QuestManager>.Instance.CachedQuestEventEntries["red_hornets_defeated"].Value++;
			GOPool.Instance.Pop("BaddieDeathEffectRedHornet").transform.position = transform.position.CloneWith(z: -300f);
			// Dead ends the running state loop, and NextState has no case for it.
			mHornetState = RedHornetStates.Dead;
			Singleton<Scoring>.Instance.KilledRedHornet();
			Singleton<StatsController>.Instance.ThisRun.RedHornetsKilled++;
			Singleton<StatsController>.Instance.RedHornetsKilledTotal++;
			Singleton<SoundManager>.Instance.OnHornetDeath();
			if (mTrackedEffect)
			{
				mTrackedEffect.Retire();
			}
			base.OnHit();
		}
		else
		{
			GameObject nonLethalEffect = GOPool.Instance.Pop("Bullet_NonLethal");
			Vector3 effectPos = transform.position;
			effectPos.z = -300f;

			nonLethalEffect.transform.position = effectPos;
			
			// Stored so the killing hit can retire it; it is set to follow
			// BulletNonLethalEffectBoneTransform.
			mTrackedEffect = nonLethalEffect.GetComponentInChildren<BaddieDeathEffectTracked>();
			if (mTrackedEffect)
			{
				mTrackedEffect.mTrackTransform = BulletNonLethalEffectBoneTransform;
			}
			// A hit before charging plays Hit and switches to Charge, which queues the wind-up
			// behind Hit. A hit during the wind-up sets mChargeInterrupted so that Charge restarts
			// it. A hit after the charge move has started only shows the effect and plays the
			// sound.
			if (!mHornetCharging)
			{
				animation.Play("Hit");
				mPlayingHitAnim = true;
				
				mHornetState = RedHornetStates.Charge;
			}
			else if (!mStartedChargeMove)
			{
				mChargeInterrupted = true;
				animation.Stop();
				animation.Play("Hit");
			}
			Singleton<SoundManager>.Instance.OnRedHornetHit();
		}
	}
	
	void SetupAnimations()
	{
		animation["fly"].layer = 0;
		animation["fly"].wrapMode = WrapMode.Loop;
		animation["fly"].blendMode = AnimationBlendMode.Blend;
	}
}
