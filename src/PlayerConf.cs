using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's saved progress. Like SupplyOwned and HeroUpgrade, values are obscured in memory and
/// written as plain values in the save; the keys in GetObjectData and the protected constructor
/// must stay in step, or old saves will not load.
/// </summary>
[Serializable]
public class PlayerConf : ISerializable
{
    /// <summary>
    /// One rank to start with and one more per mission of the game data (mission N rewards rank
    /// N + 1). RankIco "rnk_&lt;id&gt;" is the sprite the menu and the award window show;
    /// RankId indexes TwitterGame.AchTextures at RankId - 1. Built in code, so it is never saved:
    /// the save keeps only the current rank's id.
    /// </summary>
    static readonly PlayerRank[] Ranks = BuildRanks(6);

    static PlayerRank[] BuildRanks(int count)
    {
        PlayerRank[] ranks = new PlayerRank[count];
        for (int i = 0; i < count; i++)
        {
            int id = i + 1;
            // The bonus multiplies the points of a run, so it is never below 1.
            ranks[i] = new PlayerRank(id, id, "rnk_" + id, "achievement_rank_" + id, "ios_rank_" + id, "fb_rank_" + id);
        }
        return ranks;
    }

    /// <summary>
    /// A first start: hero 1 and weapon 1 are unlocked and selected, the first mission and rank are
    /// current.
    /// </summary>
    public PlayerConf()
    {
        Credits = 0;
        TotalScore = 0;
        BestScore = 0;
        FbScore = 0;
        CurrentMissionId = 1;
        currentRankId = 1;

        OwnedSupplies = new List<SupplyOwned>();
        SupplyUpgrades = new List<SupplyUpgrade>();
        UnlockedHeroes = new List<int> { 1 };
        UnlockedWeapons = new List<int> { 1 };
        HeroUpgrades = new List<HeroUpgrade>();
        WeaponUpgrades = new List<WeaponUpgrade>();
        SelectedHero = 1;
        SelectedWeapon = 1;
        MissionsProgress = new List<MissionProgress>();
    }

    /// <summary>
    /// Used only by ISerializable deserialization. The keys must match GetObjectData.
    /// </summary>
    protected PlayerConf(SerializationInfo info, StreamingContext context)
    {
        Credits = (int)info.GetValue("Credits", typeof(int));
        TotalScore = (int)info.GetValue("TotalScore", typeof(int));
        BestScore = (int)info.GetValue("BestScore", typeof(int));
        FbScore = (int)info.GetValue("FbScore", typeof(int));
        CurrentMissionId = (int)info.GetValue("CurrentMissionId", typeof(int));
        currentRankId = (int)info.GetValue("CurrentRankId", typeof(int));

        OwnedSupplies = (List<SupplyOwned>)info.GetValue("OwnedSupplies", typeof(List<SupplyOwned>));
        SupplyUpgrades = (List<SupplyUpgrade>)info.GetValue("SupplyUpgrades", typeof(List<SupplyUpgrade>));
        UnlockedHeroes = (List<int>)info.GetValue("UnlockedHeroes", typeof(List<int>));
        UnlockedWeapons = (List<int>)info.GetValue("UnlockedWeapons", typeof(List<int>));
        HeroUpgrades = (List<HeroUpgrade>)info.GetValue("HeroUpgrades", typeof(List<HeroUpgrade>));
        WeaponUpgrades = (List<WeaponUpgrade>)info.GetValue("WeaponUpgrades", typeof(List<WeaponUpgrade>));
        SelectedHero = (int)info.GetValue("SelectedHero", typeof(int));
        SelectedWeapon = (int)info.GetValue("SelectedWeapon", typeof(int));
        MissionsProgress = (List<MissionProgress>)info.GetValue("MissionsProgress", typeof(List<MissionProgress>));

        FbConnectReward = info.GetBoolean("FbConnectReward");
        FbShareReward = info.GetBoolean("FbShareReward");
        RatingReward = info.GetBoolean("RatingReward");
        DoubleCredits = info.GetBoolean("DoubleCredits");
        DoubleScore = info.GetBoolean("DoubleScore");
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Credits", (int)Credits);
        info.AddValue("TotalScore", (int)TotalScore);
        info.AddValue("BestScore", (int)BestScore);
        info.AddValue("FbScore", (int)FbScore);
        info.AddValue("CurrentMissionId", CurrentMissionId);
        info.AddValue("CurrentRankId", currentRankId);

        info.AddValue("OwnedSupplies", OwnedSupplies, typeof(List<SupplyOwned>));
        info.AddValue("SupplyUpgrades", SupplyUpgrades, typeof(List<SupplyUpgrade>));
        info.AddValue("UnlockedHeroes", UnlockedHeroes, typeof(List<int>));
        info.AddValue("UnlockedWeapons", UnlockedWeapons, typeof(List<int>));
        info.AddValue("HeroUpgrades", HeroUpgrades, typeof(List<HeroUpgrade>));
        info.AddValue("WeaponUpgrades", WeaponUpgrades, typeof(List<WeaponUpgrade>));
        info.AddValue("SelectedHero", (int)SelectedHero);
        info.AddValue("SelectedWeapon", (int)SelectedWeapon);
        info.AddValue("MissionsProgress", MissionsProgress, typeof(List<MissionProgress>));

        info.AddValue("FbConnectReward", FbConnectReward);
        info.AddValue("FbShareReward", FbShareReward);
        info.AddValue("RatingReward", RatingReward);
        info.AddValue("DoubleCredits", DoubleCredits);
        info.AddValue("DoubleScore", DoubleScore);
    }

