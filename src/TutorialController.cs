using System.Collections;
using UnityEngine;

/// <summary>
/// The two first-run tutorials. The flight tutorial starts when the first run begins: after a
/// moment the game freezes (timeScale 0) with a prompt until the player takes off. The shoot
/// tutorial starts with the first hornet: once it has settled in front of the player the game
/// freezes with a prompt until the player shoots. A finished tutorial is kept across runs
/// (PlayerPrefs) and not shown again.
/// </summary>
public class TutorialController : Singleton<TutorialController>
{
	private const string kDoneFlightTutorialKey = "DoneFlightTutorial";
	private const string kDoneShootTutorialKey = "DoneShootTutorial";

	// Seconds of running before the flight tutorial freezes the game.
	public float FlightTutorialDelay = 1.5f;
	// Seconds after the first hornet appears before the shoot tutorial freezes the game
	// (the hornet moves to its tutorial spot after 3 seconds).
	public float ShootTutorialDelay = 4f;

	private bool mDoneFlightTutorial;
	private bool mDoneShootTutorial;
	private bool mShowingShootingTutorial;

	public bool DoneFlightTutorial
	{
		get { return mDoneFlightTutorial; }
		set
		{
			mDoneFlightTutorial = value;
			PlayerPrefs.SetInt(kDoneFlightTutorialKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public bool DoneShootTutorial
	{
		get { return mDoneShootTutorial; }
		set
		{
			mDoneShootTutorial = value;
			PlayerPrefs.SetInt(kDoneShootTutorialKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>The flight tutorial has started and the player has not taken off yet.</summary>
	public bool FlightTutorialActive { get; private set; }

	/// <summary>The shoot tutorial has started and the player has not shot yet.</summary>
	public bool ShootTutorialActive { get; private set; }

	/// <summary>A tutorial has frozen the game and waits for the player.</summary>
	public bool IsPaused { get; private set; }

	public override void Awake()
	{
		base.Awake();
		mDoneFlightTutorial = PlayerPrefs.GetInt(kDoneFlightTutorialKey, 0) == 1;
		mDoneShootTutorial = PlayerPrefs.GetInt(kDoneShootTutorialKey, 0) == 1;
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	private void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	/// <summary>
	/// A restart drops a tutorial in progress (it starts again next run) and unfreezes the game.
	/// </summary>
	private void OnLevelRestarted()
	{
		StopAllCoroutines();
		if (ShootTutorialActive || mShowingShootingTutorial)
		{
			Singleton<SoundManager>.Instance.OnShootTutorialFinished();
		}
		FlightTutorialActive = false;
		ShootTutorialActive = false;
		mShowingShootingTutorial = false;
		Unfreeze();
	}

	public bool IsTutorialActive()
	{
		return FlightTutorialActive || ShootTutorialActive;
	}

	public bool IsTutorialComplete()
	{
		return DoneFlightTutorial && DoneShootTutorial;
	}

	public bool IsShowingShootingTutorial()
	{
		return mShowingShootingTutorial;
	}

	public bool HasStartedOrIsShowingShootingTutorial()
	{
		return ShootTutorialActive || mShowingShootingTutorial;
	}

	public void StartFlightTutorial()
	{
		if (DoneFlightTutorial || FlightTutorialActive)
		{
			return;
		}

		FlightTutorialActive = true;
		StartCoroutine(ShowFlightTutorial());
	}

	private IEnumerator ShowFlightTutorial()
	{
		yield return new WaitForSeconds(FlightTutorialDelay);

		if (FlightTutorialActive)
		{
			Freeze();
			Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_TUTORIAL_FLY"), Color.white, 0f);
		}
	}

	/// <summary>
	/// The player has taken off: the flight tutorial is done. skipped is true when it was passed
	/// over rather than played; it is marked done either way.
	/// </summary>
	public void SetFlightTutorialComplete(bool skipped)
	{
		bool wasActive = FlightTutorialActive;

		FlightTutorialActive = false;
		DoneFlightTutorial = true;

		if (wasActive)
		{
			StopAllCoroutines();
			Unfreeze();
		}
	}

	public void StartShootTutorial()
	{
		if (DoneShootTutorial || ShootTutorialActive)
		{
			return;
		}

		ShootTutorialActive = true;
		Singleton<SoundManager>.Instance.OnShootTutorialStarted();
		StartCoroutine(ShowShootTutorial());
	}

	private IEnumerator ShowShootTutorial()
	{
		yield return new WaitForSeconds(ShootTutorialDelay);

		if (ShootTutorialActive)
		{
			mShowingShootingTutorial = true;
			Freeze();
			Singleton<HUD>.Instance.DisplayFlourishText(Language.Get("S_TUTORIAL_SHOOT"), Color.white, 0f);
		}
	}

	/// <summary>
	/// The player has shot: the shoot tutorial is done. skipped is true when it was passed over
	/// rather than played; it is marked done either way.
	/// </summary>
	public void SetShootTutorialComplete(bool skipped)
	{
		bool wasActive = ShootTutorialActive || mShowingShootingTutorial;

		ShootTutorialActive = false;
		mShowingShootingTutorial = false;
		DoneShootTutorial = true;

		if (wasActive)
		{
			StopAllCoroutines();
			Unfreeze();
			Singleton<SoundManager>.Instance.OnShootTutorialFinished();
		}
	}

	private void Freeze()
	{
		IsPaused = true;
		Time.timeScale = 0f;
	}

	private void Unfreeze()
	{
		if (IsPaused)
		{
			IsPaused = false;
			Time.timeScale = 1f;
		}
	}
}
