/*
 * Game Center counterpart to the Google wrapper, driven through the static GameCenterManager. A
 * static flag makes Awake subscribe the six handlers and call Init only once per process. After a
 * successful login the chain runs: OnAuthFinished requests leaderboard info,
 * OnLeadrboardInfoLoaded requests positions 1 to 20, and OnScoresListLoaded copies them into
 * IOSScores and raises OnGPGLeaderboardLoaded. Score and achievement reports go straight to the
 * manager, and their callbacks only log.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.IOSNative.GameKit;
using System;

public class IosGame : Singleton<IosGame>
{

    public delegate void GPGAction();

    /// <summary>
    /// These are separate from GoogleGame's events of the same names, so listeners must subscribe
    /// to this class to hear Game Center results.
    /// </summary>
    public static event GPGAction OnGPGConnected;
    public static event GPGAction OnGPGLeaderboardLoaded;

    private GK_Leaderboard loadedLeaderboard;

    /// <summary>
    /// Leaderboard id used for reporting, for the info load and for the score load.
    /// </summary>
    private string LEADERBOARD = "best_scores";

    /// <summary>
    /// Created in the Awake that does the one-time setup. Cleared and refilled on each successful
    /// score load.
    /// </summary>
    public List<GK_Score> IOSScores { get; set; }

    /// <summary>
    /// Static, so the flag is shared by every instance. Only the first Awake subscribes handlers
    /// and creates IOSScores.
    /// </summary>
    private static bool IsInitialized = false;

    #region Unity functions
    void Awake()
    {
        if (!IsInitialized)
        {
            GameCenterManager.OnAchievementsProgress += HandleOnAchievementsProgress;
            GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
            GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;
            GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
            GameCenterManager.OnAuthFinished += OnAuthFinished;
            GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;
            // Init runs after the subscriptions, so the authentication result has a handler when
            // it arrives.
            GameCenterManager.Init();
            IOSScores = new List<GK_Score>();

            IsInitialized = true;
        }
    }
    #endregion

    #region Public functions

    public void Connect()
    {
        // Calls Init again without subscribing, so it depends on the handlers registered in Awake.
        GameCenterManager.Init();
    }

    public void SubmitScore(int hiScore)
    {
        // The result arrives in OnScoreSubmitted.
        GameCenterManager.ReportScore(hiScore, LEADERBOARD);
    }

    public void SubmitAchievement(string ach)
    {
        // Reports 100 percent progress for the given achievement id.
        GameCenterManager.SubmitAchievement(100f, ach, true);
    }

    #endregion

    #region Game Center Callbacks
    void OnAuthFinished(ISN_Result res)
    {
        if (res.IsSucceeded)
        {
            Debug.Log("Game Center: Player authentication Ok -" + GameCenterManager.Player.Id + " Alias: " + GameCenterManager.Player.Alias);

            // Leaderboard info is requested only after a successful login. Its callback then
            // requests the scores.
            GameCenterManager.LoadLeaderboardInfo(LEADERBOARD);

            if (OnGPGConnected != null)
            {
                OnGPGConnected();
            }
        }
        else
        {
            Debug.Log("Game Center: Player authentication failed");
        }
    }

    void OnScoresListLoaded(ISN_Result res)
    {

        if (res.IsSucceeded)
        {
            loadedLeaderboard = GameCenterManager.GetLeaderboard(LEADERBOARD);

            IOSScores.Clear();
            // Positions 1 through 20 are queried. Positions the plugin has no score for come back
            // null and are skipped.
            for (int i = 1; i <= 20; i = i + 1)
            {
                // i is a 1-based leaderboard position, the same range of 1 to 20 requested in
                // OnLeadrboardInfoLoaded.
                GK_Score s = loadedLeaderboard.GetScore(i, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);

                if (s != null)
                    IOSScores.Add(s);
            }

            if (OnGPGLeaderboardLoaded != null)
            {
                OnGPGLeaderboardLoaded();
            }
            Debug.Log("Game Center: Scores loaded");
        }
        else
        {
            Debug.Log("Game Center: Failed to load scores");
        }
    }

    void HandleOnAchievementsProgress(GK_AchievementProgressResult result)
    {
        if (result.IsSucceeded)
        {
            GK_AchievementTemplate ach = result.Achievement;
            Debug.Log(ach.Id + ":  " + ach.Progress);
        }
    }

    void OnScoreSubmitted(SA.IOSNative.GameKit.GK_LeaderboardResult result)
    {
        if (result.IsSucceeded)
        {
            GK_Score s = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);

            // The null-conditionals leave the values blank when the player has no score.
            Debug.Log("Game Center: Score Submited - " + s?.LongScore + " Rank:" + s?.Rank);

        }
        else
        {
            // Logs the Game Center error code and its description.
            Debug.Log("Game Center: Score Submit Fail " + result.Error.Code + " " + result.Error.Description);
        }
    }

    void OnAchievementsLoaded(ISN_Result result)
    {
        Debug.Log("Game Center: OnAchievementsLoaded");
        if (result.IsSucceeded)
        {
            Debug.Log("Game Center: Achievements were loaded from iOS Game Center");
            // Iterates the manager's loaded achievement list and logs each id with its progress.
            foreach (GK_AchievementTemplate ach in GameCenterManager.Achievements)
            {
                Debug.Log(ach.Id + ":  " + ach.Progress);
            }
        }
    }

    void OnLeadrboardInfoLoaded(SA.IOSNative.GameKit.GK_LeaderboardResult result)
    {
        if (result.IsSucceeded)
        {
            GK_Score s = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);

            Debug.Log("Game Center: Leaderboard " + s?.LeaderboardId + " Score: " + s?.LongScore + " Rank:" + s?.Rank);

            // Requests ranks 1 to 20, which the loop in OnScoresListLoaded reads back. If the info
            // load fails, no scores are requested and OnGPGLeaderboardLoaded is never raised.
            GameCenterManager.LoadScore(LEADERBOARD, 1, 20, GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
        }
    }

    #endregion
}
