/*
 * Shows a start-up screen with device and build details, then gates entry to the Boot scene. Awake
 * starts a coroutine that probes an internal server; OnGUI draws the screen and, when Login is
 * pressed, sets a flag that Update consumes on its next run. If the probe succeeded, Update calls
 * Proceed straight away; otherwise it starts a coroutine that posts the typed username and
 * password to a remote verification endpoint and either proceeds on a VALID reply or stores a
 * message for OnGUI to show. Both coroutines are started by name so Proceed can stop them by name
 * before loading the scene.
 */
using UnityEngine;
using System.Collections;

public class BuildSecurity : MonoBehaviour
{
    private const string kAppSpotURL                = "https://build-verify.example/buildSecurity";
    private const string kInternalServerIP          = "http://172.31.27.11";
    private const float kInternalServerReachedTimeout    = 2;
    /// <summary>
    /// Exact reply bodies from the verification endpoint; ValidateLoginDetails matches the whole
    /// response text against these case-sensitively.
    /// </summary>
    private const string kLoginResultValid          = "VALID";
    private const string kLoginResultInvalid        = "INVALID";
    private const string kLoginResultInvalidUsername = "INVALID_USERNAME";
    private const string kLoginResultInvalidPassword = "INVALID_PASSWORD";

    /// <summary>
    /// Base height in pixels of one layout step; Step scales it by 1.5 on retina HD devices.
    /// </summary>
    private const float  kGUIContentHeight = 20.0f;

    /// <summary>
    /// True only while the login request is in flight; DrawLogin swaps the Login button for an
    /// inert placeholder during that time, so the button cannot queue a second request.
    /// </summary>
    private bool mIsValidatingUser = false;
    /// <summary>
    /// Set from OnGUI when Login is pressed and cleared by Update, which acts on it once per press.
    /// </summary>
    private bool mAttemptLogin = false;
    private bool mHasAttemptedLoginOnceOrMore = false;
    /// <summary>
    /// Written only by PingInternalServer; until the probe answers it stays false, so the
    /// credential fields are shown and a Login press goes to remote validation.
    /// </summary>
    private bool mInternalServerReached = false;

    public BuildInfo BuildInformation;

    private string mUsername = string.Empty;
    private string mPassword = string.Empty;
    private string mLoginResult = string.Empty;
    private string mDeviceAspectRatio;

    private GUIStyle mGUIStyle = new GUIStyle();

