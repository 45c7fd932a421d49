/*
 * Uses the SPTwitter singleton to post a rank promotion or a score with an image, and grants
 * credits when a post succeeds. Awake subscribes to the init, auth and posting events and then
 * calls Init. The init and auth handlers both set IsAuthenticated through OnAuth. Each post method
 * stores its kind in postType, then either starts authentication or hides the mission award window
 * and posts. The posting callback reads postType to pick the reward, fills the reward fields on
 * DialogController and opens the purchase-executed window.
 */
using SmartLocalization;
using UnityEngine;

public class TwitterGame : Singleton<TwitterGame> {

    public Texture2D[] AchTextures;

    public Texture2D ScoreTexture;

    /// <summary>
    /// 1 means a rank post and 0 a score post. The value it holds when the posting callback runs
    /// decides the reward, so a later request overwrites an earlier one.
    /// </summary>
    private int postType;

    public bool IsAuthenticated { get; set; }

    private void Awake()
    {
        // The handlers are attached before Init, so events raised during or after Init reach them.
        SA_Singleton<SPTwitter>.Instance.OnTwitterInitedAction += OnTwitterInitedAction;
        SA_Singleton<SPTwitter>.Instance.OnPostingCompleteAction += OnPostingCompleteAction;
        SA_Singleton<SPTwitter>.Instance.OnAuthCompleteAction += OnAuthCompleteAction;
        SA_Singleton<SPTwitter>.Instance.Init();
    }

    private void Start()
    {
        // Only logs; nothing here retries initialization.
        if (!SA_Singleton<SPTwitter>.Instance.IsInited)
        {
            Debug.Log("Twitter not inited");
        }
    }

    /// <summary>
    /// If a session is already authorized at init, IsAuthenticated is set without a new login.
    /// </summary>
    private void OnTwitterInitedAction(TWResult result)
    {
        Debug.Log("Twitter: Init");
        if (SA_Singleton<SPTwitter>.Instance.IsAuthed)
        {
            OnAuth();
        }
    }

    private void OnAuthCompleteAction(TWResult result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("Twitter: LoginOk");
            this.OnAuth();
        }
        else
        {
            Debug.Log("Twitter: LoginFail " + result.data);
        }
    }

    private void OnPostingCompleteAction(TWResult result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("Twitter: PostOk");

            // A rank post pays 1000 credits and a score post 300; any other postType grants nothing.
            if (this.postType == 1)
            {
                Singleton<GlobalController>.Instance.AddCredits(1000);

                // The reward fields are set before Show, so they hold the new values when the
                // window opens.
                Singleton<DialogController>.Instance.RewardTitle =
                    LanguageManager.Instance.GetTextValue("Store.GetYourReward");
                Singleton<DialogController>.Instance.RewardMsg = 1000 + " " + LanguageManager.Instance.GetTextValue("Menu.Credits");
                Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
                UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
            }
            else if (this.postType == 0)
            {
                Singleton<GlobalController>.Instance.AddCredits(300);

                Singleton<DialogController>.Instance.RewardTitle =
                    LanguageManager.Instance.GetTextValue("Store.GetYourReward");
                Singleton<DialogController>.Instance.RewardMsg = 300 + " " + LanguageManager.Instance.GetTextValue("Menu.Credits");
                Singleton<DialogController>.Instance.RewardSprite = "CreditsIco";
                UIWindow.GetWindow(DialogController.PURCHASE_EXECUTED_DLG).Show();
            }
        }
        else
        {
            Debug.Log("Twitter: PostFail");
        }
    }

    /// <summary>
    /// If the user is not authorized, this call only starts authentication and posts nothing, so
    /// the post needs a second call after login succeeds.
    /// </summary>
    public void PostAchStorie(PlayerRank rank)
    {
        this.postType = 1;

        if (!SA_Singleton<SPTwitter>.Instance.IsAuthed)
        {
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
        }
        else
        {
            UIWindow.GetWindow(DialogController.MISSION_AWARD_DLG).HideAlternative();
            Debug.Log("Twitter: PostAchStorie Called");
            // Posting also needs IsAuthenticated, which only OnAuth sets, from the init or
            // auth-success callback.
            if (IsAuthenticated)
            {
                Debug.Log("Twitter: PostAchStorie Processing");

                // RankId is one-based against AchTextures: rank 3 uses AchTextures[2], and its
                // name key is "Rank.Rankname3".
                SA_Singleton<SPTwitter>.instance.PostWithAuthCheck(
                    "I was promoted to " + LanguageManager.Instance.GetTextValue("Rank.Rankname" + rank.RankId) + " rank! You should try https://marsrush.example/ by @Example_Studio #MarsRush",
                    AchTextures[rank.RankId - 1]);
            }
        }
    }

    /// <summary>
    /// Same flow as PostAchStorie, but it posts the score with ScoreTexture and marks the post as
    /// kind 0, which earns 300 credits.
    /// </summary>
    public void PostScoreStorie(int score)
    {
        this.postType = 0; 
        
        if (!SA_Singleton<SPTwitter>.Instance.IsAuthed)
        {
            SA_Singleton<SPTwitter>.Instance.AuthenticateUser();
        }
        else
        {
            UIWindow.GetWindow(DialogController.MISSION_AWARD_DLG).HideAlternative();
            Debug.Log("Twitter: PostScoreStorie Called");
            if (IsAuthenticated)
            {
                Debug.Log("Twitter: PostScoreStorie Processing");

                SA_Singleton<SPTwitter>.instance.PostWithAuthCheck(
                    "I just scored " + score + " points in https://marsrush.example/ by @Example_Studio #MarsRush Can you beat me?",
                    ScoreTexture);
            }
        }
    }

    /// <summary>
    /// Nothing in this class ever sets IsAuthenticated back to false.
    /// </summary>
    private void OnAuth()
    {
        IsAuthenticated = true;
    }
    
}
