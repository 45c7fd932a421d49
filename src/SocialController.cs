/*
 * Menu-side glue for the social features: Facebook login, sharing and friend scores, the Google
 * Play top-runs panel, Twitter posts and achievement unlocks. Start subscribes to GoogleGame's
 * events, sets which panels are visible and requests a leaderboard load. Each
 * OnGPGLeaderboardLoaded then rebuilds the top-runs grid from GoogleGame.GoogleScores. On the
 * Facebook side, Awake or a resume calls Init, InitCallback hands a logged-in session to
 * OnLoginComplete, and RedrawFbUI rebuilds the high-scores grid from Scores and FriendImages. The
 * connect and share credit rewards are guarded by PlayerConf flags.
 */
using UnityEngine;
using System.Collections.Generic;


public class SocialController : Singleton<SocialController> {

	#region Data

    [Header("FB General Data")]
    public string Username;        //modify this to your preferred player name.
    public Texture UserTexture;
    public GameObject RankItemPrefab;
    public GameObject HighScoresHolder;
    public GameObject TopRunsHolder;
    /// <summary>
    /// Each entry is a dictionary with "score" and "user" keys, which RedrawFbUI casts. Its
    /// position in the list gives its displayed rank.
    /// </summary>
    public List<object> Scores { get; set; }        //[FB] Scores = My Scores in the Game
    public List<object> Friends;                    //[FB] Friends = My Friends in the Game with Friends Score

    /// <summary>
    /// Keyed by Facebook user id. Read by RedrawFbUI and UpdateFbAvatars.
    /// </summary>
    public Dictionary<string, Texture> FriendImages = new Dictionary<string, Texture>();
    
    [Header("FB Objects")]
    [Space(5)]
    public GameObject highScoresActive;
    public GameObject highScoresInactive;
    public GameObject topRunsActive;
    public GameObject topRunsInactive;   //This object disable TopRuns
    public UISprite topRunsLoginIco;

    public GameObject fbConnectBtn;
    public GameObject fbInviteFriends;
     
    /// <summary>
    /// Reads the SDK's state on every access, with no caching.
    /// </summary>
    public bool IsFbLogin
    {
        get { return Facebook.Unity.FB.IsLoggedIn; }
    }

    /// <summary>
    /// Reads the Google Play connection state. It gates score submission and the top-runs redraw.
    /// </summary>
    public bool IsGCLogin
    {
        get { return SA.Common.Pattern.SA_Singleton<GooglePlayConnection>.Instance.IsConnected; }
    }
    #endregion

    #region Unity functions	
	void Awake()
	{
		// Skips Init when the SDK is already initialized, for example when this object is created
		// again.
		if(!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(InitCallback);
        }
	}
	
	// Use this for initialization
	void Start () 
	{
        GoogleGame.OnGPGConnected += OnGPGConnected;
        GoogleGame.OnGPGLeaderboardLoaded += OnGPGLeaderboardLoaded;

        ActivateFbUi();
        ActivateGCUi();

        // Requested whatever the login state is. The grid is drawn only if a later callback finds
        // a connection and scores.
        LoadLeaderboards();
	}

    void OnApplicationPause(bool pauseStatus)
    {
        // Check the pauseStatus to see if we are in the foreground
        // or background
        if (Application.isEditor) return;

        // A pauseStatus of false means the app has come back to the foreground.
        if (!pauseStatus)
        {
            //app resume
            if (Facebook.Unity.FB.IsInitialized)
            {
                // When the SDK is not ready, it is initialized instead, and InitCallback logs the
                // launch event.
                FBAppEvents.LaunchEvent();
            }
            else
            {
                //Handle FB.Init
                Facebook.Unity.FB.Init(InitCallback);
            }

        }
    }
  
    #endregion

    #region Global functions
    public void ShowRanking()
    {
        UIWindow.GetWindow(DialogController.RANKING_SELECT_DLG).Show();
    }

    #endregion

    #region Google Callbacks
    public void GCLoginClick()
    {
        GoogleGame.Instance.Connect();
    }

    public void LoadLeaderboards()
    {
        GoogleGame.Instance.LoadLeaderboards();
    }

    public void PostScore(int score)
    {
        Debug.Log("PostScoretoSocialMedia");

        // Facebook receives the stored BestScore, and only when it beats the last posted FbScore.
        // Google receives the score passed in.
        if (Facebook.Unity.FB.IsLoggedIn && GlobalController.Instance.PlayerConf.BestScore > GlobalController.Instance.PlayerConf.FbScore)
        {
            FBShare.PostScore(GlobalController.Instance.PlayerConf.BestScore, null);            
        }

        if (IsGCLogin)
        {
            // Submitted only while connected. GoogleGame reloads the board after the submission.
            GoogleGame.Instance.SubmitScore(score);            
        }        
    }

    #endregion

    #region GOOGLE Methods
    void OnGPGConnected()
    {
        ActivateGCUi();
    }

    void OnGPGLeaderboardLoaded()
    {
        RedrawGCUi();
    }

