using UnityEngine;

/// <summary>
/// Controller that handles screen orientations in the game.
/// </summary>
public class ScreenController : MonoBehaviour
{
    //WE HAVE TO TO RESET OUR ORIENTATION TO AUTO-ROTATING LANDSCAPE EVERYTIME THE APPLICATION IS PAUSED
    //AND THEN RESTARTED THROUGH THE 'RECENT APPS' THING - THIS IS BECAUSE OUR CAMERA IS QUITE
    //CUSTOM AND IT TENDS TO BREAK IF OUR RESOLUTION CHANGES!!
    #region Events

    public static System.Action OnScreenReset;

    private void OnApplicationPause(bool isPaused)
    {
        //We set this when we're fully on resume
        if (isPaused)
            return;

        //IF WE'RE A MESS, RESET OUR SCREEN ORIENTATION
        //IT'LL LOOK SLIGHTLY DIFFERENT ON THE FIRST LEVEL THEN BUT
        //PROLLY NOT BAD ANYWHERE ELSE!
        bool NeedsReset = false;

        NeedsReset |= Screen.orientation != ScreenOrientation.AutoRotation;
        NeedsReset |= Screen.autorotateToPortrait == true; //IF EITHER OF THESE ARE TRUE THEN WE NEED TO RESET
        NeedsReset |= Screen.autorotateToPortraitUpsideDown == true;
        NeedsReset |= Screen.autorotateToLandscapeLeft == false; //IF EITHER OF THESE ARE FALSE THEN WE NEED TO RESET
        NeedsReset |= Screen.autorotateToLandscapeRight == false;

        if (NeedsReset)
        {
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.orientation = ScreenOrientation.AutoRotation;

            if (OnScreenReset != null)
                OnScreenReset.Invoke();

            Debug.Log("Resetting screen orientation");
        }
    }

    #endregion
}
