/*
 * Drives progress for the current mission id stored in the player config. The menu view shows the
 * mission's name and progress and, once progress reaches 1.0, pays the reward and advances to the
 * next id. The in-match view lists unmet objectives and refreshes them as progress is reported. An
 * id above the number of mission models means every mission is done, which ReportMissionProgress,
 * UpdateMissionUI and IniIgMissionUI check first. IniIgMissionUI must run before a match, since it
 * resets the completion flag and builds the rows the other in-match methods refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;

public class MissionsManager: Singleton<MissionsManager>
{
	[Header("Menu Mission Status")]
    public GameObject MissionHolder;
    public TMPro.TextMeshPro MissionName;
    public UISprite Progressbar;
	public MissionsTable MissionsTable;

	[Header("Ingame Mission Status")]
    [Space(5f)]
    public GameObject ObjectiveUIPrefab;
    public UIGrid ObjectivesGrid;

    /// <summary>
    /// Rows built by IniIgMissionUI for objectives still unmet when the match began;
    /// UpdateIgMissionUI walks this list.
    /// </summary>
    private List<MissionObjectiveUI> missionUIObjectives;
	/// <summary>
	/// Set once the current mission reaches full progress during a match, so progress stops being
	/// recorded and the announcement shows only once; only IniIgMissionUI clears it.
	/// </summary>
	private bool _missionComplete;

    void Awake()
    {
        missionUIObjectives = new List<MissionObjectiveUI>();
    }

	void Start()
	{
	    // Mission ids start at 1, so 0 marks a fresh save, which is moved onto the first mission.
	    if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId == 0)
        {
            Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId = 1;
            Singleton<GlobalController>.Instance.SaveState();   
        }

        UpdateMissionUI();
        // Saves again because UpdateMissionUI may have just paid credits and advanced the mission
        // id and rank.
        Singleton<GlobalController>.Instance.SaveState();
    }

    public void ReportMissionProgress(MissionObjectiveType missionObjectiveType, int quantity)
    {
        // Example: with 5 mission models, id 6 means every mission is finished and nothing is
        // recorded.
        if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId > Singleton<GlobalController>.Instance.DataContainer.MissionModels.Count)
        {
            return;
        }

        if (!_missionComplete)
        {
            Singleton<GlobalController>.Instance.PlayerConf.UpdateMissionObjectiveProgress(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId, missionObjectiveType, quantity);
            UpdateIgMissionUI();
        }

        // Reaching 1.0 here only announces completion; credits, rank and the next mission are
        // granted later by UpdateMissionUI, which tests the same value.
        if (Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId) >= 1.0f && !_missionComplete)
        {
            _missionComplete = true;
            ObjectivesGrid.gameObject.SetActive(false);
			Singleton<GameController>.Instance.AnnouncerManager.ShowAnnouncement(LanguageManager.Instance.GetTextValue("Missions.MissionComplete"), 2);
        }
    }
    
	/// <summary>
	/// Update mission UI when mission progress value >= 100%
	/// </summary>
    public void UpdateMissionUI()
    {
        if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId > Singleton<GlobalController>.Instance.DataContainer.MissionModels.Count)
        {
            MissionHolder.SetActive(false);
            return;
        }

        // At most one mission is rewarded per call, and the id rises by one, so the second check
        // below hides the holder when the last mission was just completed.
        if (Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId) >= 1.0f)
        {
            //Reward player
            MissionModel mission_info = Singleton<GlobalController>.Instance.GetMissionModel(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
			Singleton<GlobalController>.Instance.AddCredits(mission_info.RewardCredits);

			Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Missions.RewardTitle");
			// The message is the reward rank's localized name, then on a new line the credits;
			// e.g. rank 3 with 500 credits uses key Rank.Rankname3, then "500" and the localized
			// Credits word.
			string msg = LanguageManager.Instance.GetTextValue("Rank.Rankname" + mission_info.RewardRankId);
			msg += "\n" + mission_info.RewardCredits + " " + LanguageManager.Instance.GetTextValue("Menu.Credits");
			Singleton<DialogController>.Instance.RewardMsg = msg;
			Singleton<DialogController>.Instance.RewardSprite = "rnk_" + mission_info.RewardRankId;
			UIWindow.GetWindow(DialogController.MISSION_AWARD_DLG).Show();
			
            //increase current mission
            Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId++;

            Singleton<GlobalController>.Instance.PlayerConf.IncreasePlayerRank();
        }

        if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId > Singleton<GlobalController>.Instance.DataContainer.MissionModels.Count)
        {
            MissionHolder.SetActive(false);
            return;
        }

        // Shows the progress of the current mission, whether just advanced or unchanged; a newly
        // advanced mission shows whatever progress the config holds for it.
        Progressbar.fillAmount = Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);

        MissionName.text = LanguageManager.Instance.GetTextValue("Missions.MissionName" + Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);

		MissionsTable.UpdateInfo();
    }

    public void IniIgMissionUI()
    {
        if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId > Singleton<GlobalController>.Instance.DataContainer.MissionModels.Count)
        {
            return;
        }

        // Re-enables the grid that ReportMissionProgress hid when the previous mission was
        // completed.
        ObjectivesGrid.gameObject.SetActive(true);
        _missionComplete = false;

        // Each old row is detached before it is destroyed, so the grid no longer lists it and the
        // Reposition at the end lays out only the new rows.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in ObjectivesGrid.transform)
            children.Add(child.gameObject);
        if (children.Count > 0)
            for (int i = children.Count - 1; i >= 0; i--)
            {
                children[i].transform.parent = null;
                NGUITools.Destroy(children[i].gameObject);
            }
        children.Clear();

        missionUIObjectives.Clear();
        MissionModel mission_info = Singleton<GlobalController>.Instance.GetMissionModel(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
        for (int i = 0; i < mission_info.MissionObjectives.Count; i++)
        {
            ObjectiveProgress base_model_progress = Singleton<GlobalController>.Instance.PlayerConf.GetMissionObjectiveProgress(mission_info.Id, mission_info.MissionObjectives[i].Id, mission_info.MissionObjectives[i].MissionObjectiveType);
            // Objectives already met get no row, so a mission resumed part way through lists only
            // what is left.
            if (base_model_progress.Quantity < mission_info.MissionObjectives[i].Quantity)
            {
                GameObject objective_ui = NGUITools.AddChild(ObjectivesGrid.gameObject, ObjectiveUIPrefab);
                MissionObjectiveUI mission_objective = objective_ui.GetComponent<MissionObjectiveUI>();
                mission_objective.ObjectiveId = mission_info.MissionObjectives[i].Id;
                mission_objective.MissionObjectiveType = mission_info.MissionObjectives[i].MissionObjectiveType;
                mission_objective.Icon.spriteName = mission_info.MissionObjectives[i].Icon;
                // Shows current over required; e.g. 3 done of 10 needed becomes a green 3 above
                // 10.
                mission_objective.ProgText.text = "<color=green>" + base_model_progress.Quantity + "</color>" + "\n" + mission_info.MissionObjectives[i].Quantity;
                missionUIObjectives.Add(mission_objective);
            }
        }
      
        ObjectivesGrid.Reposition(); 
    }

    public void UpdateIgMissionUI()
    {
        // Must follow IniIgMissionUI for the same mission, since the rows hold objective ids that
        // are looked up in the current mission.
        MissionModel mission_info = Singleton<GlobalController>.Instance.GetMissionModel(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
        for (int i = 0; i < missionUIObjectives.Count; i++)
        {
            ObjectiveProgress mission_objective = Singleton<GlobalController>.Instance.PlayerConf.GetMissionObjectiveProgress
                                                                                                      (mission_info.Id,
                                                                                                       missionUIObjectives[i].ObjectiveId,
                                                                                                       missionUIObjectives[i].MissionObjectiveType);
            // A row is hidden once its stored quantity equals the required quantity; rows already
            // hidden fall to the else branch and only have their text refreshed.
            if (mission_objective.Quantity == Singleton<GlobalController>.Instance.GetMissionObjective(mission_info.Id, mission_objective.ObjectiveId).Quantity
                && missionUIObjectives[i].gameObject.activeSelf)
            {
                missionUIObjectives[i].gameObject.SetActive(false);
                ObjectivesGrid.Reposition();
            }
            else
            {
                missionUIObjectives[i].ProgText.text = "<color=green>" + mission_objective.Quantity + "</color>" + "\n" + Singleton<GlobalController>.Instance.GetMissionObjective(mission_info.Id, mission_objective.ObjectiveId).Quantity;
            }
        }
    }
	
	public void ShowMissionsTable()
	{
		UIWindow.GetWindow(DialogController.MISSIONS_DLG).Show();
	}
	
	public void SkipCurrentMission()
	{
        MissionModel mission_info = Singleton<GlobalController>.Instance.GetMissionModel(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
		if (Singleton<GlobalController>.Instance.PlayerCredits >= mission_info.SkipPrice)
		{
			Singleton<GlobalController>.Instance.MinusCredits(mission_info.SkipPrice);

			MissionProgress mission_progress = Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgress(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
            // The objective list is rebuilt from scratch, one entry per objective of the mission,
            // each set to its full required quantity.
            mission_progress.ObjectivesProgress.Clear();
			for (int i = 0; i < mission_info.MissionObjectives.Count; i++)
			{
                ObjectiveProgress base_model_progress = Singleton<GlobalController>.Instance.PlayerConf.GetMissionObjectiveProgress(mission_info.Id, mission_info.MissionObjectives[i].Id, mission_info.MissionObjectives[i].MissionObjectiveType);
                base_model_progress.Quantity = mission_info.MissionObjectives[i].Quantity;
	            mission_progress.ObjectivesProgress.Add(base_model_progress);
			}

            Singleton<GlobalController>.Instance.PlayerConf.UpdateMissionProgress(mission_progress);

			// Unlike UpdateMissionUI, this path adds no credits, and the reward message names only
			// the rank.
			if (Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId) >= 1.0f)
			{
				Singleton<DialogController>.Instance.RewardTitle = LanguageManager.Instance.GetTextValue("Missions.RewardTitle");
				Singleton<DialogController>.Instance.RewardMsg = LanguageManager.Instance.GetTextValue("Rank.Rankname" + mission_info.RewardRankId);
				Singleton<DialogController>.Instance.RewardSprite = "rnk_" + mission_info.RewardRankId;
				UIWindow.GetWindow(DialogController.MISSION_AWARD_DLG).Show();

				//increase current mission
				Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId++;

                Singleton<GlobalController>.Instance.PlayerConf.IncreasePlayerRank();
			}

			// Repeats the holder update from UpdateMissionUI inline, then saves and refreshes the
			// table.
			if (Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId > Singleton<GlobalController>.Instance.DataContainer.MissionModels.Count)
			{
				MissionHolder.SetActive(false);
			}
			else
			{
				Progressbar.fillAmount = Singleton<GlobalController>.Instance.PlayerConf.GetMissionProgressValue(Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
				MissionName.text = LanguageManager.Instance.GetTextValue("Missions.MissionName" + Singleton<GlobalController>.Instance.PlayerConf.CurrentMissionId);
			}

			Singleton<GlobalController>.Instance.SaveState();
			MissionsTable.UpdateInfo();
		}
		else
		{
			// Passes the shortfall; e.g. skip price 500 with 320 credits passes 180.
			StoreProxy.ShowInsufficientFunds(mission_info.SkipPrice - Singleton<GlobalController>.Instance.PlayerConf.Credits);
		}
	}
}
