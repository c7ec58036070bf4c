/*
 * Drives one hornet enemy as a state machine in which each state is a coroutine that loops while
 * mHornetState keeps its value and then calls NextState to start the coroutine for whatever state
 * is now set. OnEnable resets the per-spawn flags and starts MoveOnScreen, which slides the hornet
 * in from the right. Hover then repeats, each pass waiting and then easing to a new random point,
 * until Update's flee timer, cave spikes or a speed hoop changes the state. Flee and
 * ReactToSpeedBoost carry it off the left edge, where OnHornetMissed records the miss and calls
 * Die, which stops every coroutine. Two hornets can be active at once: the spawner index picks
 * sounds and entry position, and each hornet reads the other's mTarget and state to keep their
 * hover and flee heights apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.TelleRo.Extensions;

public class Hornet : Baddie
{
	/// <summary>
	/// NextState starts a coroutine only for MoveOnScreen, Hover, Flee and ReactToBoost; setting
	/// Shoot, Die, Charge or Dead lets the running loop end with no follow-up coroutine.
	/// </summary>
	public enum HornetStates
	{
		MoveOnScreen = 0,
		Hover = 1,
		Shoot = 2,
		Flee = 3,
		Die = 4,
		Charge = 5, 
		Dead = 6,
		ReactToBoost = 7
	}
	
	// public
	public float MaxSpeed = 500f;
	/// <summary>
	/// Seconds of unpaused, non-hoop time before Update forces Flee; a tutorial hornet uses 12
	/// seconds instead.
	/// </summary>
	public float TimeBeforeFlee = 5f;	
	/// <summary>
	/// Range for the random pause at the start of each Hover pass, 0.3 to 1.0 s by default;
	/// ResetHover replaces it once with twice MaxHoverTime.
	/// </summary>
	public float MinHoverTime = 0.3f;
	public float MaxHoverTime = 1.0f;
	
	//cache
	HornetStates mHornetState;	
	/// <summary>
	/// Counts up in Update; Hover also reads it, so a tutorial hornet that has lived 3 seconds
	/// moves to a fixed point.
	/// </summary>
	float mFleeTimer;
	bool mTutorialHornet;
	/// <summary>
	/// Set by ResetHover and consumed by the next Hover pass.
	/// </summary>
	bool mLongerHover;
	
	/// <summary>
	/// Kept as a field rather than a local because the other hornet reads it in
	/// CheckAgainstOtherHornetsPosition.
	/// </summary>
	Vector3 mTarget;
	/// <summary>
	/// Stays -1 until OnEnable asks the spawner; 0 selects the first set of sounds and
	/// FLY_ON_SCREEN_X_FRAC_1, any other value the second set.
	/// </summary>
	int mHornetIndex = -1;
	// on-screen logic
	const float FLY_ON_SCREEN_X_FRAC_1 = 0.85f;
	/// <summary>
	/// Also used as the upper height fraction for non-cave hover targets, in Hover and in
	/// CheckAgainstOtherHornetsPosition.
	/// </summary>
	const float FLY_ON_SCREEN_X_FRAC_2 = 0.8f;
	float InitialTargetScreenXFrac = FLY_ON_SCREEN_X_FRAC_1;
	float mBoostSpeed;

	public override void OnEnable()
	{
		base.OnEnable();
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
		
		// Hornets spawned before the shoot tutorial is done get the 12 s flee limit in Update.
		mTutorialHornet = !Singleton<TutorialController>.Instance.DoneShootTutorial;
		
		SetupAnimations();
		
		mLongerHover = false;
		
		mFleeTimer = 0f;
		
		mHornetState = HornetStates.MoveOnScreen;
		
		// The index must be fetched before NextState, because MoveOnScreen reads
		// InitialTargetScreenXFrac. Example: a width of 1024 gives an entry x of 870.4 for index 0
		// and 819.2 otherwise.
		mHornetIndex = Singleton<BaddieSpawner>.Instance.GetBaddyIndex(gameObject.GetInstanceID());
		InitialTargetScreenXFrac = (mHornetIndex == 0) ? FLY_ON_SCREEN_X_FRAC_1 : FLY_ON_SCREEN_X_FRAC_2;
		
		NextState();
	}
#region State update
	/// <summary>
	/// Plays the index-matched missed sound on every disable, regardless of how the hornet ended.
	/// </summary>
	public override void OnDisable()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
		if (mHornetIndex == 0)
		{
			Singleton<SoundManager>.Instance.OnBaddieMissed();
		}
		else
		{
			Singleton<SoundManager>.Instance.OnBaddie2Missed();
		}
	}
	
	void OnLevelRestarted()
	{
		Die();
	}
	
	public override void Update()
	{
		if (Singleton<GameController>.Instance.IsGamePaused)
			return;		

		// The flee timer is frozen during a speed hoop. Once the limit is reached, Update rewrites
		// the state every frame, and the running coroutine's loop sees the change on its next
		// iteration.
		if(!Singleton<GameController>.Instance.PerformingSpeedHoop)
		{   
		    mFleeTimer += Time.deltaTime;
			if (mFleeTimer >= ( mTutorialHornet ?12f:TimeBeforeFlee))
				mHornetState = HornetStates.Flee;
		}
	}
	
	/// <summary>
	/// Loops on mIsAlive rather than on the state, so Update switching to Flee does not end it;
	/// only Die, through OnHornetMissed at x &lt;= -100, stops it. Mathf.Lerp clamps its factor, so
	/// the speed ramps up from 0 and never exceeds 2.5 times SpeedHoopIncrease.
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
			
			if(transform.position.x <= -100f)
			{
				OnHornetMissed();
			}
			
			yield return null;
		}
	}
	
	IEnumerator MoveOnScreen()
	{
		if (mHornetIndex == 0)
		{
			Singleton<SoundManager>.Instance.OnHornetAppeared();	
		}
		else
		{
			Singleton<SoundManager>.Instance.OnHornet2Appeared();	
		}
		animation.Play("fly");

		mTarget = new Vector3(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * InitialTargetScreenXFrac, transform.position.y, transform.position.z);
		// Duration is horizontal distance over MaxSpeed plus track speed, so the entry keeps pace
		// with scrolling. Example: from x 1200 to 870.4 with a track speed of 300 takes 329.6 /
		// 800 = 0.41 s.
		float distanceToMove = transform.position.x - mTarget.x;
		Vector3 startPos = transform.position;
		float timeToGetThere = distanceToMove / (MaxSpeed + Singleton<GameController>.Instance.GetTrackSpeedIncludeFlourish());
		float startTime = Time.time;
		
		while(mHornetState == HornetStates.MoveOnScreen)
		{
			float progress = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, mTarget, progress);
			// Vector3.Lerp clamps progress past 1; switching to Hover ends the loop so NextState
			// starts Hover.
			if (progress >= 1f)
			{
				mHornetState = HornetStates.Hover;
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
			randWait = MaxHoverTime * 2f;
			mLongerHover = false;
		}
		
		float timeStamp = Time.time;
		while ((Time.time - timeStamp) < randWait)
		{
			// Spikes under the hornet or a speed hoop end the wait early. After such a break the
			// target is still computed, but the movement loop below is skipped because the state
			// is no longer Hover.
			if (Singleton<LevelController>.Instance.GetPieceAtPosition(transform.position.x).Floor == FloorType.CaveSpikes)
			{
				mHornetState = HornetStates.Flee;
				break;
			}
			else if (Singleton<GameController>.Instance.PerformingSpeedHoop)
			{
				mHornetState = HornetStates.ReactToBoost;
				break;
			}
			yield return null;
		}

		mTarget = transform.position;
		// Tutorial hornets older than 3 seconds go to a fixed point at 0.83 of the width and 0.38
		// of the height instead of a random one.
		if (Singleton<TutorialController>.Instance.ShootTutorialActive && mFleeTimer >= 3f)
		{
			mTarget.x = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.83f;
		}
		else
		{
			mTarget.x = UnityEngine.Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.75f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * FLY_ON_SCREEN_X_FRAC_1);
		}

		if (Singleton<TutorialController>.Instance.ShootTutorialActive && mFleeTimer >= 3f)
		{
			mTarget.y = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.38f;
		}
		else if (Singleton<LevelController>.Instance.GetPieceAtPosition(mTarget.x).Theme == PieceTheme.TheCaves)
			{
				mTarget.y = UnityEngine.Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.2f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.7f);
			}
			else
			{
				mTarget.y = UnityEngine.Random.Range(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.2f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * FLY_ON_SCREEN_X_FRAC_2);
			}
		
		// Must run after both coordinates are chosen, since it may move mTarget.y away from the
		// other hornet's target.
		CheckAgainstOtherHornetsPosition(ref mTarget);
		
		float distanceToMove = Mathf.Abs(Vector3.Distance(transform.position, mTarget));
		Vector3 startPos = transform.position;
		// Uses the full 3D distance at 1.5 times MaxSpeed, with quadratic ease-in-out applied to
		// the factor.
		float timeToGetThere = distanceToMove / (MaxSpeed * 1.5f);
		float startTime = Time.time;
		while(mHornetState == HornetStates.Hover && !HoverComplete)
		{
			// if the current movement position is cave spikes break and flee
			if (Singleton<LevelController>.Instance.GetPieceAtPosition(mTarget.x).Floor == FloorType.CaveSpikes)
			{
				mHornetState = HornetStates.Flee;
				break;
			}
			else if (Singleton<GameController>.Instance.PerformingSpeedHoop)
			{
				mHornetState = HornetStates.ReactToBoost;
				break;
			}
			float progress = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, mTarget, AnimationCurves.EaseInOut((double)progress, EasingType.Quadratic));
			if (progress >= 1f)
			{
				HoverComplete = true;
			}
			yield return null;
		}
		// If the state is still Hover, NextState starts another Hover pass, so hovering repeats
		// until something else changes the state.
		NextState();
	}
	
	IEnumerator Flee()
	{
		float targetY = GetFleeYPos();
		
		// Aims 200 units past the left edge at the height from GetFleeYPos; the speed adds track
		// speed, as in MoveOnScreen.
		Vector3 target = new Vector3(-200f, targetY, transform.position.z);
		float distanceToMove = transform.position.x - target.x;
		Vector3 startPos = transform.position;
		float timeToGetThere = distanceToMove / (MaxSpeed * 1.5f + Singleton<GameController>.Instance.GetTrackSpeedIncludeFlourish());
		float startTime = Time.time;
		while(mHornetState == HornetStates.Flee)
		{
			float progress = (Time.time - startTime) / timeToGetThere;
			transform.position = Vector3.Lerp(startPos, target, progress);
			// Only a live hornet counts as missed, and Die inside OnHornetMissed stops this
			// coroutine, so the miss fires once.
			if ((progress >= 1f) && mIsAlive)
			{
				OnHornetMissed();
			}
			yield return null;
		}
		NextState();
	}
#endregion
	private void OnHornetMissed()
	{
		Singleton<StatsController>.Instance.ThisRun.HornetsMissed++;
		if (mHornetIndex == 0)
		{
			Singleton<SoundManager>.Instance.OnBaddieMissed();
		}
		else
		{
			Singleton<SoundManager>.Instance.OnBaddie2Missed();
		}
		Die();
	}
	
	/// <summary>
	/// Restarts the current Hover pass with a wait of twice MaxHoverTime (2 s by default); outside
	/// Hover it does nothing.
	/// </summary>
	public void ResetHover()
	{
		if (mHornetState == HornetStates.Hover)
		{
			mLongerHover = true;
			// StopAllCoroutines must come before NextState, or the old Hover pass would keep
			// running alongside the new one.
			StopAllCoroutines();
			NextState();
		}
	}
	
	void NextState()
	{
    	switch(mHornetState)
		{
			case HornetStates.MoveOnScreen:
				StartCoroutine(MoveOnScreen());
				break;
			case HornetStates.Hover:
				StartCoroutine(Hover());
				break;
			case HornetStates.Flee:
				StartCoroutine(Flee());
				break;
			case HornetStates.ReactToBoost:
				StartCoroutine(ReactToSpeedBoost());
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
		Singleton<QuestManager>.Instance.CachedQuestEventEntries["hornets_defeated"].Value++;
		GOPool.Instance.Pop("BaddieDeathEffectHornet").transform.position = transform.position.CloneWith(z: -300f);
		// Dead ends the running state loop, and NextState has no case for Dead, so no new state
		// coroutine starts.
		mHornetState = HornetStates.Dead;		
		Singleton<Scoring>.Instance.KilledHornet();
		Singleton<StatsController>.Instance.ThisRun.HornetsKilled++;
		Singleton<StatsController>.Instance.HornetsKilledTotal++;
		
		if (mHornetIndex == 0)
		{
			Singleton<SoundManager>.Instance.OnHornetDeath();	
		}
		else
		{
			Singleton<SoundManager>.Instance.OnHornet2Death();
		}
		
		base.OnHit();
	}
	
	void SetupAnimations()
	{
		animation["fly"].layer = 0;	
		animation["fly"].wrapMode = WrapMode.Loop;
		animation["fly"].blendMode = AnimationBlendMode.Blend;
	}
	
	void CheckAgainstOtherHornetsPosition (ref Vector3 targetPos)
	{
		// Only indices 0 and 1 are paired; any index other than 0 looks at hornet 0.
		int otherHornetIndex = (mHornetIndex == 0) ? 1 : 0;
		GameObject otherHornet = Singleton<BaddieSpawner>.Instance.GetActiveBaddie(otherHornetIndex);
		if (otherHornet && otherHornet.activeInHierarchy)
		{
			Hornet otherHornetScript = otherHornet.GetComponent<Hornet>();
			if (otherHornetScript)
			{
				Vector2 otherHornetTargetPosition = otherHornetScript.mTarget.xy();
				if (otherHornetScript.mHornetState == HornetStates.Hover) // ensure that we're comparing against locked in target pos not the position the hornet is lerping towards
				{
					float yOffset = Mathf.Abs(targetPos.y - otherHornetTargetPosition.y);
					// Worked case with a height of 768: the other hornet at 500 and this one at
					// 560 give an offset of 60, so the target moves to 650. That exceeds 614.4
					// (0.8 of the height) and flips to 350, below the other. A result under 0.2 of
					// the height flips above instead.
					if (yOffset < 150f)
					{
						float screenHeight = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height;
						float MaxFlyHeight = screenHeight * ((Singleton<LevelController>.Instance.GetPieceAtPosition(mTarget.x).Theme == PieceTheme.TheCaves) ?0.7f:FLY_ON_SCREEN_X_FRAC_2);
						float effectiveTargetPos = (targetPos.y > otherHornetTargetPosition.y) ? otherHornetTargetPosition.y + 150f : otherHornetTargetPosition.y - 150f;
						if (effectiveTargetPos > MaxFlyHeight)
						{
							effectiveTargetPos = otherHornetTargetPosition.y - 150f;
						}
						else if (effectiveTargetPos < (screenHeight * 0.2f))
						{
							effectiveTargetPos = otherHornetTargetPosition.y + 150f;
						}
						targetPos.y = effectiveTargetPos;
					}
					return; // all dealt with
				}
			}
		}
	}
	
	float GetFleeYPos()
	{
		// Flees along the edge opposite the Switch: 50 when the Switch is in the upper half,
		// height minus 50 when it is in the lower half.
		float fleeYPos = 50f;
		if (Singleton<GameController>.Instance.Switch.transform.position.y < Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.5f) 
		{
			fleeYPos = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height - 50f;
		}
		
		int otherIndex = (mHornetIndex == 0) ? 1 : 0;
		GameObject otherHornet = Singleton<BaddieSpawner>.Instance.GetActiveBaddie(otherIndex);
		
		if (otherHornet && otherHornet.activeInHierarchy)
		{
			Hornet otherHornetScript = otherHornet.GetComponent<Hornet>();
			// Only index 1 shifts, by 150 toward the middle, so the two flee paths differ. For a
			// height of 768, 718 becomes 568 and 50 becomes 200.
			if (otherHornetScript && mHornetIndex == 1) // always sort out the other hornet from this one to avoid ordering bugs etc...
			{
				// this hornet is fleeing and should favour the bottom position
				if (fleeYPos == 50f)
				{
					fleeYPos += 150f;
				}
				else
				{
					fleeYPos -= 150f;
				}
			}
		}
		return fleeYPos;
	}
}
