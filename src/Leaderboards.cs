/*
 * Static helpers that submit a score to a Play Game Services leaderboard or show the leaderboard
 * UI after the shared login check.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;

public static class Leaderboards
{
	public static void UpdateLeaderboard( string leaderboardID, long score)
	{
		PlayGameServices.submitScore(leaderboardID, score);
	}

    public static void ShowOverlay()
    {
        Achievements.LoginIfRequired();

        PlayGameServices.showLeaderboards();
    }
}
