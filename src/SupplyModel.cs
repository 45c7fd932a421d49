/*
 * XML-mapped definition of a supply: id, effect type, name, icon, price, duration, reuse time and
 * the SoundUp and SoundDown names, each read from a same-named attribute.
 */
using UnityEngine;
using System.Xml.Serialization;

public class SupplyModel
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("EffectType")]
    public EffectType EffectType { get; set; }
    
    [XmlAttribute("Name")]
    public string Name { get; set; }
    
    [XmlAttribute("IconName")]
    public string IconName { get; set; }
    
    [XmlAttribute("Price")]
    public int Price { get; set; }

    [XmlAttribute("DurationTime")]
    public float DurationTime { get; set; }

    [XmlAttribute("ReuseTime")]
    public float ReuseTime { get; set; }

    [XmlAttribute("SoundUp")]
    public string SoundUp { get; set; }
    [XmlAttribute("SoundDown")]
    public string SoundDown { get; set; }
}