    #region Credits and score

    /// <summary>
    /// Change it through GlobalController.AddCredits/MinusCredits, which also save.
    /// </summary>
    public ObscuredInt Credits { get; set; }

    /// <summary>
    /// Sum of every run's score; read with GetPlayerScore, raised with AddPlayerScore.
    /// </summary>
    ObscuredInt TotalScore { get; set; }
    public ObscuredInt BestScore { get; set; }

    /// <summary>
    /// The score last posted to Facebook; SocialController.PostScore posts only a best score above
    /// it.
    /// </summary>
    public ObscuredInt FbScore { get; set; }

    public int GetPlayerScore()
    {
        return TotalScore;
    }

    /// <summary>
    /// Adds a finished run's score to the total and keeps it as the best score when it beats it.
    /// </summary>
    public void AddPlayerScore(int score)
    {
        TotalScore = TotalScore + score;
        if (score > BestScore)
        {
            BestScore = score;
        }
    }

    #endregion

    #region One-time rewards and boosters

    public bool FbConnectReward { get; set; }
    public bool FbShareReward { get; set; }
    public bool RatingReward { get; set; }
    public bool DoubleCredits { get; set; }
    public bool DoubleScore { get; set; }

    #endregion

    #region Rank

    int currentRankId;

    public PlayerRank CurrentRank
    {
        get
        {
            // A saved id outside the table (e.g. after the table shrank) falls back to the nearest
            // rank rather than leaving the menu without one.
            int index = Math.Max(0, Math.Min(currentRankId, Ranks.Length) - 1);
            return Ranks[index];
        }
    }

    /// <summary>
    /// Moves to the next rank and reports it as an achievement. At the last rank nothing changes
    /// and nothing is reported.
    /// </summary>
    public void IncreasePlayerRank()
    {
        if (currentRankId >= Ranks.Length)
        {
            return;
        }
        currentRankId++;
        Singleton<SocialController>.Instance.UnlockAchievement(CurrentRank);
    }

    #endregion

    #region Supplies

    public List<SupplyOwned> OwnedSupplies { get; set; }
    List<SupplyUpgrade> SupplyUpgrades { get; set; }

