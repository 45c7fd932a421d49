using UnityEngine;

/// <summary>
/// One row of a ranking list; SocialController fills it from a leaderboard or Facebook score.
/// </summary>
public class RankItemUI : MonoBehaviour
{
    public UISprite Background;
    public UILabel Rank;
    public UILabel Name;
    public UILabel Score;
    public UITexture Avatar;
    public string UserId;
    public bool AvatarSet;
}
