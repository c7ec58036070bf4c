/*
 * Creates one modal dialog at a time from the prefab fields above, as a child of this object. Both
 * display methods call Setup first, which sets DialogActive, turns on InputBlocker and works out
 * AspectScaling on first use. A request made while DialogActive is true returns null and spawns
 * nothing.
 */
using System;
using UnityEngine;

public class DialogManager : Singleton<DialogManager>
{
	public GameObject ConfirmDialog; 
	public GameObject ConfirmDialogLarge; 
	public GameObject YesNoDialog;
	public GameObject CharityDialog;
	public GameObject CharityDialogWP8;
	public GameObject CharityDialogMetro;
	public GameObject SocialDialog;
	public GameObject IAPDialog;
	public GameObject TrialOverDialog;
	public GameObject NoButtonDialog;
	public GameObject QuestDialog;

	public enum DialogTypes
	{
		Confirm,
		ConfirmLarge,
		YesNo,
		Charity,
		CharityWP8,
		CharityMetro,
		Social,
		IAP,
		TrialOver,
		NoButtons,
		Quest
	};

	/// <summary>
	/// Only Setup writes this in this class, and it sets it true; while it is true both display
	/// methods refuse new dialogs.
	/// </summary>
	public bool DialogActive;
	public Dialog ActiveDialog;
	public GameObject InputBlocker;
	/// <summary>
	/// Screen aspect divided by 16:9, so a 16:9 screen gives 1.0 and a 4:3 screen gives 1.333 /
	/// 1.778 = 0.75.
	/// </summary>
	public float AspectScaling;
	
	public override void Awake()
	{
		base.Awake();
		InputBlocker.SetActive(false);
	}

	/// <summary>
	/// Empty button labels and null callbacks are passed unchanged to Dialog.Display, which decides
	/// how to treat them.
	/// </summary>
	public Dialog DisplayDialog(DialogTypes dialogType, string body, string yesButton = "", string noButton = "", Action onYes = null, Action onNo = null)
	{
		// Return if a Dialog is already opened
		if (DialogActive)
		{
			return null;
		}

		// Setup runs before spawning, so input is already blocked even when null is returned
		// below.
		Setup();
		GameObject dialog = null;

		switch (dialogType)
		{
			case DialogTypes.Confirm:
				// AddChild parents the copy under this object and reuses the prefab's own local
				// position.
				dialog = NGUITools.AddChild(gameObject, ConfirmDialog, ConfirmDialog.transform.localPosition);
				break;
			case DialogTypes.ConfirmLarge:
				dialog = NGUITools.AddChild(gameObject, ConfirmDialogLarge, ConfirmDialogLarge.transform.localPosition);
				break;
			case DialogTypes.YesNo:
				dialog = NGUITools.AddChild(gameObject, YesNoDialog, YesNoDialog.transform.localPosition);
				break;
			case DialogTypes.Charity:
				dialog = NGUITools.AddChild(gameObject, CharityDialog, CharityDialog.transform.localPosition);
				break;
			case DialogTypes.Social:
				dialog = NGUITools.AddChild(gameObject, SocialDialog, SocialDialog.transform.localPosition);
				break;
			case DialogTypes.IAP:
				dialog = NGUITools.AddChild(gameObject, IAPDialog, IAPDialog.transform.localPosition);
				break;
			case DialogTypes.TrialOver:
				dialog = NGUITools.AddChild(gameObject, TrialOverDialog, TrialOverDialog.transform.localPosition);
				break;
			case DialogTypes.NoButtons:
				dialog = NGUITools.AddChild(gameObject, NoButtonDialog, NoButtonDialog.transform.localPosition);
				break;
			case DialogTypes.Quest:
				dialog = NGUITools.AddChild(gameObject, QuestDialog, QuestDialog.transform.localPosition);
				break;
		}

		// ActiveDialog is overwritten here even when the spawned prefab has no Dialog component.
		ActiveDialog = dialog.GetComponent<Dialog>();
		if (ActiveDialog != null)
		{
			ActiveDialog.Display(body, yesButton, noButton, onYes, onNo);
			return ActiveDialog;
		}
		
		return null;
	}

	public DialogCharity DisplayCharityDialog()
	{
		// Return if a Dialog is already opened
		if (DialogActive)
		{
			return null;
		}

		Setup();
		// The thanks text and the body text are joined with a blank line between them.
		string body = Language.Get("S_CHARITY_POPUP_THANKS") + "\n\n" + Language.Get("S_CHARITY_POPUP_BODY");
		GameObject dialog = NGUITools.AddChild(gameObject, CharityDialog, CharityDialog.transform.localPosition);
		DialogCharity charityDialog = dialog.GetComponent<DialogCharity>();
		ActiveDialog = charityDialog;

		if (charityDialog != null)
		{
			charityDialog.Display(body);
			return charityDialog;
		}
		
		return null;
	}
	
	private void Setup()
	{
		// Scale the dialog based on resolution
		if(AspectScaling <= 0)
		{
			SetAspectScaling();
		}
		
		// Lock input
		DialogActive = true;
		InputBlocker.SetActive(true);
	}
	

	
	//Resize the Dialog based on Resolution
    public void SetAspectScaling() 
		{
             AspectScaling =  (Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width / Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height) / (16.0f/9.0f);
		}
    
    /// <summary>
    /// Hides the blocker only; DialogActive keeps its current value.
    /// </summary>
    public void ClearInputBlocker()
    {
       InputBlocker.SetActive(false);
	}
}