    public void ActivateGCUi()
    {
        //Set Correct Platform Icon
        topRunsLoginIco.spriteName = "google_play";
        
        // Shows or hides the top-runs panel from the Google connection state. The icon is always
        // set to Google Play.
        if (!IsGCLogin)
        {
            topRunsActive.SetActive(false);
            topRunsInactive.SetActive(true);
        }
        else
        {
            topRunsActive.SetActive(true);
            topRunsInactive.SetActive(false);
        }

        // Draws at once when scores are already cached, so the panel does not wait for the next
        // load.
        if ((IsGCLogin) && (GoogleGame.Instance.GoogleScores != null))
        {
            RedrawGCUi();
        }
        
    }

    

    public void RedrawGCUi()
    {        
        if ((IsGCLogin) && (GoogleGame.Instance.GoogleScores != null))
        {
            // Returns without drawing when the holder or its UIGrid is missing.
            if (TopRunsHolder == null) return;

            List<GameObject> rankItems = new List<GameObject>();
            UIGrid g = TopRunsHolder.GetComponent<UIGrid>();
            if (g == null)  return;

            foreach (Transform child in g.transform)
            {
                rankItems.Add(child.gameObject);
            }

            if (rankItems.Count > 0)
            {
                // Each child is detached before it is destroyed, so the grid's Reposition below
                // lays out only the new rows even if destruction finishes later.
                for (int i = rankItems.Count - 1; i >= 0; i--)
                {
                    rankItems[i].transform.parent = null;
                    NGUITools.Destroy(rankItems[i].gameObject);
                }
            }
            rankItems.Clear();

            // The rank text comes from each score's own Rank, because the player-centred list may
            // not start at first place.
            for (int i = 0; i < GoogleGame.Instance.GoogleScores.Count; i++)
            {
                GameObject child = NGUITools.AddChild(TopRunsHolder, RankItemPrefab);
                RankItemUI item = child.GetComponent<RankItemUI>();

                //set up alternating blue backgrounds.
                if (i % 2 == 0)
                    item.Background.spriteName = "blue_team_highlight";
                else
                    item.Background.spriteName = "red_team_highlight";

                //populate the fields with score data.
                item.Rank.text = GoogleGame.Instance.GoogleScores[i].Rank.ToString() + ".";
                item.UserId = GoogleGame.Instance.GoogleScores[i].PlayerId;
                item.Name.text = GoogleGame.Instance.GoogleScores[i].Player.name;
                item.Score.text = GoogleGame.Instance.GoogleScores[i].LongScore.ToString();
                // retrieve the friend image if it has been loaded.
                if (GoogleGame.Instance.GoogleScores[i].Player.hasHiResImage)
                {
                    item.AvatarSet = true;
                    item.Avatar.mainTexture = GoogleGame.Instance.GoogleScores[i].Player.image;
                }
                else if (GoogleGame.Instance.GoogleScores[i].Player.hasIconImage)
                {
                    item.AvatarSet = true;
                    item.Avatar.mainTexture = GoogleGame.Instance.GoogleScores[i].Player.icon;
                }

                NGUITools.SetActive(child, true);
                // The break runs after the row is added, so indices 0 through 19 are drawn.
                if (i >= 19)
                    break; //only shows the top 20 Google friends
            }
            // Lays out the grid again after its children change.
            g.Reposition();
        }
    }

    public void UpdateGCRanks()
    {
        if (IsGCLogin)
        {            
            GoogleGame.Instance.LoadLeaderboards();
        }
    }
    #endregion

    #region Facebook Callbacks
    public void FbLoginClick()
    {
        FBLogin.PromptForLogin(OnLoginComplete);         
    }
    
    public void FbAppRequestClick() //Invite Friends
    {
        FBRequest.RequestChallenge();
    }

    public void ShareMarsRush()
    {
        FBShare.ShareMarsRush();
    }

    

