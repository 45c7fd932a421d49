/*
 * Asset that holds an array of SpellInfo records, each with a spell's stats, icon, text and flags.
 */
using UnityEngine;

public class SpaceD_Spells : ScriptableObject
{
    public SpellInfo[] spells;

    /// <summary>
    /// Looks up by array position, not by SpellInfo.ID; an out-of-range index throws.
    /// </summary>
    public SpellInfo Get(int index)
    {
        return this.spells[index];
    }
}

[System.Serializable]
public class SpellInfo
{
    public int ID;
    public string Name;
    public Texture Icon;
    public string Description;
    public float Range;
    public float Cooldown;
    public float CastTime;
    public float PowerCost;
    [BitMaskAttribute(typeof(SpellInfo_Flags))]
    public SpellInfo_Flags Flags;
}