    /// <summary>
    /// One record per supply id, added on its first unit (IngameSupplyManager keys its buttons by
    /// SupplyId and throws on a repeated one).
    /// </summary>
    public void AddSupply(int supplyId, int quantity)
    {
        SupplyOwned owned = OwnedSupplies.Find(s => s.SupplyId == supplyId);
        if (owned == null)
        {
            owned = new SupplyOwned(supplyId);
            OwnedSupplies.Add(owned);
        }
        owned.Quantity = owned.Quantity + quantity;
    }

    /// <summary>
    /// Takes one unit; with none left it does nothing, so the count never goes below 0.
    /// </summary>
    public void UseSupply(int supplyId)
    {
        SupplyOwned owned = OwnedSupplies.Find(s => s.SupplyId == supplyId);
        if (owned != null && owned.Quantity > 0)
        {
            owned.Quantity = owned.Quantity - 1;
        }
    }

    public int GetOwnedSupplies(int supplyId)
    {
        SupplyOwned owned = OwnedSupplies.Find(s => s.SupplyId == supplyId);
        return owned == null ? 0 : (int)owned.Quantity;
    }

    /// <summary>
    /// The saved upgrade, or a new level-0 one that is kept only once UpdateSupplyUpgrade is
    /// called with it.
    /// </summary>
    public SupplyUpgrade GetSupplyUpgrade(int supplyId)
    {
        SupplyUpgrade upgrade = SupplyUpgrades.Find(u => u.SupplyId == supplyId);
        return upgrade ?? new SupplyUpgrade(supplyId);
    }

    public void UpdateSupplyUpgrade(SupplyUpgrade supplyUpgrade)
    {
        SupplyUpgrades.RemoveAll(u => u.SupplyId == supplyUpgrade.SupplyId);
        SupplyUpgrades.Add(supplyUpgrade);
    }

    #endregion

    #region Heroes and weapons

    List<int> UnlockedHeroes { get; set; }
    List<int> UnlockedWeapons { get; set; }
    List<HeroUpgrade> HeroUpgrades { get; set; }
    List<WeaponUpgrade> WeaponUpgrades { get; set; }

    public ObscuredInt SelectedHero { get; set; }
    public ObscuredInt SelectedWeapon { get; set; }

    public bool IsHeroUnlocked(int heroId)
    {
        return UnlockedHeroes.Contains(heroId);
    }

    public void UnlockHero(int heroId)
    {
        if (!UnlockedHeroes.Contains(heroId))
        {
            UnlockedHeroes.Add(heroId);
        }
    }

    public bool IsWeaponUnlocked(int weaponId)
    {
        return UnlockedWeapons.Contains(weaponId);
    }

    public void UnlockWeapon(int weaponId)
    {
        if (!UnlockedWeapons.Contains(weaponId))
        {
            UnlockedWeapons.Add(weaponId);
        }
    }

    /// <summary>
    /// The saved upgrade, or a new level-0 one that is kept only once UpdateHeroUpgrade is called
    /// with it.
    /// </summary>
    public HeroUpgrade GetHeroUpgrade(int heroId)
    {
        HeroUpgrade upgrade = HeroUpgrades.Find(u => u.HeroId == heroId);
        return upgrade ?? new HeroUpgrade(heroId);
    }

    public void UpdateHeroUpgrade(HeroUpgrade heroUpgrade)
    {
        HeroUpgrades.RemoveAll(u => u.HeroId == heroUpgrade.HeroId);
        HeroUpgrades.Add(heroUpgrade);
    }

    /// <summary>
    /// The saved upgrade, or a new level-0 one that is kept only once UpdateWeaponUpgrade is called
    /// with it.
    /// </summary>
    public WeaponUpgrade GetWeaponUpgrade(int weaponId)
    {
        WeaponUpgrade upgrade = WeaponUpgrades.Find(u => u.WeaponId == weaponId);
        return upgrade ?? new WeaponUpgrade(weaponId);
    }

