using System;
using UnityEngine;

/// <summary>
/// The game's event hub: the level and pause flow is announced here and every interested
/// object subscribes with += and unsubscribes with -=.
/// </summary>
public static class EventsEngine
{
	public static Action OnLevelStarted;
	public static Action OnLevelFinished;
	public static Action OnLevelRestarted;
	public static Action OnGamePaused;
	public static Action OnGameResumed;

	public static void StartLevel()
	{
		Raise(OnLevelStarted);
	}

	public static void FinishLevel()
	{
		Raise(OnLevelFinished);
	}

	public static void RestartLevel()
	{
		Raise(OnLevelRestarted);
	}

	public static void PauseGame()
	{
		Raise(OnGamePaused);
	}

	public static void ResumeGame()
	{
		Raise(OnGameResumed);
	}

	// The KGF debug objects were switched on or off (KGFController); nothing in the game listens,
	// so this is only logged.
	public static void KGFEnabled()
	{
		Debug.Log("EventsEngine: KGF enabled");
	}

	public static void KGFDisabled()
	{
		Debug.Log("EventsEngine: KGF disabled");
	}

	/// <summary>
	/// Drops every subscriber (before the scene is reloaded).
	/// </summary>
	public static void Clear()
	{
		OnLevelStarted = null;
		OnLevelFinished = null;
		OnLevelRestarted = null;
		OnGamePaused = null;
		OnGameResumed = null;
	}

	private static void Raise(Action action)
	{
		if (action != null)
		{
			action();
		}
	}
}
