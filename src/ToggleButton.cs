/*
 * Holds an on/off flag stored in PlayerPrefs under "Toggle_" plus StateSaveID, loading it on the
 * first read and switching the target sprite to match.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
	bool mIsEnabled = true;
	public UISprite target;
	public string normalSprite;
	public string toggleSprite;
	
	public string StateSaveID = string.Empty;
	
	private bool mHasInitialised = false;
	
	public bool IsEnabled
	{
		get
		{
			if(!mHasInitialised)
			{
				// Set before the setter is used, because UpdateImage reads IsEnabled and would
				// otherwise load again; a missing key loads as on.
				mHasInitialised = true;
				
				if(PlayerPrefs.GetInt("Toggle_" + StateSaveID, 1) == 1)
				{
					IsEnabled = true;
				}
				else
				{
					IsEnabled = false;
				}
			}
			
			return mIsEnabled;
		}
		set
		{
			mIsEnabled = value;
			
			UpdateImage();
			
			if(mIsEnabled)
			{
				PlayerPrefs.SetInt("Toggle_" + StateSaveID, 1);
			}
			else
			{
				PlayerPrefs.SetInt("Toggle_" + StateSaveID, 0);
			}
		}
	}
	
	void UpdateImage()
	{
		if(target != null)
		{
			if(IsEnabled)
			{
				target.spriteName = normalSprite;
			}
			else
			{
				target.spriteName = toggleSprite;
			}
		}
	}
}