    //--------------------------------------------------------------
	//--------------------------------------------------------------
	private void Awake()
    {
        // Larger font on retina HD devices, 30 against 16.
        mGUIStyle.fontSize = GARREZAUtils.IsRetinaHdDevice() ? 30 : 16;
        mGUIStyle.normal.textColor = Color.white;

        // Computed once and cached, since AspectRatioAsString loops on each read and OnGUI runs
        // several times per frame.
        mDeviceAspectRatio = DeviceInfo.AspectRatioAsString;

        // Started with the string overload so Proceed can stop it with StopCoroutine by name.
        StartCoroutine( "PingInternalServer" );
	}

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private void Update()
    {
        if( mAttemptLogin )
        {
            // Cleared before acting so one press triggers exactly one attempt.
            mAttemptLogin = false;
            if( mInternalServerReached )
            {
                Proceed();
            }
            else
            {
                // Started by name for the same reason as the probe; it spans frames while the
                // request is pending.
                StartCoroutine( "ValidateLoginDetails" );
            }
        }
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private IEnumerator PingInternalServer()
    {
        // Waits one second before sending the probe request.
        yield return new WaitForSeconds( 1 );
        WWW www = new WWW( kInternalServerIP );
        yield return www;
        // Any non-empty error, such as a failed connection, counts as not reached; a null or empty
        // error counts as reached.
        if( !string.IsNullOrEmpty( www.error ) )
        {
            mInternalServerReached = false;
            Debug.Log( "BuildSecurity: Internal server not reached" );
        }
        else
        {
            mInternalServerReached = true;
            Debug.Log( "BuildSecurity: Internal server reached" );
        }
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private IEnumerator ValidateLoginDetails()
    {
        mHasAttemptedLoginOnceOrMore = true;
        // Cleared so the previous attempt's message is not shown while the new request runs.
        mLoginResult = string.Empty;

        WWWForm form = new WWWForm();
        form.AddField( "username", mUsername );
        form.AddField( "password", mPassword );

        // Set just before sending and cleared once the response arrives, bracketing the in-flight
        // period that DrawLogin reacts to.
        mIsValidatingUser = true;
        WWW loginCheck = new WWW( kAppSpotURL, form );
        yield return loginCheck;
        mIsValidatingUser = false;

        // Request failures surface here and are shown to the user with the error text.
        if( loginCheck.error != null )
        {
            Debug.LogWarning( "BuildSecurity: " + loginCheck.error );
            mLoginResult = "Login Attempt Result: The server experienced a problem: " + loginCheck.error;
        }
        else
        {
            Debug.Log( "BuildSecurity: User validation result: " + loginCheck.text );
            // A reply matching none of the cases leaves mLoginResult empty, so an empty label is
            // drawn.
            switch( loginCheck.text )
            {
                case kLoginResultValid:
                {
                    Debug.Log( "BuildSecurity: User details are valid" );
                    Proceed();
                    break;
                }
                case kLoginResultInvalid:
                {
                    Debug.Log( "BuildSecurity: User details are empty" );
                    mLoginResult = "Login Attempt Result: User details are empty";
                    break;
                }
                case kLoginResultInvalidUsername:
                {
                    Debug.Log( "BuildSecurity: Username doesn't exist" );
                    mLoginResult = "Login Attempt Result: Username doesn't exist";
                    break;
                }
                case kLoginResultInvalidPassword:
                {
                    Debug.Log( "BuildSecurity: Password doesn't match" );
                    mLoginResult = "Login Attempt Result: Password doesn't match";
                    break;
                }
            }
        }
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private void Proceed()
    {
        // Stopping by name works here because both coroutines were started with the string
        // overload.
        StopCoroutine( "PingInternalServer" );
        StopCoroutine( "ValidateLoginDetails" );

        Debug.Log( "Proceeding to the game" );
        // Loading Boot replaces the current scene, which destroys this component unless its object
        // was kept with DontDestroyOnLoad.
        Application.LoadLevel( "Boot" );
    }
    //--------------------------------------------------------------------
	//--------------------------------------------------------------------
	private void OnGUI()
    {
        // Unity calls OnGUI once or more per frame for layout, repaint and input events, so the
        // GUILayout calls must come in the same order on every call for the layout pass to match.
        DrawDeviceInfo();
        Step();
        DrawBuildInfo();
        Step();
        DrawInternalServerCheck();
        Step();
        DrawLogin();
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private void DrawDeviceInfo()
    {
        GUILayout.Label( string.Format( "Device: {0} - {1}", DeviceInfo.DeviceName, DeviceInfo.DeviceModel ), mGUIStyle );
        Step();

        // The resolution floats print as whole numbers with group separators, e.g. 1,920x1,080
        // under an English culture.
        GUILayout.Label( string.Format( "Screen: {0:N0}x{1:N0} ({2:N4})",
                                        DeviceInfo.ScreenResolution.x,
                                        DeviceInfo.ScreenResolution.y,
                                        mDeviceAspectRatio ), mGUIStyle );
        Step();

        GUILayout.Label( string.Format( "Memory: {0:N0}MB", DeviceInfo.SystemMemorySize ), mGUIStyle );
        Step();
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private void DrawBuildInfo()
    {
        // A Unity object converts to false when unassigned or destroyed, so the build section is
        // skipped if no BuildInfo is linked.
        if( BuildInformation )
        {
            GUILayout.Label( string.Format( "Build Configuration: {0}", BuildInformation.Configuration ), mGUIStyle );
            Step();

            GUILayout.Label( string.Format( "Build Version: {0}", BuildInformation.Version ), mGUIStyle );
            Step();

            GUILayout.Label( string.Format( "Build Date: {0}", BuildInformation.Date ), mGUIStyle );
            Step();
        }
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private void DrawInternalServerCheck()
    {
        GUILayout.Label( string.Format( "Internal Server Reached? {0}", mInternalServerReached ? "Yes" : "No" ), mGUIStyle );
        Step();
    }

    //--------------------------------------------------------------
    //--------------------------------------------------------------
    private void DrawLogin()
    {
        // Credential fields appear only when the internal server was not reached; otherwise the
        // Login button alone sends Update straight to Proceed.
        if( !mInternalServerReached )
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label( "Username:", mGUIStyle );
            mUsername = GUILayout.TextField( mUsername, GUILayout.Height( 50 ) );
            GUILayout.EndHorizontal();
            Step();

            GUILayout.BeginHorizontal();
            GUILayout.Label( "Password:", mGUIStyle );
            // Masks input with '*'; indexing the string yields the char that this overload takes.
            mPassword = GUILayout.PasswordField( mPassword, "*"[0], GUILayout.Height( 50 ) );
            GUILayout.EndHorizontal();
            Step( 2 );
        }

        if( !mIsValidatingUser )
        {
            // OR-assignment keeps a press seen in one OnGUI event from being overwritten by false
            // in a later event of the same frame.
            mAttemptLogin |= GUILayout.Button( "Login", GUILayout.Height( 100 ) );
        }
        else
        {
            // Its return value is ignored, so presses do nothing while validating.
            GUILayout.Button( "Validating details...", GUILayout.Height( 100 ) );
        }
        
        Step( 2 );

        // Hidden until the first attempt, then shows the latest message, which stays empty while a
        // request is pending.
        if( mHasAttemptedLoginOnceOrMore )
        {
            GUILayout.Label( mLoginResult, mGUIStyle );
        }
    }

    //---

    
    private void Step()
    {
        Step( 1 );
    }
    private void Step( int count )
    {
        // Spacing is step height times count, e.g. Step(2) on a retina HD device gives 1.5 × 20 ×
        // 2 = 60 pixels, and Step() elsewhere gives 20.
        GUILayout.Space( ( GARREZAUtils.IsRetinaHdDevice() ? 1.5f : 1.0f ) * kGUIContentHeight * count );
    }
}
