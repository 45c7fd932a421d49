/*
 * XML-mapped hero definition: name, hit points, defense, base values and unlock price come from
 * same-named attributes, and the ability from a nested PlayerAbility element.
 */
using System.Xml.Serialization;

public class PlayerModel
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("PlayerName")]
    public string PlayerName { get; set; }

    [XmlAttribute("PlayerHp")]
    public float PlayerHp { get; set; }

    [XmlAttribute("PlayerDef")]
    public float PlayerDef { get; set; }

    [XmlAttribute("UnlockPrice")]
    public int UnlockPrice { get; set; }

	[XmlAttribute("BaseHp")]
	public float BaseHp { get; set; }
	
	[XmlAttribute("BaseDef")]
	public float BaseDef { get; set; }

    [XmlElement("PlayerAbility")]
    public PlayerAbility PlayerAbility { get; set; }
}
