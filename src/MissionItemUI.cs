/*
 * Holds the widget references for one mission entry; SkipMission passes no mission id and asks the
 * MissionsManager singleton to skip its current mission.
 */
using UnityEngine;
using TMPro;

public class MissionItemUI : MonoBehaviour
{
    public MissionsTable MissionsTable { get; set; }
    
    public int missionId;

    public UILabel Nr;
    public UILabel Name;
    public UILabel Desc;

    public GameObject Unlocked;
    public GameObject Locked;
    public GameObject Completed;
    public UILabel SkipPrice;

    public UISprite RewardIco;
    public UILabel RewardCredits;

    public UISprite Background;

    public void SkipMission()
    {
        Singleton<MissionsManager>.Instance.SkipCurrentMission();
    }

}