    public void UpdateWeaponUpgrade(WeaponUpgrade weaponUpgrade)
    {
        WeaponUpgrades.RemoveAll(u => u.WeaponId == weaponUpgrade.WeaponId);
        WeaponUpgrades.Add(weaponUpgrade);
    }

    #endregion

    #region Missions

    /// <summary>
    /// Starts at 1; an id past the last mission means every mission is done.
    /// </summary>
    public int CurrentMissionId { get; set; }

    List<MissionProgress> MissionsProgress { get; set; }

    /// <summary>
    /// The saved progress of a mission, or a new empty one that is kept only once
    /// UpdateMissionProgress is called with it.
    /// </summary>
    public MissionProgress GetMissionProgress(int missionId)
    {
        MissionProgress progress = MissionsProgress.Find(m => m.MissionId == missionId);
        return progress ?? new MissionProgress(missionId);
    }

    /// <summary>
    /// The saved record of an objective, or a new zero record that is NOT added to the mission:
    /// MissionsManager.SkipCurrentMission adds what it gets back itself, so adding it here too
    /// would list it twice.
    /// </summary>
    public ObjectiveProgress GetMissionObjectiveProgress(int missionId, int objectiveId, MissionObjectiveType missionObjectiveType)
    {
        ObjectiveProgress objective = GetMissionProgress(missionId).ObjectivesProgress.Find(o => o.ObjectiveId == objectiveId);
        return objective ?? new ObjectiveProgress(objectiveId, missionObjectiveType, 0);
    }

    /// <summary>
    /// Replaces the saved progress of that mission, or adds it the first time.
    /// </summary>
    public void UpdateMissionProgress(MissionProgress missionProgress)
    {
        MissionsProgress.RemoveAll(m => m.MissionId == missionProgress.MissionId);
        MissionsProgress.Add(missionProgress);
    }

    /// <summary>
    /// Adds quantity to every objective of that type in the mission, each capped at its target, so
    /// extra kills after an objective is met do not pile up.
    /// </summary>
    public void UpdateMissionObjectiveProgress(int missionId, MissionObjectiveType missionObjectiveType, int quantity)
    {
        MissionModel mission = Singleton<GlobalController>.Instance.GetMissionModel(missionId);
        if (mission == null || mission.MissionObjectives == null)
        {
            return;
        }

        MissionProgress progress = MissionsProgress.Find(m => m.MissionId == missionId);
        if (progress == null)
        {
            progress = new MissionProgress(missionId);
            MissionsProgress.Add(progress);
        }

        for (int i = 0; i < mission.MissionObjectives.Count; i++)
        {
            MissionObjective objective = mission.MissionObjectives[i];
            if (objective.MissionObjectiveType != missionObjectiveType)
            {
                continue;
            }
            ObjectiveProgress record = progress.ObjectivesProgress.Find(o => o.ObjectiveId == objective.Id);
            if (record == null)
            {
                record = new ObjectiveProgress(objective.Id, missionObjectiveType, 0);
                progress.ObjectivesProgress.Add(record);
            }
            record.Quantity = Math.Min(record.Quantity + quantity, objective.Quantity);
        }
    }

    /// <summary>
    /// Share of the mission's objectives that have reached their quantity: 1.0 means done. A
    /// mission unknown to the data, or with no objectives, gives 0.
    /// </summary>
    public float GetMissionProgressValue(int missionId)
    {
        MissionModel mission = Singleton<GlobalController>.Instance.GetMissionModel(missionId);
        if (mission == null || mission.MissionObjectives == null || mission.MissionObjectives.Count == 0)
        {
            return 0f;
        }

        int reached = 0;
        for (int i = 0; i < mission.MissionObjectives.Count; i++)
        {
            MissionObjective objective = mission.MissionObjectives[i];
            if (GetMissionObjectiveProgress(missionId, objective.Id, objective.MissionObjectiveType).Quantity >= objective.Quantity)
            {
                reached++;
            }
        }
        return (float)reached / mission.MissionObjectives.Count;
    }

    #endregion
}