    public void UpdateFbRanks()
    {        
        // Facebook scores are fetched only when logged in. The Google reload runs either way and
        // checks its own login.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            FBGraph.GetScores();
        }
        UpdateGCRanks();
    }

    public void RedrawFbUI()
    {        
        ActivateFbUi();

        List<GameObject> rankItems = new List<GameObject>();
        UIGrid g= HighScoresHolder.GetComponent<UIGrid>();
        foreach (Transform child in g.transform)
        {
            rankItems.Add(child.gameObject);
        }

        if (rankItems.Count > 0)
        {
            for (int i = rankItems.Count - 1; i >= 0; i--)
            {
                rankItems[i].transform.parent = null;
                NGUITools.Destroy(rankItems[i].gameObject);
            }
        }
        rankItems.Clear();

        // Rows follow the order of Scores. For example, index 0 is shown as rank "1." and index 1
        // as "2.".
        for (int i = 0; i < Scores.Count; i++)
        {
            GameObject child = NGUITools.AddChild(HighScoresHolder, RankItemPrefab);
            RankItemUI item = child.GetComponent<RankItemUI>();
            
            //set up alternating blue backgrounds.
            if (i % 2 == 0)
                item.Background.spriteName = "blue_team_highlight";
            else
                item.Background.spriteName = "red_team_highlight";

            //populate the fields with score data.
            item.Rank.text = (i + 1).ToString() + ".";
            Dictionary<string, object> entry = (Dictionary<string, object>)Scores[i];
            Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
            item.UserId = (string)user["id"];
            item.Name.text = (string)user["name"];
            // Convert accepts whatever numeric type the parsed JSON holds. For example, a long
            // 1500 becomes the text "1500".
            item.Score.text = System.Convert.ToInt32(entry["score"]).ToString();
            // retrieve the friend image if it has been loaded.
            if (FriendImages.ContainsKey((string)user["id"]))
            {
                item.AvatarSet = true;
                item.Avatar.mainTexture = FriendImages[(string)user["id"]];
            }

            NGUITools.SetActive(child, true);
        }

        g.Reposition();
        
    }

    /// <summary>
    /// Gives rows already built the image that has just arrived for userID. AvatarSet stops a row
    /// from being set twice, and only rows with a matching id change.
    /// </summary>
    public void UpdateFbAvatars(string userID)
    {
        foreach (Transform child in HighScoresHolder.GetComponent<UIGrid>().transform)
        {
            RankItemUI item = child.gameObject.GetComponent<RankItemUI>();
            if (!item.AvatarSet && item.UserId == userID && FriendImages.ContainsKey(userID))
            {
                item.AvatarSet = true;
                item.Avatar.mainTexture = FriendImages[userID];
            }
        }            
    }

    public void ActivateFbUi()
    {
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            highScoresActive.SetActive(true);
            highScoresInactive.SetActive(false);
        }
        else
        {
            highScoresActive.SetActive(false);
            highScoresInactive.SetActive(true);
        }
    }

    public void ShareSuccessful()
    {
        // The flag makes the 1000-credit share reward a one-time grant.
        if (!GlobalController.Instance.PlayerConf.FbShareReward)
        {
            GlobalController.Instance.PlayerConf.FbShareReward = true;
            GlobalController.Instance.AddCredits(1000);            
            Singleton<DialogController>.Instance.RewardTitle = SmartLocalization.LanguageManager.Instance.GetTextValue("Store.GetYourReward");
            Singleton<DialogController>.Instance.RewardMsg = 1000 + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("Menu.Credits");
            Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
            UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
            // Hides the share offer in the store and repositions the grid to close the gap.
            Singleton<StoreProxy>.Instance.FbShareGO.SetActive(false);
            Singleton<StoreProxy>.Instance.StoreGrid.Reposition();
        }
    }

    public void ShareTwitterAchievement()
    {
        // Posts the player's current rank through the Twitter wrapper.
        Singleton<TwitterGame>.Instance.PostAchStorie(GlobalController.Instance.PlayerConf.CurrentRank);

    }

    public void ShareTwitterScore()
    {
        // Posts the temporary best score through the Twitter wrapper.
        Singleton<TwitterGame>.Instance.PostScoreStorie(GlobalController.Instance.tmpBestScore);

    }
    #endregion


    /// ///////////////////////////////
    /// ACHIEVEMENT SYSTEM
    /// ///////////////////////////

    public void UnlockAchievement(PlayerRank rank)
    {
        // The Facebook achievement is posted only when logged in. The Google unlock is requested
        // without checking IsGCLogin.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            FBGraph.PostAchievement(rank.RankAchievementFb);            
        }
        GoogleGame.Instance.SubmitAchievement(rank.RankAchievement);
    }

    /// ///////////////////////////////

    #region FACEBOOK CALLBACKS

    void InitCallback()
	{
        Debug.Log("FB: InitCallback");

		// Logged on every successful init, including the re-init on resume.
		FBAppEvents.LaunchEvent();
        
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            Debug.Log("FB: Already logged in");
            // A session that is already logged in takes the same path as a manual login, so the
            // Graph data loads at startup.
            OnLoginComplete();
        }
	}

	void OnLoginComplete()
	{
        Debug.Log("FB: OnLoginComplete");

        // Returns with the UI unchanged when the callback arrives without a logged-in session,
        // such as after a cancelled prompt.
        if (!Facebook.Unity.FB.IsLoggedIn) return;

        fbConnectBtn.SetActive(false);
        fbInviteFriends.SetActive(true);


        // The flag makes the 5000-credit connect reward a one-time grant, even when
        // OnLoginComplete runs on every launch.
        if (!GlobalController.Instance.PlayerConf.FbConnectReward)
        {
            GlobalController.Instance.PlayerConf.FbConnectReward = true;
            GlobalController.Instance.AddCredits(5000);
            Singleton<DialogController>.Instance.RewardTitle = SmartLocalization.LanguageManager.Instance.GetTextValue("Store.GetYourReward");
            Singleton<DialogController>.Instance.RewardMsg = 5000 + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("Menu.Credits");
            Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
            UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
        }

        // These four Graph requests complete asynchronously, and their results are handled outside
        // this method.
        FBGraph.GetPlayerInfo();
        FBGraph.GetFriends();
        FBGraph.GetInvitableFriends();
        FBGraph.GetScores();

        ActivateFbUi();		
	}


    #endregion

}
