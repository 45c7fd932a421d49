/*
 * Holds one weapon's stats as plain data that XmlSerializer reads and writes, storing every
 * property as an XML attribute named after it.
 */
using System.Xml.Serialization;

/// <summary>
/// XmlSerializer relies on the public parameterless constructor this class gets by declaring none.
/// </summary>
public class WeaponModel
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("WeaponType")]
    public WeaponType WeaponType { get; set; }

    [XmlAttribute("Name")]
    public string Name { get; set; }

    [XmlAttribute("Power")]
    public float Power { get; set; }

    [XmlAttribute("Range")]
    public float Range { get; set; }

    [XmlAttribute("FireSpeed")]
    public float FireSpeed { get; set; }

    [XmlAttribute("UnlockPrice")]
    public int UnlockPrice { get; set; }

    [XmlAttribute("BaseDamage")]
    public float BaseDamage { get; set; }

    [XmlAttribute("BaseRange")]
    public float BaseRange { get; set; }
}
