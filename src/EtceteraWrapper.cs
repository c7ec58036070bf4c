/*
 * Static helpers for the Etcetera Android plugin that show a native alert, or show a web view when
 * the device has network reachability.
 */
using UnityEngine;

public class EtceteraWrapper : MonoBehaviour
{
	public static void ShowWebPage(string strURI, bool withControls = true)
	{
        if( Application.internetReachability == NetworkReachability.NotReachable )
        {
            // When offline, a localised alert with an empty message is shown instead of the page.
            ShowSystemDialog( Language.Get("S_NO_INTERNET"), string.Empty, Language.Get("S_BUTTON_OK") );
        }
        else
        {
            EtceteraAndroid.showWebView(strURI);
        }
	}

    public static void ShowSystemDialog( string title, string message, string buttonTitle )
    {
        EtceteraAndroid.showAlert( title, message, buttonTitle );
    }
}
