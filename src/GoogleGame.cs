/*
 * Wraps the Google Play Games plugin for one leaderboard and for achievements, as a singleton that
 * survives scene loads. Start begins a connection, and the plugin's answers come back through
 * three callbacks that are subscribed in OnEnable and removed in OnDisable. A successful
 * connection raises OnGPGConnected. A successful score-list load stores the plugin's all-time
 * global list in GoogleScores and then raises OnGPGLeaderboardLoaded. Every score submission ends
 * with a fresh LoadLeaderboards, so listeners see the list refresh after each submit.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoogleGame : Singleton<GoogleGame>
{
    public delegate void GPGAction();

    /// <summary>
    /// Static events, raised only on success paths. Each is null-checked before raising, so having
    /// no subscribers is harmless.
    /// </summary>
    public static event GPGAction OnGPGConnected;
    public static event GPGAction OnGPGLeaderboardLoaded;

    /// <summary>
    /// Replaced on each successful score-list callback with the plugin's board for LEADERBOARD_ID.
    /// </summary>
    private GPLeaderBoard leaderboard;
    /// <summary>
    /// The one id used by the show, load and submit calls. Achievements take their own ids from the
    /// caller.
    /// </summary>
    private string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID"; //mars-rush   

    /// <summary>
    /// Null until the first successful score-list callback. After that it is replaced as a whole,
    /// never appended to, so readers must null-check it first.
    /// </summary>
    public List<GPScore> GoogleScores { get; set; }  

    #region Unity functions
    void Awake()
    {
        // Keeps this object, its subscriptions and GoogleScores alive across scene changes.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Unity calls OnEnable before Start, so the result handler is already subscribed when this
        // connect is issued.
        SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }

    void OnEnable()
    {
        // Pairing these with OnDisable keeps a disabled or destroyed object from receiving plugin
        // callbacks.
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayManager.ActionScoresListLoaded        += ActionScoreRequestReceived;
        GooglePlayManager.ActionScoreSubmited           += OnScoreSubmited;
    }

    void OnDisable()
    {
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        GooglePlayManager.ActionScoresListLoaded        -= ActionScoreRequestReceived;
        GooglePlayManager.ActionScoreSubmited           -= OnScoreSubmited;
    }
    #endregion

    #region Public functions

    /// <summary>
    /// Issues the same call as Start, for retries such as a login button.
    /// </summary>
    public void Connect()
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }

    public void ShowLeaderboard()
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardById(LEADERBOARD_ID);
    }

    public void LoadLeaderboards()
    {
        // Requests up to 20 all-time global scores centred on the current player. The result
        // arrives in ActionScoreRequestReceived through ActionScoresListLoaded.
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.instance.LoadPlayerCenteredScores(LEADERBOARD_ID, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 20);
    }

    public void SubmitScore(int score)
    {
        // The outcome arrives in OnScoreSubmited.
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(LEADERBOARD_ID, score);
    }

    public void SubmitAchievement(string AchId)
    {
        SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(AchId);
    }
    #endregion

    #region callbacks

    /// <summary>
    /// On failure only the code is logged and no event is raised, so listeners keep their
    /// disconnected state.
    /// </summary>
    private void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            if (OnGPGConnected != null)
            {
                OnGPGConnected();
            }
            Debug.Log("GPG: Connected to Google Play!");
        }
        else
        {
            Debug.Log("GPG: Connection to Google Play failed with code: " + result.code.ToString());
        }

    }

    private void OnLeaderBoardsLoaded(GooglePlayResult result)
    {
        if (result.IsSucceeded)
        {
            if (SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(LEADERBOARD_ID) == null)
            {
                Debug.Log("GPG: Leaderboard " + LEADERBOARD_ID + " not found in leader boards list");                
                return;
            }

            leaderboard = SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(LEADERBOARD_ID);

            long score1 = 0;
            GPScore scr = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
            if (scr != null)
            {
                score1 = scr.LongScore;
            }

            GoogleScores = leaderboard.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

            Debug.Log("GPG: Player score on leaderboard:" + LEADERBOARD_ID + " =" + score1);

            if (OnGPGLeaderboardLoaded != null)
            {
                OnGPGLeaderboardLoaded();
            }
            
        }
        else
        {            
            AndroidMessage.Create("GPG: Leader-Boards Loaded error: ", result.Message);
        }
    }

    private void ActionScoreRequestReceived(GooglePlayResult result)
    {
        if (result.IsSucceeded)
        {
            // When the plugin has no board with this id, the method returns without raising the
            // event, and GoogleScores keeps its previous value.
            if (SA.Common.Pattern.SA_Singleton<GooglePlayManager>.Instance.GetLeaderBoard(LEADERBOARD_ID) == null)
            {
                Debug.Log("GPG: Leaderboard " + LEADERBOARD_ID + " not found in leader boards list");
                return;
            }

            leaderboard = SA.Common.Pattern.SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID);

            // Stays 0 when the player has no score on the board. It is only logged.
            long score = 0;
            GPScore scr = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
            if (scr != null)
            {
                score = scr.LongScore;
            }

            GoogleScores = leaderboard.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

            Debug.Log("GPG: Player score on leaderboard:" + LEADERBOARD_ID + " =" + score);

            if (OnGPGLeaderboardLoaded != null)
            {
                OnGPGLeaderboardLoaded();
            }
        }
        else
        {
            // A failure is shown to the player in a native Android dialog with the plugin's
            // message, not just logged.
            AndroidMessage.Create("GPG: Leader-Boards Loaded error: ", result.Message);
        }
    }

    private void OnScoreSubmited(GP_LeaderboardResult result)
    {
        if (result.IsSucceeded)
        {
            // The null-conditional leaves the score blank in the log when the player has no entry.
            Debug.Log("GPG: Score Submited:  " + result.Message + " LeaderboardId: " + result.Leaderboard.Id + " LongScore: " + result.Leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL)?.LongScore);
        }
        else
        {
            Debug.Log("GPG: Score Submit Fail:  " + result.Message);
        }
        // Runs after both success and failure, so each submission is followed by a reload, and by
        // OnGPGLeaderboardLoaded if that reload succeeds.
        LoadLeaderboards();
    }   

    #endregion
}
