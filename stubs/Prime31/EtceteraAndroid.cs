// Stand-in for Prime31's Etcetera plugin on Android, EtceteraAndroid (plain stand-in, not the vendor's code):
// the web view and the alert print what they would show. Callers use no answer from them.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showWebView(string url)
	{
		Debug.Log("Etcetera: web view: " + url);
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		Debug.Log("Etcetera: alert: " + title + (string.IsNullOrEmpty(message) ? "" : " | " + message) + " [" + positiveButton + "]");
	}
}
