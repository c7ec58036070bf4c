/*
 * Confirms a share, then waits for SocialNetworking to report success or failure while a spinner
 * turns. Display subscribes to both share events and CloseDialog removes them, so every close goes
 * through CloseDialog. Running past TimeOutTime seconds, or losing network reachability, is
 * treated as failure. Outside the Game state, a confirm dialog then reports the outcome.
 */
using System;
using UnityEngine;

public class DialogSocial : Dialog
{
    public GameObject Spinner;
    public GameObject ShareButton;

    private bool mWaiting;
    private float mShareTime;

    public float TimeOutTime = 7;

    public override void Awake()
    {
        base.Awake();

        this.Spinner.SetActive(false);
        Vector3 p = this.Spinner.transform.localPosition;
        // Shifts the spinner right by half of mSizeDiff, a value from the base Dialog.
        p.x = this.Spinner.transform.localPosition.x + this.mSizeDiff / 2;
        this.Spinner.transform.localPosition = p;
    }

	public override void Display(string body, string yesButton, string noButton, Action onYes, Action onNo)
	{
        base.Display(body, yesButton, noButton, onYes, onNo);

        Singleton<SocialNetworking>.Instance.OnShareSuccessful += this.OnShareSuccessful;
        Singleton<SocialNetworking>.Instance.OnShareFailed += this.OnShareFailed;
	}

    /// <summary>
    /// Runs the caller's yes callback, then swaps both buttons for the spinner and starts the
    /// timeout clock.
    /// </summary>
    public override void OnYes()
    {
        if (mOnYes != null)
        {
            mOnYes();
        }

        this.mWaiting = true;
        // realtimeSinceStartup ignores Time.timeScale, so the timeout still advances while the
        // game is paused.
        this.mShareTime = Time.realtimeSinceStartup;
        this.CancelButton.SetActive(false);
        this.ShareButton.SetActive(false);
        this.Spinner.SetActive(true);
    }

    private void Update()
    {
        if (this.mWaiting)
        {
            // Half a turn per real second about the Z axis.
            this.Spinner.transform.Rotate(new Vector3(0, 0, 1), 180 * RealTime.deltaTime);

            if (Time.realtimeSinceStartup - this.mShareTime >= this.TimeOutTime || Application.internetReachability == NetworkReachability.NotReachable)
            {
                //something went wrong
                this.OnShareFailed();
            }
        }
    }

    /// <summary>
    /// Closing first also unsubscribes; the success message appears only outside gameplay.
    /// </summary>
    private void OnShareSuccessful()
    {
        this.CloseDialog();

        if (Singleton<StateManager>.Instance.State != StateManager.States.Game)
        {
            Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, Language.Get("S_SHARE_SUCCESS"), Language.Get("S_BUTTON_OK"), string.Empty, null, null);
        }
    }

    private void OnShareFailed()
    {
        this.CloseDialog();

        if (Singleton<StateManager>.Instance.State != StateManager.States.Game)
        {
            var message = string.Format("{0}\n\n{1}", Language.Get("S_SHARE_FAILED"), Language.Get("S_PLEASE_TRY_AGAIN"));
            Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, message, Language.Get("S_BUTTON_OK"), string.Empty, null, null);
        }
    }

    /// <summary>
    /// Unsubscribes before the base close so a later share result does not reach this dialog.
    /// </summary>
    protected override void CloseDialog()
    {
        Singleton<SocialNetworking>.Instance.OnShareSuccessful -= this.OnShareSuccessful;
        Singleton<SocialNetworking>.Instance.OnShareFailed -= this.OnShareFailed;

        base.CloseDialog();
    }
}
