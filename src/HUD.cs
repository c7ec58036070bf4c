/*
 * Keeps the in-game score, distance, orb and ammo labels in step with the Scoring, GameController
 * and StatsController singletons. Each counter caches the last value it drew and is redrawn only
 * when the live value differs, or when a forced update runs on enable, on level start and on
 * pause. Level start arrives through EventsEngine.OnLevelStarted and resets the cached values,
 * fonts and beaten-best flags. Timed effects run as coroutines started on GameController rather
 * than on this component: the rank banner, flourish text, ammo pulse, flying ammo and key icons,
 * and the extra-life icon. mIsAmmoPulsing is shared between the pulse routine and the ammo label,
 * and decides which of them may change the ammo font.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HUD : Singleton<HUD>
{
	#region Public properties
	//Labels
	public UILabel ScoreLabel;
	public UILabel DistanceLabel;
	public UILabel OrbsLabel;
	public UILabel AmmoLabel;
	public UILabel MetersLabel;
	public UILabel FlourishText;
	
	//Icons
	public Transform AmmoIcon;
	public GameObject NewAmmoSprite;
	/// <summary>
	/// Scales captured in Awake, so the ammo animations can put the sprite and label back to their
	/// authored size after enlarging them.
	/// </summary>
	Vector3 mNewAmmoScale;
	Vector3 mAmmoLabelScale;
	public GameObject ExtraLifeIcon;
	
	/// <summary>
	/// Set by DisplayFlourishText and read by FlourishTextRoutine and FadeOutFlourishText when they
	/// run, so the latest call's values are the ones used.
	/// </summary>
	string mFlourishTextValue;
	Color mFlourishTextColour;
	float mFlourishTextDelay;

	/// <summary>
	/// Badges is indexed by rank minus one, so rank 1 uses Badges[0].
	/// </summary>
	public List<UISprite> Badges = new List<UISprite>();
	public List<string> RankTitles = new List<string>();
	
	public GameObject Key;
	Vector3 mKeyScale;
	public Transform KeyPosition;
	// Values already set in the HUD components
	private int mKnownScore;
	/// <summary>
	/// Score, distance and orbs are redrawn only when the live value is greater than these, so a
	/// drop shows only after a forced update; ammo is redrawn on any change.
	/// </summary>
	private int mKnownDistance;
	private int mKnownOrbs;
	private int mKnownAmmo;
	
	public UILabel RankLabel;
	public UILabel NewRankLabel;
	
	public GameObject PauseButton;
	
	/// <summary>
	/// UIRoot units per screen pixel, recomputed in OnEnable. For example, an activeHeight of 320
	/// on a 640-pixel-high screen gives 0.5.
	/// </summary>
	private float mRatio;
	public UIRoot Root;
	
	/// <summary>
	/// True while PulseAmmoInternal runs. It blocks a second pulse and stops UpdateAmmoLabel from
	/// replacing the pulse font.
	/// </summary>
	private bool mIsAmmoPulsing = false;

	/// <summary>
	/// Authored extra-life icon placement, captured in Awake. EnableExtraLifeIcon(true) restores it
	/// after MoveExtraLifeIconToSpawnPoint has moved, scaled and faded the icon.
	/// </summary>
	private Vector3 mDefaultExtraLifeIconPos;
	private Vector3 mDefaultExtraLifeIconLocalPos;
	private Vector3 mDestinationExtraLifeIconPos;
	/// <summary>
	/// Progress of the extra-life flight, from 0 to 1.
	/// </summary>
	private float mExtraLifeIconT;
	private Vector3 mDefaultExtraLifeIconScale;

	public GameObject LightOrbIcon;
	public GameObject LightOrbIcon2x;
	public GameObject InfiniteAmmoIcon;
	
	/// <summary>
	/// Each flag is set at most once per level, the first time the live stat passes its stored
	/// best. OnLevelStarted clears them.
	/// </summary>
	public bool HasBeatenBestScore { get; private set; }
	public bool HasBeatenBestDistance { get; private set; }
	public bool HasBeatenBestOrbs { get; private set; }

	public int CurrentRank { get; private set; }
	/// <summary>
	/// True from the start of ShowNewRank until FadeOutRank has hidden the banner.
	/// </summary>
	public bool IsDisplayingNewRank { get; private set; }

	#endregion

	#region Monobehaviour call backs
	
	public override void Awake()
	{
		base.Awake();
		
		EventsEngine.OnLevelStarted += OnLevelStarted;
		
		mNewAmmoScale = NewAmmoSprite.transform.localScale;
		mAmmoLabelScale = AmmoLabel.transform.localScale;
		// Initial transforms must be read here, before any animation has moved or scaled these
		// objects, because later code restores them from these copies.
		mKeyScale = Key.transform.localScale;
		mDefaultExtraLifeIconPos = ExtraLifeIcon.transform.position;
		mDefaultExtraLifeIconLocalPos = ExtraLifeIcon.transform.localPosition;
		mDefaultExtraLifeIconScale = ExtraLifeIcon.transform.localScale;

		// Seeds FlourishRoutine, so the first DisplayFlourishText call has a routine to stop
		// before it starts a fresh one.
		FlourishRoutine = FlourishTextRoutine();
	}
	
	
	void OnDestroy()
	{
		// The event is reached through the type, so without this removal it would keep calling
		// back into a destroyed HUD.
		EventsEngine.OnLevelStarted -= OnLevelStarted;
	}
	
	
	void OnEnable()
	{
		
		// A banner still flagged as showing gets a new fade when the HUD comes back, so it does
		// not stay stuck on screen.
		if (IsDisplayingNewRank)
		{
			Singleton<GameController>.Instance.StartCoroutine(FadeOutRank());
		}
		
		UpdateScoreLabel(true);
		UpdateDistanceLabel(true);
		UpdateOrbsLabel(true);
		UpdateAmmoLabel(true);
		
		// Recomputed on every enable, so a change in screen height is picked up before
		// WorldToScreenPos next uses the ratio.
		mRatio = Root.activeHeight / (float)Screen.height;
		
		NewAmmoSprite.SetActive(false);
		// An unlimited-ammo run swaps the numeric ammo label for the infinite icon, and a
		// double-orbs run swaps in the 2x orb icon.
		AmmoLabel.gameObject.SetActive(!Singleton<GameController>.Instance.UnlimitedCherriesNextRun);
		InfiniteAmmoIcon.SetActive(Singleton<GameController>.Instance.UnlimitedCherriesNextRun);
		LightOrbIcon.SetActive(!Singleton<GameController>.Instance.DoubleOrbsNextRun);
		LightOrbIcon2x.SetActive(Singleton<GameController>.Instance.DoubleOrbsNextRun);

		// Enabling the icon also resets its position, scale and alpha.
		EnableExtraLifeIcon(Singleton<GlobalGameVariables>.Instance.LifeReward > 0);
	}
	
	
	// Use this for initialization
	void Start()
	{
		// Seeding from StatsController means the first UpdateRank does not treat the rank already
		// held as a new one.
		CurrentRank = Singleton<StatsController>.Instance.CurrentRank;
	}
	
	
	void OnLevelStarted()
	{
		StopAllCoroutines();
		
		NewAmmoSprite.SetActive(false);
		AmmoLabel.transform.localScale = mAmmoLabelScale;
		RankLabel.gameObject.SetActive(false);
		NewRankLabel.gameObject.SetActive(false);
		
		for (int i = 0; i < Badges.Count; ++i)
		{
			Badges[i].gameObject.SetActive(false);
		}
		
		IsDisplayingNewRank = false;
		
		HasBeatenBestScore = false;
		HasBeatenBestDistance = false;
		HasBeatenBestOrbs = false;
		
		mKnownScore = 0;
		mKnownDistance = 0;
		mKnownOrbs = 0;
		// Ammo starts from the player's starting ammo, not zero, so the first Update does not see
		// a change.
		mKnownAmmo = Singleton<GameController>.Instance.Switch.StartingAmmo;
		
		UpdateScoreLabel(true);
		UpdateDistanceLabel(true);
		UpdateOrbsLabel(true);
		UpdateAmmoLabel(true);
		
		// Puts every counter back on the normal font, because the previous run may have left some
		// of them gold or red.
		ScoreLabel.bitmapFont = Singleton<FontManager>.Instance.FontNormal;
		DistanceLabel.bitmapFont = Singleton<FontManager>.Instance.FontNormal;
		OrbsLabel.bitmapFont = Singleton<FontManager>.Instance.FontNormal;
		AmmoLabel.bitmapFont = Singleton<FontManager>.Instance.FontNormal;
		MetersLabel.bitmapFont = Singleton<FontManager>.Instance.FontNormal;
		
		FlourishText.text = string.Empty;
		
		// Returns the key to its slot at its stored scale, undoing DisplayKey's enlarged flight.
		Key.transform.localScale = mKeyScale;
		Key.transform.position = KeyPosition.position;
	}
	
	
	// Update is called once per frame
	void Update()
	{
		// Counters are read only when all the singletons they depend on exist and the game is not
		// paused.
		if (Singleton<GameController>.Instance != null
			&& Singleton<GameController>.Instance.Switch != null
			&& Singleton<Scoring>.Instance != null
			&& !Singleton<GameController>.Instance.IsGamePaused)
		{
			UpdateScoreLabel(false);
			UpdateDistanceLabel(false);
			UpdateOrbsLabel(false);
			UpdateAmmoLabel(false);
		}
		
		// Use this to know when to show or hide the Pause button
		PauseButton.SetActive(
			Singleton<GameController>.Instance.Switch.IsAlive() || Singleton<StateManager>.Instance.State == StateManager.States.Pause);
		
		// If the slingshot is dead, just clear the Flourish text
		if (!Singleton<GameController>.Instance.Switch.IsAlive())
		{
			FlourishText.text = string.Empty;
		}
	}

	void LateUpdate()
	{
		// This rate can be increased
		if (Time.frameCount % Application.targetFrameRate == 0 && !Singleton<GameController>.Instance.IsGamePaused)
		{
			// The rank is checked once every targetFrameRate frames. For example, a target of 60
			// runs the check on every 60th frame.
			UpdateRank();
		}
	}

	/// <summary>
	/// Compares the StatsController rank with the cached one. Any change is reported to
	/// GameController, but the banner is shown only for a rise to a rank above 0.
	/// </summary>
	void UpdateRank()
	{
		int newRank = Singleton<StatsController>.Instance.CurrentRank;
		if (newRank != CurrentRank)
		{
			int oldRank = CurrentRank;
			CurrentRank = newRank;
			
			if (CurrentRank > 0 && CurrentRank > oldRank)
			{
				Singleton<GameController>.Instance.StartCoroutine(ShowNewRank());
			}
			
			Singleton<GameController>.Instance.ReportNewRank();
		}
	}
	
	void ResetRank()
	{
		CurrentRank = 0;
	}
	
	IEnumerator ShowNewRank()
	{
		IsDisplayingNewRank = true;
		
		// Colours are reset to opaque white because an earlier FadeOutRank leaves them at alpha 0.
		Badges[CurrentRank - 1].color = Color.white;
		RankLabel.color = Color.white;
		NewRankLabel.color = Color.white;
		Badges[CurrentRank - 1].gameObject.SetActive(true);
		NewRankLabel.gameObject.SetActive(true);
		
		// The localisation key carries the rank as two digits. For example, rank 3 gives
		// S_FLIGHT_BADGE_RANK_03.
		RankLabel.text = Language.Get("S_FLIGHT_BADGE_RANK_" + CurrentRank.ToString("00"));
		RankLabel.gameObject.SetActive(true);
		
		// The sequence is a 0.1 s wait, a sound and pulse, a 2 s hold, then the fade.
		yield return new WaitForSeconds(0.1f);
		
		Singleton<SoundManager>.Instance.OnNewRank();
		yield return Singleton<GameController>.Instance.StartCoroutine(GUIHelper.Pulse(Badges[CurrentRank - 1].gameObject.transform, 1.5f, 0.2f));
		
		yield return new WaitForSeconds(2.0f);
		Singleton<GameController>.Instance.StartCoroutine(FadeOutRank());
	}
	
	IEnumerator FadeOutRank()
	{
		Color newColour = Color.white;
		float timer = 0.0f;
		float step = 2.0f;
		
		while (newColour.a > 0.0f)
		{
			// Mathf.Lerp clamps its t, so alpha reaches exactly 0 once timer hits 1, after about
			// 0.5 s at a step of 2 per second, and the loop ends.
			timer += step * Time.deltaTime;
			newColour.a = Mathf.Lerp(1.0f, 0.0f, timer);
			// CurrentRank is read again on every frame, so a rank change during the fade moves the
			// fade to a different badge.
			Badges[CurrentRank - 1].color = newColour;
			RankLabel.color = newColour;
			NewRankLabel.color = newColour;
			yield return null;
		}
		
		RankLabel.gameObject.SetActive(false);
		NewRankLabel.gameObject.SetActive(false);
		Badges[CurrentRank - 1].gameObject.SetActive(false);
		IsDisplayingNewRank = false;
	}
	
	
	public void OnPausePressed()
	{
		// Presses are ignored while the tutorial holds its own pause.
		if (Singleton<TutorialController>.Instance.IsPaused) return;
		
		if (!Singleton<GameController>.Instance.IsGamePaused)
		{
			UpdateDistanceLabel(true);
			EventsEngine.PauseGame();
			Singleton<StateManager>.Instance.SetState(StateManager.States.Pause, true);
		}
		else
		{
			// Update skips the counters while paused, so resuming forces them up to date. Ammo is
			// picked up by the next Update.
			UpdateScoreLabel(true);
			UpdateDistanceLabel(true);
			UpdateOrbsLabel(true);
			EventsEngine.ResumeGame();
			Singleton<StateManager>.Instance.SetLastState();
		}
	}
	
	
	void UpdateScoreLabel(bool forceUpdate)
	{
		if (forceUpdate || Singleton<Scoring>.Instance.Score > mKnownScore)
		{
			mKnownScore = Singleton<Scoring>.Instance.Score;
			// N0 adds group separators and no decimals. For example, 12345 shows as 12,345 under
			// an English culture.
			ScoreLabel.text = mKnownScore.ToString("N0");
			
			// Make the Score Label Gold when it goes over the previous best score (only once)
			if (!HasBeatenBestScore && Singleton<StatsController>.Instance.Score > Singleton<StatsController>.Instance.ScoreBest)
			{
				HasBeatenBestScore = true;
				ScoreLabel.bitmapFont = Singleton<FontManager>.Instance.FontGold;
			}
		}
	}
	
	
	public void UpdateDistanceLabel(bool forceUpdate)
	{
		if (forceUpdate || (int)Singleton<GameController>.Instance.DistanceRan > mKnownDistance)
		{
			// Distance is truncated, so 42.7 becomes 42 and shows as 0042. Values of 10000 or more
			// print all their digits.
			mKnownDistance = (int)Singleton<GameController>.Instance.DistanceRan;
			
			DistanceLabel.text = mKnownDistance.ToString("0000");
			
			// Make the Distance and Meters Label Gold when it goes over
			// the previous best distance (only once)
			if (!HasBeatenBestDistance
				&& Singleton<StatsController>.Instance.DistanceRan > Singleton<StatsController>.Instance.DistanceRanBest)
			{
				HasBeatenBestDistance = true;
				DistanceLabel.bitmapFont = Singleton<FontManager>.Instance.FontGold;
				MetersLabel.bitmapFont = Singleton<FontManager>.Instance.FontGold;
			}
		}
	}
	
	
	void UpdateOrbsLabel(bool forceUpdate)
	{
		if (forceUpdate || Singleton<GameController>.Instance.OrbsCollected > mKnownOrbs)
		{
			mKnownOrbs = Singleton<GameController>.Instance.OrbsCollected;
			OrbsLabel.text = mKnownOrbs.ToString("0000");
			
			// Make the Orbs Label Gold when it goes over the previous
			// best Orbs collected (only once)
			if (!HasBeatenBestOrbs && Singleton<StatsController>.Instance.OrbsCollected > Singleton<StatsController>.Instance.OrbsCollectedBest)
			{
				HasBeatenBestOrbs = true;
				OrbsLabel.bitmapFont = Singleton<FontManager>.Instance.FontGold;
			}
		}
	}
	
	
	public void UpdateAmmoLabel(bool forceUpdate)
	{
		// The plain overload never cancels a running pulse.
		UpdateAmmoLabel(forceUpdate, false);
	}
	
	
	public void UpdateAmmoLabel(bool forceUpdate, bool forcePulsateReset)
	{
		if (forceUpdate || Singleton<GameController>.Instance.Switch.CurrentAmmo != mKnownAmmo)
		{
			// Cancelling a pulse also puts the label back at its base scale, so it does not stay
			// enlarged partway through a pulse.
			if (forcePulsateReset && mIsAmmoPulsing)
			{
				StopAllCoroutines();
				mIsAmmoPulsing = false;
				AmmoLabel.transform.localScale = mAmmoLabelScale;
			}
			
			mKnownAmmo = Singleton<GameController>.Instance.Switch.CurrentAmmo;
			
			// Two-digit format, so 7 shows as 07.
			AmmoLabel.text = mKnownAmmo.ToString("00");
			
			// While pulsing, the pulse's gold or red font is kept. PulseAmmoInternal ends with a
			// forced update that applies the final font, which is red at zero ammo.
			if (!mIsAmmoPulsing)
			{
				AmmoLabel.bitmapFont = (mKnownAmmo > 0) ? Singleton<FontManager>.Instance.FontNormal : Singleton<FontManager>.Instance.FontRed;
			}
		}
	}
	
	
	public void OnCollectedAmmo(Vector3 position)
	{
		// A gold pulse starts only if none is running, but the flying ammo sprite is always
		// launched.
		if (!mIsAmmoPulsing)
		{
			Singleton<GameController>.Instance.StartCoroutine(PulseAmmoInternal(Singleton<FontManager>.Instance.FontGold));
		}
		
		Singleton<GameController>.Instance.StartCoroutine(AddNewAmmo(position));
	}

	public void DisplayFlourishText(string text, Color colour, float delay)
	{
		// The newest call wins: its values replace the stored ones and the pending routine is
		// restarted, dropping the older delay.
		mFlourishTextValue = text;
		mFlourishTextColour = colour;
		mFlourishTextDelay = delay;

		Singleton<GameController>.Instance.StopCoroutine(FlourishRoutine);
		FlourishRoutine = FlourishTextRoutine();
		Singleton<GameController>.Instance.StartCoroutine(FlourishRoutine);
	}

	public IEnumerator FlourishRoutine;
	IEnumerator FlourishTextRoutine()
	{
		Color newColour = mFlourishTextColour;
		
		// Wait for a moment before showing the flourish text
		yield return new WaitForSeconds(mFlourishTextDelay);
		
		// Stops any fade still running, so it cannot clear or dim the new text.
		if (LastFlourishFadeRoutine != null)
		{
			Singleton<GameController>.Instance.StopCoroutine(LastFlourishFadeRoutine);
		}
		
		FlourishText.text = mFlourishTextValue;
		FlourishText.color = newColour;
		
		// Wait for a second
		yield return new WaitForSeconds(1.0f);
		
		LastFlourishFadeRoutine = FadeOutFlourishText(newColour);
		Singleton<GameController>.Instance.StartCoroutine(LastFlourishFadeRoutine);
	}
	
	public IEnumerator LastFlourishFadeRoutine;
	IEnumerator FadeOutFlourishText(Color colour)
	{
		float timer = 0.0f;
		float step = 2.0f;
		
		while (colour.a > 0.0f)
		{
			timer += step * Time.deltaTime;
			// Fades from the stored flourish alpha, not from the alpha this fade started with,
			// over about 0.5 s. If the colour passed in already has alpha 0, the loop is skipped
			// and the text is cleared at once.
			colour.a = Mathf.Lerp(mFlourishTextColour.a, 0.0f, timer);
			FlourishText.color = colour;
			yield return null;
		}
		
		FlourishText.text = string.Empty;
	}

	
	public IEnumerator AddNewAmmo(Vector3 pos)
	{
		// Converts the pickup's world position into UI units, so the sprite starts where the
		// pickup appeared.
		Vector3 screenPos = WorldToScreenPos(pos);
		NewAmmoSprite.transform.localPosition = screenPos;
		NewAmmoSprite.transform.localScale = mNewAmmoScale;
		NewAmmoSprite.SetActive(true);
		
		Vector3 startPos = NewAmmoSprite.transform.position;
		
		float time = 0.0f;
		float distanceToMove = Mathf.Abs(Vector3.Distance(NewAmmoSprite.transform.position, AmmoIcon.position));
		// Duration is distance divided by 2, which is a speed of 2 units per second. For example,
		// a distance of 1 takes 0.5 s.
		float timeToGetThere = distanceToMove / 2; // Speed required instead of time
		float startTime = Time.time;
		
		while (time < 1.0f)
		{
			// The target is read on every frame, so the sprite follows the ammo icon if it moves.
			NewAmmoSprite.transform.position = Vector3.Lerp(startPos, AmmoIcon.position, AnimationCurves.EaseOut(time, EasingType.Quintic));
			NewAmmoSprite.transform.localScale = Vector3.Lerp(mNewAmmoScale, AmmoIcon.localScale, AnimationCurves.EaseOut(time, EasingType.Quintic));
			
			time = (Time.time - startTime) / timeToGetThere;
			yield return null;
		}
		
		NewAmmoSprite.SetActive(false);
	}
	
	
	public void PulseAmmo()
	{
		// Only one pulse runs at a time. A shot fired during a pulse plays no sound and starts no
		// pulse.
		if (!mIsAmmoPulsing)
		{
			Singleton<SoundManager>.Instance.OnSlingshotFired(false);
			Singleton<GameController>.Instance.StartCoroutine(PulseAmmoInternal(Singleton<FontManager>.Instance.FontRed));
		}
	}
	
	IEnumerator PulseAmmoInternal(UIFont newFont)
	{
		AmmoLabel.bitmapFont = newFont;
		
		mIsAmmoPulsing = true;
		
		AmmoLabel.transform.localScale = mAmmoLabelScale;
		
		yield return Singleton<GameController>.Instance.StartCoroutine(GUIHelper.Pulse(AmmoLabel.transform, 1.4f, 0.15f));
		// Scale is restored after each pulse, so the second pulse starts from the base size.
		AmmoLabel.transform.localScale = mAmmoLabelScale;
		yield return Singleton<GameController>.Instance.StartCoroutine(GUIHelper.Pulse(AmmoLabel.transform, 1.4f, 0.15f));
		AmmoLabel.transform.localScale = mAmmoLabelScale;
		
		mIsAmmoPulsing = false;
		UpdateAmmoLabel(true);
	}
	
	
	public IEnumerator DisplayKey(Vector3 position)
	{
		Key.SetActive(true);
		Vector3 screenPos = WorldToScreenPos(position);
		Key.transform.localPosition = screenPos;
		// The key starts at 1.5 times its stored scale and shrinks back to that scale as it
		// reaches KeyPosition. Unlike the ammo sprite, it stays active at the end.
		Vector3 newScale = mKeyScale * 1.5f;
		Key.transform.localScale = newScale;
		
		Vector3 startPos = Key.transform.position;
		
		float time = 0.0f;
		float distanceToMove = Mathf.Abs(Vector3.Distance(Key.transform.position, KeyPosition.position));
		float timeToGetThere = distanceToMove / 2; // Speed required instead of time
		float startTime = Time.time;
		
		while (time < 1.0f)
		{
			Key.transform.position = Vector3.Lerp(startPos, KeyPosition.position, AnimationCurves.EaseOut(time, EasingType.Quintic));
			Key.transform.localScale = Vector3.Lerp(newScale, mKeyScale, AnimationCurves.EaseOut(time, EasingType.Quintic));
			
			time = (Time.time - startTime) / timeToGetThere;
			yield return null;
		}
	}
	
	
	/// <summary>
	/// The whole vector, z included, is multiplied by mRatio.
	/// </summary>
	private Vector3 WorldToScreenPos(Vector3 worldPosition)
	{
		// If drawing in retina resolutions (960x640), convert the screen coordinates
		// to the HD orientation resolution (480x320)
		return Camera.main.WorldToScreenPoint(worldPosition) * mRatio;
	}
	
	
	//
	// Extra life icon
	//
	
	public void EnableExtraLifeIcon(bool enable)
	{
		// Only enabling restores the stored transform and full alpha. Disabling leaves the icon
		// wherever the last animation put it.
		if(enable == true)
		{
			UISprite iconSprite = ExtraLifeIcon.GetComponent<UISprite>();
			ExtraLifeIcon.transform.position = mDefaultExtraLifeIconPos;
			ExtraLifeIcon.transform.localPosition = mDefaultExtraLifeIconLocalPos;
			iconSprite.alpha = 1.0f;
			ExtraLifeIcon.transform.localScale = mDefaultExtraLifeIconScale;
		}
	
		ExtraLifeIcon.SetActive(enable);
	}
	
	IEnumerator mMoveExtraLifeIconRoutine;
	/// <summary>
	/// Stopping the previous move first keeps two flights from fighting over the same icon.
	/// </summary>
	public void StartMoveExtraLifeIcon(Vector3 pos)
	{
		if (mMoveExtraLifeIconRoutine != null)
		{
			Singleton<GameController>.Instance.StopCoroutine(mMoveExtraLifeIconRoutine);
		}
		mMoveExtraLifeIconRoutine = MoveExtraLifeIconToSpawnPoint(pos);
		Singleton<GameController>.Instance.StartCoroutine(mMoveExtraLifeIconRoutine);
	}
	
	// Move from its position up to the spawn point
	public IEnumerator MoveExtraLifeIconToSpawnPoint(Vector3 pos)
	{
		yield return new WaitForSeconds(1.25f);
		EnableExtraLifeIcon(true);
		mDestinationExtraLifeIconPos = WorldToScreenPos(pos);
		// The y coordinate's sign is flipped before it is used as the local destination.
		mDestinationExtraLifeIconPos.y *= -1;
		
		mExtraLifeIconT = 0.0f;
		UISprite iconSprite = ExtraLifeIcon.GetComponent<UISprite>();
		
		while (mExtraLifeIconT < 1.0f)
		{
			// Advances 0.6 per second, so the flight lasts about 1.67 s after the 1.25 s wait.
			// Position eases out cubically, while the scale doubles and the alpha falls to 0
			// linearly.
			mExtraLifeIconT += 0.6f * Time.deltaTime;
			mExtraLifeIconT = Mathf.Clamp(mExtraLifeIconT, 0.0f, 1.0f);

			Vector3 movePos = Vector3.Lerp(mDefaultExtraLifeIconLocalPos, mDestinationExtraLifeIconPos, AnimationCurves.EaseOut(mExtraLifeIconT, EasingType.Cubic));
			Vector3 scale = Vector3.Lerp(mDefaultExtraLifeIconScale, mDefaultExtraLifeIconScale * 2.0f, mExtraLifeIconT);
			iconSprite.alpha = 1.0f - mExtraLifeIconT;
			ExtraLifeIcon.transform.localPosition = movePos;
			ExtraLifeIcon.transform.localScale = scale;
			yield return null;
		}

		EnableExtraLifeIcon(false);
		
	}

	#endregion
}
