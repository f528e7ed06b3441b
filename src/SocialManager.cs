/*
 * Wraps Google Play Games through Unity's Social API. Login configures and activates
 * PlayGamesPlatform and signs the user in, and the other methods show the leaderboard or
 * achievements UI and report scores and achievement progress. Each report is asynchronous, and its
 * callback only logs the outcome.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class SocialManager: Singleton<SocialManager> {

    public void Login() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        // Activate makes Play Games the Social.Active platform, so Login must run before the show
        // and report calls can reach it.
        PlayGamesPlatform.Activate();
        
        Social.localUser.Authenticate((bool success) => {
            if (success) {
                Debug.Log("Authentication successful");
                string userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " 
                    + Social.localUser.underage;
                Debug.Log(userInfo);
            } else {
                Debug.Log("Authentication failed");
            }
        });
    }

    public void ShowLeaderboard() {
        Social.Active.ShowLeaderboardUI();
    }
    public void ShowAchievements() {
        Social.Active.ShowAchievementsUI();
    }
    public void ReportScore(int score) {
        string id = "YOUR_LEADERBOARD_ID";
        // The reported value is the score times 1000; e.g. 95 is sent as 95000.
        score *= 1000;
        Social.Active.ReportScore(score, id, (bool success) => {
            if (success) {
                Debug.Log("Reporting score successful");
            } else {
                Debug.Log("Reporting score failed");
            }
        });
    }


    /// <summary>
    /// Thresholds are cumulative and nothing records what was already sent, so each call reports
    /// every tier reached so far again; e.g. 12 reports the 5 and 10 tiers at 100 percent.
    /// </summary>
    public void UnlockCharacters(int num) {
        if (num >= 5) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_CHARACTERS_5", 100f);
        }
        if (num >= 10) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_CHARACTERS_10", 100f);
        }
        if (num >= 15) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_CHARACTERS_15", 100f);
        }
        if (num >= 20) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_CHARACTERS_20", 100f);
        }
    }

    public void HighScore(int seconds) {
        // Integer division rounds down; 599 seconds is 9 minutes and reaches only the 5-minute
        // tier.
        int minutes = seconds / 60;
        if (minutes >= 5) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_MINUTES_5", 100f);
        }

        if (minutes >= 10) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_MINUTES_10", 100f);
        }
        if (minutes >= 20) {
            ReportProgress("YOUR_ACHIEVEMENT_ID_MINUTES_20", 100f);
        }
    }

    public void ReportProgress(string name, double progress) {
        Social.Active.ReportProgress(name, progress, (bool success) => {
            if (success) {
                Debug.Log("Reporting progress successful");
            } else {
                Debug.Log("Reporting progress failed");
            }
        });
    }
}
