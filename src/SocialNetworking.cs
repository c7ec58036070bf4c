/*
 * Routes social actions to two back ends. Login checks, logins and tweets go through the
 * AndroidSocialNetworking singleton, and Facebook posts go to the Prime31 Facebook instance with a
 * completion callback. Only the Facebook post path reports its outcome to listeners, through
 * OnShareSuccessful or OnShareFailed.
 */
using UnityEngine;
using com.sellalio;
using Prime31;


public class SocialNetworking : Singleton<SocialNetworking>
{
	public System.Action OnShareSuccessful;
	public System.Action OnShareFailed;
	public System.Action OnFacebookLoginSuccessful;
	public System.Action OnTwitterLoginSuccessful;
	
	public bool FacebookIsLoggedIn()
	{
		return Singleton<AndroidSocialNetworking>.Instance.FacebookIsSessionValid();
	}
	
	/// <summary>
	/// Asks for a login only when no valid session exists, so a call made while logged in only
	/// writes a log line.
	/// </summary>
	public void FacebookLogin()
	{
		if (!FacebookIsLoggedIn())
		{
			Debug.LogWarning("SocialNetworking:Facebook: Not currently logged attempting now...");
			Singleton<AndroidSocialNetworking>.Instance.FacebookLogin();
		}
		else
		{
			Debug.Log("SocialNetworking:Facebook: Already logged in");
		}
	}
	
	public void FacebookPostWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption)
	{
		Debug.Log("SocialNetworking:Facebook: Posting message: " + message);
		
		Facebook.instance.postMessageWithLinkAndLinkToImage(
			message, 
			link, 
			linkName, 
			linkToImage, 
			caption, 
			OnFacebookPostCompletion
		);
	}
	
	/// <summary>
	/// A non-empty error string means failure. A null or empty error counts as success even when
	/// obj is null, which is only logged.
	/// </summary>
	void OnFacebookPostCompletion(string error, object obj)
	{
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogWarning("Facebook: Graph request completion error: " + error);
			
			if (OnShareFailed != null)
			{
				OnShareFailed();	
			}
		}
		else
		{
			Debug.Log("SocialNetworking: Facebook: graph request successful");
			
			if (obj != null)
			{
				Prime31.Utils.logObject(obj);
			}
			else
			{
				Debug.Log("OnFacebookPostCompletion: obj was null");	
			}
			
			if (OnShareSuccessful != null)
			{
				OnShareSuccessful();	
			}
		}
	}
	
	public bool TwitterIsLoggedIn()
	{
		return Singleton<AndroidSocialNetworking>.Instance.TwitterIsLoggedIn();
	}
	
	public void TwitterLogin()
	{		
		if (!TwitterIsLoggedIn())
		{
			Debug.LogWarning("SocialNetworking:Twitter: Not currently logged, attempting now...");
			Singleton<AndroidSocialNetworking>.Instance.TwitterLogin();
		}
		else
		{
			Debug.Log("SocialNetworking:Twitter: Already logged in");
		}
	}
	
	/// <summary>
	/// Forwards the status as it is given; no share event fires for tweets here.
	/// </summary>
	public void TwitterPostStatusUpdate(string status)
	{
		Debug.Log("SocialNetworking:Twitter: Posting status: " + status);
		Singleton<AndroidSocialNetworking>.Instance.TwitterPostStatusUpdate(status);
	}
}
