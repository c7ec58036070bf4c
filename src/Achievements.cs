/*
 * Static pass-through to the shared PlayGameServicesAchievementsManager instance: each method
 * forwards its call, and ShowOverlay runs the login check before opening the overlay.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;

public static class Achievements
{
    public static void Reconnect()
    {
		Singleton<PlayGameServicesAchievementsManager>.Instance.Reconnect();
    }
    
    public static void ReportProgress(string achievementID, float progress, out bool wasJustCompleted)
    {
        // Gives the out parameter a false default; the manager's out argument then sets the value
        // the caller sees.
        wasJustCompleted = false;
        Singleton<PlayGameServicesAchievementsManager>.Instance.ReportProgress(achievementID, progress, out wasJustCompleted);
    }

    public static void ReportCompleted(string achievementID, out bool wasJustCompleted)
    {
        wasJustCompleted = false;
        Singleton<PlayGameServicesAchievementsManager>.Instance.ReportCompleted(achievementID, out wasJustCompleted);
    }

    public static void Reset()
    {
        Singleton<PlayGameServicesAchievementsManager>.Instance.ResetAchievements();
    }

    public static void ShowOverlay()
    {
        // The login check runs before the overlay is requested, and Leaderboards.ShowOverlay uses
        // this same step.
        LoginIfRequired();

        Singleton<PlayGameServicesAchievementsManager>.Instance.ShowOverlay();
    }
    
    public static void LoginIfRequired()
    {
        Singleton<PlayGameServicesAchievementsManager>.Instance.LoginIfRequired();
    }
}
