/*
 * Builds the mission list once, with one row per mission model in data order. Each row shows
 * number, localized name and description, reward rank icon, reward credits and skip price, plus a
 * completed, current or locked state. Later calls, from InitTable again or from MissionsManager
 * through UpdateInfo, only recompute those states on the existing rows.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class MissionsTable:	MonoBehaviour
{
	public UIGrid missionsGrid;
	public GameObject missionItemPrefab;

	private bool _isInited = false;
	private List<MissionItemUI> missionItems;
	
	void Start()
	{
		InitTable();
	}
    
	void InitTable()
	{
		// A second call skips rebuilding and only refreshes the states.
		if (_isInited)
		{
			UpdateInfo();
		}
		else
		{
			missionItems = new List<MissionItemUI>();

            // Any existing grid children are detached and then destroyed, so Reposition below sees
            // only the rows built here.
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in missionsGrid.transform)
                children.Add(child.gameObject);
            if (children.Count > 0)
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    children[i].transform.parent = null;
                    NGUITools.Destroy(children[i].gameObject);
                }
            children.Clear();

            for (int i = 0; i < Singleton<GlobalController>.Instance.DataContainer.MissionModels.Count; i++)
			{
				GameObject mission_item = NGUITools.AddChild(missionsGrid.gameObject, missionItemPrefab);
				MissionItemUI missionItem = mission_item.GetComponent<MissionItemUI>();
				
				MissionModel mission_info = Singleton<GlobalController>.Instance.DataContainer.MissionModels[i];
				missionItem.missionId = mission_info.Id;
				missionItem.MissionsTable = this;
				
				// Backgrounds alternate by index: the first, third and fifth rows are blue, the
				// others red.
				if (i % 2 == 0) 
				{
					missionItem.Background.spriteName = "blue_team_highlight";	
				}
				else
				{
					missionItem.Background.spriteName = "red_team_highlight";
				}
				missionItem.Nr.text = mission_info.Id.ToString() + ".";
				// Text comes from localization keys built from the id; e.g. id 4 reads
				// Missions.MissionName4 and Missions.MissionDesc4.
				missionItem.Name.text = LanguageManager.Instance.GetTextValue("Missions.MissionName" + mission_info.Id.ToString());
				missionItem.Desc.text = LanguageManager.Instance.GetTextValue("Missions.MissionDesc" + mission_info.Id.ToString());

				missionItem.RewardIco.spriteName = "rnk_" + mission_info.RewardRankId;
				missionItem.RewardCredits.text = mission_info.RewardCredits.ToString();
				missionItem.SkipPrice.text = mission_info.SkipPrice.ToString();
				
				// Completion wins over being current. The current mission shows both the lock and
				// unlock markers, and any other unfinished mission shows only the lock.
				if (Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(mission_info.Id) >= 1.0f)
				{
					missionItem.Completed.SetActive(true);
					missionItem.Locked.SetActive(false);
					missionItem.Unlocked.SetActive(false);
				}
				else if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId == mission_info.Id)
				{
					missionItem.Locked.SetActive(true);
					missionItem.Completed.SetActive(false);
					missionItem.Unlocked.SetActive(true);
				}
				else 
				{
					missionItem.Locked.SetActive(true);
					missionItem.Completed.SetActive(false);
					missionItem.Unlocked.SetActive(false);
				}
				
				missionItems.Add(missionItem);
				NGUITools.SetActive(mission_item, true);
			}
			
			// UpdateInfo returns early until this is set, since missionItems is null before the
			// first build.
			_isInited = true;
			missionsGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Does nothing until InitTable has run. A completed mission shows as completed, as in
	/// InitTable, even while it is still the current one.
	/// </summary>
	public void UpdateInfo()
	{
		if (!_isInited)
		{
			return;
		}
		
		for (int i = 0; i < missionItems.Count; i++)
		{
			MissionItemUI mission = missionItems[i];
			if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId == mission.missionId && Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(mission.missionId) < 1.0f)
			{
				mission.Locked.SetActive(true);
				mission.Completed.SetActive(false);
				mission.Unlocked.SetActive(true);
			}
			else if (Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(mission.missionId) >= 1.0f)
			{
				mission.Completed.SetActive(true);
				mission.Locked.SetActive(false);
				mission.Unlocked.SetActive(false);
			}
			else
			{
				mission.Locked.SetActive(true);
				mission.Completed.SetActive(false);
				mission.Unlocked.SetActive(false);
			}
		}
	}
}
