/*
 * Wraps the Prime31 Facebook and Twitter Android plugins for the SocialNetworking singleton. Start
 * subscribes to their login and request events and initialises both plugins, Twitter with the key,
 * secret and callback scheme from AppSettings. OnDestroy detaches the same handlers. Public
 * methods start logins, check Facebook permissions or post a tweet. The callbacks pass login
 * successes and Twitter post outcomes to SocialNetworking's actions when those are set; login
 * failures are only logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class AndroidSocialNetworking : Singleton<AndroidSocialNetworking>
{
    /// <summary>
    /// The publish permission requested at login and checked afterwards; every entry here must
    /// appear in the session's permission list.
    /// </summary>
    private string[] RequestedFacebookPermissions = new string[] { "publish_actions" };

    private void Start()
    {
        FacebookManager.sessionOpenedEvent  += OnFacebookSessionOpened;
        FacebookManager.loginFailedEvent    += OnFacebookLoginFailed;
        FacebookAndroid.init( true );

        TwitterManager.loginSucceededEvent              += OnTwitterLoginSucceeded;
        TwitterManager.loginFailedEvent                 += OnTwitterLoginFailed;
        TwitterManager.requestDidFinishEvent            += OnTwitterRequestDidFinishEvent;
        TwitterManager.requestDidFailEvent              += OnTwitterRequestDidFailEvent;
        TwitterAndroid.init(Singleton<AppSettings>.Instance.Data.TwitterKey, Singleton<AppSettings>.Instance.Data.TwitterSecret, Singleton<AppSettings>.Instance.Data.TwitterCallbackUrlScheme);
    }

    private void OnDestroy()
    {
        FacebookManager.sessionOpenedEvent      -= OnFacebookSessionOpened;
        FacebookManager.loginFailedEvent        -= OnFacebookLoginFailed;

        TwitterManager.loginSucceededEvent              -= OnTwitterLoginSucceeded;
        TwitterManager.loginFailedEvent                 -= OnTwitterLoginFailed;
        TwitterManager.requestDidFinishEvent            -= OnTwitterRequestDidFinishEvent;
        TwitterManager.requestDidFailEvent              -= OnTwitterRequestDidFailEvent;
    }

    /////////////////////////////////////////////////////
    // Facebook social implementation:
    //  - Login
    //  - Post
    /////////////////////////////////////////////////////
    /// <summary>
    /// Logs the user into Facebook using the predefined specification of application features they can publish to.
    /// </summary>
    public void FacebookLogin()
    {	
        // The session-opened event from this login drives OnFacebookSessionOpened, and a failure
        // goes to OnFacebookLoginFailed.
        FacebookAndroid.loginWithPublishPermissions( RequestedFacebookPermissions );
    }

    /// <summary>
    /// Returns true is there is a logged in user
    /// </summary>
    public bool FacebookIsSessionValid()
    {
        return FacebookAndroid.isSessionValid();
    }
    
    /// <summary>
    /// Ensure the currently loggin in user appears to the application contains the required permissions to publish user content.
    /// https://developers.facebook.com/docs/facebook-login/permissions
    /// </summary>
    public void FacebookCheckForRequiredPermissions()
    {
        Debug.Log("SocialNetworking:Facebook: Checking for required permissions");
        
        var currentPermissions = FacebookAndroid.getSessionPermissions();
        
        // A missing or empty list returns without re-authorising, so no permissions are requested
        // in that case.
        if( currentPermissions == null || currentPermissions.Count <= 0)
        {
            Debug.LogWarning("SocialNetworking:Facebook: Empty or null session permissions list");
            
            return;
        }
        
        // The plugin's entries are converted with 'as', so any entry that is not a string becomes
        // null and can never match a required permission.
        var permissions = new List<string>(currentPermissions.Count);
        for (int i=0, len=currentPermissions.Count; i < len; i++)
            permissions.Add(currentPermissions[i] as string);
        
        var foundAllRequiredPermissions = true;
        for( int i=0, len=RequestedFacebookPermissions.Length; i < len; i++ )
        {
            Debug.Log( string.Format("currentPermissions[{0}] = {1}", i, permissions[i]) );
            
            // Every required permission is checked, and a single missing one is enough to trigger
            // re-authorisation below.
            if( !permissions.Contains(RequestedFacebookPermissions[i]) )
                foundAllRequiredPermissions = false;
        }
        
        if( !foundAllRequiredPermissions )
        {
            Debug.LogWarning("SocialNetworking:Facebook: Unable to find the required permissions, reauthorising...");
            // Requests the whole required set again, with EVERYONE as the default audience for
            // published content.
            FacebookAndroid.reauthorizeWithPublishPermissions( RequestedFacebookPermissions, FacebookSessionDefaultAudience.EVERYONE );
        }
        else
        {
            Debug.Log("SocialNetworking:Facebook: Found required permissions");
        }
    }
    
    private void OnFacebookSessionOpened()
    {
        Debug.Log("SocialNetworking:Facebook: Logged in");
        // Each SocialNetworking action is optional and is invoked only when a handler has been
        // assigned.
        if( Singleton<SocialNetworking>.Instance.OnFacebookLoginSuccessful != null )
            Singleton<SocialNetworking>.Instance.OnFacebookLoginSuccessful();
    }
    
    private void OnFacebookLoginFailed( P31Error error )
    {
        // Only logged; SocialNetworking receives no callback for a failed Facebook login.
        Debug.Log("SocialNetworking:Facebook: Login failed, error: "+error);
    }

    /////////////////////////////////////////////////////
    // Twitter social implementation:
    //  - Login
    //  - Post
    /////////////////////////////////////////////////////
    /// <summary>
    /// Log the user into twitter using OAuth.
    /// </summary>
    public void TwitterLogin()
    {
        // The result arrives through OnTwitterLoginSucceeded or OnTwitterLoginFailed rather than
        // as a return value.
        TwitterAndroid.showLoginDialog(true);
    }

    public bool TwitterIsLoggedIn()
    {
        return TwitterAndroid.isLoggedIn();
    }

    private void OnTwitterLoginSucceeded(string screenName)
    {
        Debug.Log("SocialNetworking:Twitter: Logged in user: "+screenName);
        
        if( Singleton<SocialNetworking>.Instance.OnTwitterLoginSuccessful != null )
            Singleton<SocialNetworking>.Instance.OnTwitterLoginSuccessful();
    }

    private void OnTwitterLoginFailed( string error )
    {
        // As with Facebook, a failed Twitter login raises no SocialNetworking callback.
        Debug.Log("SocialNetworking: Twitter login failed: "+error);
    }
    
    public void TwitterPostStatusUpdate( string status )
    {
        // The outcome comes back later through the request events handled below, not from this
        // call.
        TwitterAndroid.postStatusUpdate( status );
    }
    
    private void OnTwitterRequestDidFinishEvent( object result )
    {
        // A finished request with a null result is ignored completely: neither share success nor
        // share failure is reported.
        if( result != null )
        {
            Debug.Log("SocialNetworking:Twitter: Post successful");
            Prime31.Utils.logObject( result );
            
            // Success is inferred from any finished request event that carries a result; the event
            // is not matched to a particular post.
            if( Singleton<SocialNetworking>.Instance.OnShareSuccessful != null )
                Singleton<SocialNetworking>.Instance.OnShareSuccessful();
        }
    }

    private void OnTwitterRequestDidFailEvent( string error )
    {
        Debug.LogWarning("SocialNetworking:Twitter: Post failed: "+error);
        
        if( Singleton<SocialNetworking>.Instance.OnShareFailed != null )
            Singleton<SocialNetworking>.Instance.OnShareFailed();
    }
}
