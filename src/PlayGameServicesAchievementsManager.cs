/*
 * Signs the player in to Google Play Game Services, keeps the loaded achievement list as local
 * state, and turns game reports into queued unlock and step-increment requests. Start subscribes
 * to the plugin's events and authenticates. The first success starts a timer that runs
 * CheckForDataToSend every two seconds, draining both queues at five requests per tick. Report
 * methods compare against the loaded list so only real changes are queued, and failed unlocks come
 * back through an event and are queued again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayGameServicesAchievementsManager : Singleton<PlayGameServicesAchievementsManager>
{
    /// <summary>
    /// Shared budget per tick for unlock and increment calls together.
    /// </summary>
    private const int kMaxRequests = 5;

    /// <summary>
    /// Null until the first successful data reload; both Report methods do nothing while it is
    /// null.
    /// </summary>
    private List<GPGAchievementMetadata> mAchievements;
    private List<string> mAchievementsToUnlock = new List<string>();
    /// <summary>
    /// Holds at most one entry per ID, and the front is sent first.
    /// </summary>
    private List<AchievementIncrement> mAchievementsToIncrement = new List<AchievementIncrement>();

    private bool mPlayerIsAuthenticated;
    private bool mHasStartedDataCheck;
    private bool mHaveAchievementsBeenResentOnBoot;

    /// <summary>
    /// Value grows as later reports for the same ID are merged into the entry.
    /// </summary>
    private class AchievementIncrement
    {
        public string ID;
        public int Value;

        public AchievementIncrement(string id, int value)
        {
            ID    = id;
            Value = value;
        }
    }

    void Start()
    {
        Debug.Log("PlayGameServices is initialising");

        // listen for events
        GPGManager.authenticationSucceededEvent += OnAuthenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += OnAuthenticationFailedEvent;
        GPGManager.reloadDataForKeySucceededEvent += OnReloadDataForKeySucceededEvent;
        GPGManager.reloadDataForKeyFailedEvent += OnReloadDataForKeyFailedEvent;
        GPGManager.unlockAchievementFailedEvent += OnUnlockAchievementFailedEvent;

        // Attempt to log in
        PlayGameServices.authenticate();
    }

    /// <summary>
    /// The plugin events are static, so without these removals a destroyed manager would still
    /// receive callbacks.
    /// </summary>
    void OnDestroy()
    {
        GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= OnAuthenticationFailedEvent;
        GPGManager.reloadDataForKeySucceededEvent -= OnReloadDataForKeySucceededEvent;
        GPGManager.reloadDataForKeyFailedEvent -= OnReloadDataForKeyFailedEvent;
        GPGManager.unlockAchievementFailedEvent -= OnUnlockAchievementFailedEvent;
    }

    void OnAuthenticationSucceededEvent( string param )
    {
        Debug.Log( "PlayGameServices authentication successful: " + param );
        mPlayerIsAuthenticated = true;

        Debug.Log( "PlayGameServices: Reloading achievement and leaderboard data" );
        PlayGameServices.reloadAchievementAndLeaderboardData();

        // Stops a second repeating timer from starting when authentication succeeds again.
        // CheckForDataToSend is found by name, so renaming it silently stops all sending.
        if( !mHasStartedDataCheck )
        {
            mHasStartedDataCheck = true;
            InvokeRepeating( "CheckForDataToSend", 1.0f, 2.0f );
        }
    }

    public void LoginIfRequired()
    {
        if( !mPlayerIsAuthenticated )
        {
            PlayGameServices.authenticate();
        }
    }

    public void Reconnect()
    {
        PlayGameServices.attemptSilentAuthentication();
    }
    
    void OnAuthenticationFailedEvent( string error )
    {
        Debug.Log( "PlayGameServices authentication failed: " + error );
        mPlayerIsAuthenticated = false;
    }

    void OnReloadDataForKeySucceededEvent( string key )
    {
        Debug.Log( "PlayGameServices: Data reloaded successfully. Key: " + key );
        Debug.Log( "PlayGameServices: Getting achievement metadata" );

        // get all achievement data
        mAchievements = PlayGameServices.getAllAchievementMetadata();

        Debug.Log( "PlayGameServices: Listing achievements:" );
        foreach( var achievement in mAchievements )
        {
            // On the first load only, each achievement with steps gets a zero-value increment
            // queued at the front; isForced is what lets the zero value pass the empty check.
            if( !mHaveAchievementsBeenResentOnBoot && achievement.numberOfSteps > 0 )
            {
                CacheAchievementIncrementation( achievement.achievementId, 0, true, true );
            }
        }

        mHaveAchievementsBeenResentOnBoot = true;
    }
    
    void OnReloadDataForKeyFailedEvent( string key )
    {
        Debug.Log( "PlayGameServices: Failed to reload the data. Key: " + key );
    }

    void OnUnlockAchievementFailedEvent( string id, string error )
    {
        if( !string.IsNullOrEmpty( error ) )
        {
            Debug.Log( "PGS: Achievement unlock failed, error: " + error );
        }
        // Requeues the ID so a later tick sends the unlock again; duplicates are dropped there.
        CacheAchievementUnlock( id );
    }

    private void CacheAchievementUnlock( string id )
    {
        // An unlock supersedes pending step increments for the same ID, so those are dropped
        // first.
        ClearAnyEntriesFromIncrementCacheForID( id );
        for( int i = 0, c = mAchievementsToUnlock.Count; i < c; ++i )
        {
            if( mAchievementsToUnlock[i] == id )
            {
                // Already exists
                return;
            }
        }

        // Doesn't exist, let's cache
        mAchievementsToUnlock.Add( id );
    }

    private void ClearAnyEntriesFromIncrementCacheForID( string id )
    {
        // Walks backwards so RemoveAt does not shift unvisited entries.
        for( int i = mAchievementsToIncrement.Count - 1; i >= 0; --i )
        {
            if( mAchievementsToIncrement[i].ID == id )
            {
                mAchievementsToIncrement.RemoveAt( i );
            }
        }
    }

    private void CheckForDataToSend()
    {
        // Unlocks take the budget first and increments get what is left. With 3 unlocks and 4
        // increments queued, a tick sends all 3 unlocks and 2 increments, leaving 2 increments for
        // the next tick.
        int numRequestsMade = 0;
        int remainingRequests = kMaxRequests;
        int numMadeTotal = 0;

        // Unlock outstanding achievements
        for( int i = 0, c = mAchievementsToUnlock.Count; i < c && numRequestsMade < remainingRequests; ++i )
        {
            PlayGameServices.unlockAchievement( mAchievementsToUnlock[i], true );
            ++numRequestsMade;
            ++numMadeTotal;
        }

        // The loop always sends from index 0 in order, so removing the first numRequestsMade
        // entries drops exactly the ones sent.
        mAchievementsToUnlock.RemoveRange( 0, numRequestsMade );

        remainingRequests = Mathf.Clamp( remainingRequests - numRequestsMade, 0, Int32.MaxValue );
        numRequestsMade = 0;

        // Increment outstanding achievements
        for( int i = 0, c = mAchievementsToIncrement.Count; i < c && numRequestsMade < remainingRequests; ++i )
        {
            PlayGameServices.incrementAchievement( mAchievementsToIncrement[i].ID, mAchievementsToIncrement[i].Value );
            ++numRequestsMade;
            ++numMadeTotal;
        }

        mAchievementsToIncrement.RemoveRange( 0, numRequestsMade );
    }

    private void CacheAchievementIncrementation( string id, int value, bool wasJustCompleted )
    {
        CacheAchievementIncrementation( id, value, wasJustCompleted, false );
    }

    /// <summary>
    /// Merges into an existing entry by adding value, and wasJustCompleted moves the entry, new or
    /// merged, to the front. Example: queue [A:2, B:1] and a call for B with 3 and true gives [B:4,
    /// A:2].
    /// </summary>
    private void CacheAchievementIncrementation( string id, int value, bool wasJustCompleted, bool isForced )
    {
        // Zero or negative values are ignored unless forced, so only the boot resend queues
        // zero-value entries.
        if( value <= 0 && !isForced )
        {
            // Nothing to add
            return;
        }

        for( int i = 0, c = mAchievementsToIncrement.Count; i < c; ++i )
        {
            if( mAchievementsToIncrement[i].ID == id )
            {
                // Already cached, just bump it up
                mAchievementsToIncrement[i].Value += value;

                // Move to front of queue if just completed - still not guaranteed to send though
                if( wasJustCompleted )
                {
                    AchievementIncrement increment = mAchievementsToIncrement[i];
                    mAchievementsToIncrement.RemoveAt( i );
                    mAchievementsToIncrement.Insert( 0, increment );
                }
                return;
            }
        }

        // Doesn't already exist, let's store the new entry
        if( wasJustCompleted )
        {
            // Add to front of queue
            mAchievementsToIncrement.Insert( 0, new AchievementIncrement( id, value ) );
        }
        else
        {
            // Add to end of queue
            mAchievementsToIncrement.Add( new AchievementIncrement( id, value ) );
        }
    }

    /// <summary>
    /// Queues an unlock only when the ID is in the loaded list and its progress is below 1.0.
    /// Unknown IDs, an unloaded list or a finished achievement leave wasJustCompleted false, and
    /// unlike ReportProgress it does not check sign-in. Local progress is not updated, so repeat
    /// calls before a reload rely on the unlock queue's duplicate check.
    /// </summary>
    public void ReportCompleted( string achievementID, out bool wasJustCompleted )
    {
        wasJustCompleted = false;

        // Early out if the achievement isn't valid
        if( mAchievements != null )
        {
            for( int i = 0, c = mAchievements.Count; i < c; ++i )
            {
                if( mAchievements[i].achievementId == achievementID )
                {
                    if( mAchievements[i].progress < 1.0 )
                    {
                        CacheAchievementUnlock( achievementID );
                        wasJustCompleted = true;
                    }
                    return;
                }
            }
        }
    }
    
    /// <summary>
    /// numberOfSteps is the total reached, not a delta. It is floored, and only the part above the
    /// last known completedSteps is queued. Example: completedSteps 3 of 10 and numberOfSteps 10.7
    /// give statSteps 10, an increment of 7, wasJustCompleted true and local completedSteps 10, so
    /// repeating the same call queues nothing.
    /// </summary>
    public void ReportProgress( string achievementID, float numberOfSteps, out bool wasJustCompleted )
    {
        wasJustCompleted = false;

        // Early out if the achievement isn't valid
        if( !mPlayerIsAuthenticated || mAchievements == null || numberOfSteps <= 0 )
        {
            return;
        }

        Debug.Log( "PlayGameServices: Passing data to PPU for achievement ID: " + achievementID + " with number of steps " + numberOfSteps );

        for( int i = 0, c = mAchievements.Count; i < c; ++i )
        {
            if( mAchievements[i].achievementId == achievementID )
            {
                int currentSteps = mAchievements[i].completedSteps;
                int maxSteps = mAchievements[i].numberOfSteps;
                int statSteps = Mathf.FloorToInt( numberOfSteps );
                if( statSteps > currentSteps )
                {
                    wasJustCompleted = statSteps >= maxSteps && currentSteps < maxSteps;
                    mAchievements[i].completedSteps = Mathf.Clamp( statSteps, 0, maxSteps );
                    int numToIncrement = Mathf.Abs( statSteps - currentSteps );
                    CacheAchievementIncrementation( achievementID, numToIncrement, wasJustCompleted );
                }
                return;
            }
        }
    }

    public void ResetAchievements()
    {
        Debug.LogWarning( "PlayGameServices doesn't allow you to reset achievements" );
    }

    /// <summary>
    /// Opens the plugin's achievement screen only when signed in; otherwise it logs and returns
    /// without trying to sign in.
    /// </summary>
    public void ShowOverlay()
    {
        if( !mPlayerIsAuthenticated )
        {
            Debug.Log( "PlayGameServices: Player is not authenticated" );
            return;
        }

        PlayGameServices.showAchievements();
    }
}
