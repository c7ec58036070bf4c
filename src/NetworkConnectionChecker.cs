using System;
using UnityEngine;


/// <summary>
/// Record network connection changes.
/// </summary>
public class NetworkConnectionChecker
{
	// store whether we had a network connection last check, our default value will ensure we
	// fire of a network connection established event on start if we see one
	public static bool mHadConnectionLastCheck = true;

	// callback to be fired when we detect a connection changed from false to true
	public static Action NetworkConnectionReestablished;

	// the last falue of RealTime.time that we run our check at 
	private static float mLastCheckTime = 0f;


	/// <summary>
	/// Reset the stored check state.
	/// </summary>
	void OnDestroy()
	{
		// reset our variables
		mHadConnectionLastCheck = true;
		mLastCheckTime = 0;
	}


	/// <summary>
	/// Check if we have a network connection.
	/// </summary>
	public static void Check()
	{
		// check at most every 10 seconds
		if (RealTime.time - mLastCheckTime > 10f)
		{
			// update to reflect the current check time
			mLastCheckTime = RealTime.time;

			// check if we have a connection to the internet
			bool connectedToInternetThisCheck = Application.internetReachability != NetworkReachability.NotReachable;

			// if the connection has come back since the last check
			if (mHadConnectionLastCheck == false && connectedToInternetThisCheck == true)
			{
				// notify the client if they are listening
				if (NetworkConnectionReestablished != null)
				{
					NetworkConnectionReestablished();
				}
			}

			// store the results of this check to determine if this is a connection change
			mHadConnectionLastCheck = connectedToInternetThisCheck;
		}
	}
}
