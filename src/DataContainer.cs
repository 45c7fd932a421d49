/*
 * Defines the data document's layout and the saved mission progress records. DataContainer and its
 * model classes map onto XML through XmlSerializer attributes: a root Data element carries a
 * Version attribute and repeated WeaponModel, PlayerModel, SupplyModel and MissionModel children,
 * and each mission carries repeated MissionObjective children. MissionProgress and
 * ObjectiveProgress use runtime ISerializable serialization instead. GetObjectData writes named
 * values and the protected constructor reads the same names back, so each pair of keys must stay
 * in sync.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Xml.Schema;

[XmlRoot("Data")]
public class DataContainer
{
    [XmlAttribute("Version")]
    public string Version {get; set;}

    /// <summary>
    /// XmlElement on a list makes each item a direct, repeated child of Data with no wrapping list
    /// element, and the same holds for the other lists here.
    /// </summary>
    [XmlElement("WeaponModel")]
    public List<WeaponModel> WeaponModels { get; set; }

    [XmlElement("PlayerModel")]
    public List<PlayerModel> PlayerModels {get;set;}

    [XmlElement("SupplyModel")]
    public List<SupplyModel> SupplyModels { get; set; }

    [XmlElement("MissionModel")]
    public List<MissionModel> MissionModels { get; set; }
}

/// <summary>
/// One mission definition read from XML: every scalar is an attribute, and only objectives are
/// child elements.
/// </summary>
public class MissionModel
{
    [XmlAttribute("Id")]
    public int Id { get; set; }    

    [XmlAttribute("MissionName")]
    public string MissionName { get; set; }

    [XmlAttribute("MissionDesc")]
    public string MissionDesc { get; set; }

    [XmlAttribute("RewardRankId")]
    public int RewardRankId { get; set; }

    [XmlAttribute("RewardCredits")]
    public int RewardCredits { get; set; }   
    
    [XmlAttribute("SkipPrice")]
    public int SkipPrice { get; set; }

    [XmlElement("MissionObjective")]
    public List<MissionObjective> MissionObjectives {get; set;}

}

public class MissionObjective
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    /// <summary>
    /// XmlSerializer writes and reads an enum attribute as the enum member's name.
    /// </summary>
    [XmlAttribute("MissionObjectiveType")]
    public MissionObjectiveType MissionObjectiveType { get; set; }

    [XmlAttribute("Quantity")]
    public int Quantity { get; set; }

    [XmlAttribute("Icon")]
    public string Icon { get; set; }
}

[Serializable]
public class MissionProgress : ISerializable
{
    /// <summary>
    /// Starts with an empty objectives list, so callers can add to it without a null check.
    /// </summary>
    public MissionProgress(int missionId)
    {
        this.MissionId = missionId;
        this.ObjectivesProgress = new List<ObjectiveProgress>();
    }

    /// <summary>
    /// Deserialization constructor: it looks up the same keys GetObjectData writes, and GetValue
    /// throws if a key is absent.
    /// </summary>
    protected MissionProgress(SerializationInfo info, StreamingContext context)
    {
        this.MissionId = (int)info.GetValue("MissionId", typeof(int));
        this.ObjectivesProgress = (List<ObjectiveProgress>)info.GetValue("ObjectivesProgress", typeof(List<ObjectiveProgress>));
    }

    public int MissionId { get; set; }
    public List<ObjectiveProgress> ObjectivesProgress { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("MissionId", this.MissionId, typeof(int));
        info.AddValue("ObjectivesProgress", this.ObjectivesProgress, typeof(List<ObjectiveProgress>));
    }
}

[Serializable]
public class ObjectiveProgress : ISerializable
{
    public ObjectiveProgress(int objectiveId, MissionObjectiveType missionObjectiveType, int quantity)
    {
        this.ObjectiveId = objectiveId;
        this.MissionObjectiveType = missionObjectiveType;
        this.Quantity = quantity;
    }

    protected ObjectiveProgress(SerializationInfo info, StreamingContext context)
    {
        this.ObjectiveId = (int)info.GetValue("ObjectiveId", typeof(int));
        this.MissionObjectiveType = (MissionObjectiveType)info.GetValue("MissionObjectiveType", typeof(MissionObjectiveType));
        this.Quantity = (int)info.GetValue("Quantity", typeof(int));
    }

    public int ObjectiveId { get; set; }
    public MissionObjectiveType MissionObjectiveType { get; set; }
    public int Quantity { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("ObjectiveId", this.ObjectiveId, typeof(int));
        info.AddValue("MissionObjectiveType", this.MissionObjectiveType, typeof(MissionObjectiveType));
        info.AddValue("Quantity", this.Quantity, typeof(int));
    }
}
