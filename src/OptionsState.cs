/*
 * Sets up the options menu. Its text is localised, and which buttons show depends on the previous
 * state, trial mode and a server flag. The Options list is laid out top to bottom. Layout runs
 * again on each enable because showing or hiding buttons changes what gets stacked. A one-time
 * theme dialog appears on the first visit from the start screen once the feature is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

public class OptionsState : MonoBehaviour
{
	public GameObject CharityButton;
	public GameObject RestorePurchasesButton;
	public GameObject ResetScoreButton;
	public GameObject ThemeButton;
	public UILabel ResetText;
	public UILabel ThemeText;

	public List<GameObject> Options = new List<GameObject>();

	// Use this for initialization
	private void Awake()
	{
		// Awake runs once, so these fixed settings are not repeated on each visit.
		ResetText.text = Language.Get( "S_SCORES_RESET" );

		RestorePurchasesButton.SetActive( false );

		GUIHelper.OrganiseObjects( Options, GUIHelper.OrganiseType.TopToBottom, 80, 20, new Vector3( 20, 0, 0 ) );
	}

	private void OnEnable()
	{
		CharityButton.SetActive( Singleton<FuseServerVariables>.Instance.CharityActive );

		// Work out if we've come from pause or from settings
		if( Singleton<StateManager>.Instance.PreviousState != StateManager.States.Credits )
		{
			// Returning from Credits leaves these two buttons as they were. Reset score is hidden
			// when the menu is opened from pause or in trial mode. The theme button shows only
			// when the menu is opened from Start.
			ResetScoreButton.SetActive( Singleton<StateManager>.Instance.PreviousState != StateManager.States.Pause && !Singleton<GameController>.Instance.IsInTrialMode );

			ThemeButton.SetActive( Singleton<StateManager>.Instance.PreviousState == StateManager.States.Start );
		}

		// The layout is redone after the visibility changes so hidden buttons leave no gaps.
		GUIHelper.OrganiseObjects( Options, GUIHelper.OrganiseType.TopToBottom, 80, 20, new Vector3( 20, 0, 0 ) );

		SetThemeText();

		ShowThemePopup();
	}

	private void ShowThemePopup()
	{
		// VisitedOptions is set before the dialog is shown, so later visits skip it.
		if( Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features && !Singleton<GlobalGameVariables>.Instance.VisitedOptions && Singleton<StateManager>.Instance.PreviousState == StateManager.States.Start )
		{
			Singleton<GlobalGameVariables>.Instance.VisitedOptions = true;

			string message = Language.Get( "S_THEME_SWAPPING_TITLE" ) + "\n\n" + Language.Get( "S_THEME_SWAPPING_BODY" );

			Singleton<DialogManager>.Instance.DisplayDialog( DialogManager.DialogTypes.Confirm, message, Language.Get( "S_BUTTON_OK" ), string.Empty, null, null );
		}
	}

	private void SetThemeText()
	{
		// Any theme other than Halloween gets the classic text.
		if( Singleton<Holidays>.Instance.HolidayTheme != Holidays.HolidayThemes.Halloween )
		{
			ThemeText.text = Language.Get( "S_SWAP_THEME_CLASSIC" );
		}
		else
		{
			ThemeText.text = Language.Get( "S_SWAP_THEME_HALLOWEEN" );
		}
	}
}
