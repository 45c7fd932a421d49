/*
 * Plain rank record holding an id, a bonus, an icon name and three achievement identifiers.
 */
using System.Xml.Serialization;

public class PlayerRank
{
    /// <summary>
    /// Leaves every string empty rather than null, so readers can use them without null checks.
    /// </summary>
    public PlayerRank()
    {
        RankId = 0;
        RankBonus = 0;
        RankIco = string.Empty;
        RankAchievement = string.Empty;
		RankAchievementIos = string.Empty;
		RankAchievementFb = string.Empty;
    }

    /// <summary>
    /// Each argument maps one to one onto the property of the same name.
    /// </summary>
    public PlayerRank(int RankId, int RankBonus, string RankIco, string RankAchievement,string RankAchievementIos,string RankAchievementFb)
    {
        this.RankId = RankId;
        this.RankBonus = RankBonus;
        this.RankIco = RankIco;
        this.RankAchievement = RankAchievement;
		this.RankAchievementIos = RankAchievementIos;
		this.RankAchievementFb = RankAchievementFb;
    }

    public int RankId { get; set; }
    public int RankBonus { get; set; }
    public string RankIco { get; set; }
    public string RankAchievement { get; set; }
	public string RankAchievementIos { get; set; }
	public string RankAchievementFb { get; set; }
}
