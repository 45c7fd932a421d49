using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Lives across scene loads and holds what outlives a run: the game data read from
/// Resources/GameData.xml and the player's progress (PlayerConf) kept in a BinaryFormatter file
/// under Application.persistentDataPath. It needs no scene references, so Instance may create it on
/// first use.
/// </summary>
public class GlobalController : Singleton<GlobalController>
{
    /// <summary>
    /// Name of the TextAsset under Resources that holds the game data.
    /// </summary>
    public const string DataFileName = "GameData";

    /// <summary>
    /// Name of the save file under Application.persistentDataPath.
    /// </summary>
    public const string SaveFileName = "PlayerConf.dat";

    public DataContainer DataContainer { get; private set; }
    public PlayerConf PlayerConf { get; private set; }

    /// <summary>
    /// Score of the last run, which the score tweet posts.
    /// </summary>
    public int tmpBestScore;

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SaveFileName); }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        LoadData();
        LoadState();
    }

    void LoadData()
    {
        TextAsset data = Resources.Load<TextAsset>(DataFileName);
        XmlSerializer serializer = new XmlSerializer(typeof(DataContainer));
        using (StringReader reader = new StringReader(data.text))
        {
            DataContainer = (DataContainer)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// A missing or unreadable save starts a new PlayerConf, so a broken file never stops the game;
    /// the next SaveState overwrites it.
    /// </summary>
    void LoadState()
    {
        if (File.Exists(SavePath))
        {
            try
            {
                using (FileStream file = File.OpenRead(SavePath))
                {
                    PlayerConf = (PlayerConf)new BinaryFormatter().Deserialize(file);
                }
                return;
            }
            catch (Exception e)
            {
                Debug.Log("Save not readable, starting anew: " + e.Message);
            }
        }
        PlayerConf = new PlayerConf();
    }

    public void SaveState()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (FileStream file = File.Create(SavePath))
        {
            new BinaryFormatter().Serialize(file, PlayerConf);
        }
    }

    #region Credits

    public int PlayerCredits
    {
        get { return PlayerConf.Credits; }
    }

    /// <summary>
    /// Saves at once: callers such as the store rows and the social rewards do not save after it.
    /// </summary>
    public void AddCredits(int credits)
    {
        PlayerConf.Credits = PlayerConf.Credits + credits;
        SaveState();
    }

    /// <summary>
    /// Callers check the balance first; this saves at once, like AddCredits.
    /// </summary>
    public void MinusCredits(int credits)
    {
        PlayerConf.Credits = PlayerConf.Credits - credits;
        SaveState();
    }

    #endregion

    #region Game data look-ups (null when the id is unknown)

    public SupplyModel GetSupplyModel(int supplyId)
    {
        return DataContainer.SupplyModels.Find(s => s.Id == supplyId);
    }

    public MissionModel GetMissionModel(int missionId)
    {
        return DataContainer.MissionModels.Find(m => m.Id == missionId);
    }

    public MissionObjective GetMissionObjective(int missionId, int objectiveId)
    {
        MissionModel mission = GetMissionModel(missionId);
        if (mission == null || mission.MissionObjectives == null)
        {
            return null;
        }
        return mission.MissionObjectives.Find(o => o.Id == objectiveId);
    }

    public PlayerModel GetPlayerModel(int heroId)
    {
        return DataContainer.PlayerModels.Find(p => p.Id == heroId);
    }

    public WeaponModel GetWeaponModel(int weaponId)
    {
        return DataContainer.WeaponModels.Find(w => w.Id == weaponId);
    }

    public string GetHeroName(int heroId)
    {
        PlayerModel hero = GetPlayerModel(heroId);
        return hero == null ? string.Empty : hero.PlayerName;
    }

    public string GetWeaponName(int weaponId)
    {
        WeaponModel weapon = GetWeaponModel(weaponId);
        return weapon == null ? string.Empty : weapon.Name;
    }

    #endregion
}
