/*
 * XML-mapped hero ability record; each property is read from the attribute of the same name.
 */
using System.Xml.Serialization;

public class PlayerAbility
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("PlayerAbilityType")]
    public PlayerAbilityType PlayerAbilityType { get; set; }

    [XmlAttribute("PlayerAbilityIcon")]
    public string PlayerAbilityIcon { get; set; }

    [XmlAttribute("TriggerPercentage")]
    public float TriggerPercentage { get; set; }
}
