/*
 * HeroUpgrade keeps a hero's health and defense upgrade values in ObscuredFloat, starting at zero,
 * and serializes them as plain floats under fixed keys. HeroUpgradeUI groups the inspector
 * references for one upgrade row.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;
using TMPro;
using UnityEngine;

[Serializable]
public class HeroUpgrade : ISerializable
{
    public HeroUpgrade(int heroId)
    {
        HeroId = heroId;
        Health = 0.0f;
        Defense = 0.0f;
    }

    /// <summary>
    /// Reads back the keys GetObjectData writes; renaming one on either side makes GetValue fail on
    /// load.
    /// </summary>
    private HeroUpgrade(SerializationInfo info, StreamingContext context) 
    {
        HeroId = (int)info.GetValue("HeroId", typeof(int));
        Health = (float)info.GetValue("Health", typeof(float));
        Defense = (float)info.GetValue("Defense", typeof(float));
    }

    public int HeroId { get; set; }
    public ObscuredFloat Health { get; set; }
    public ObscuredFloat Defense { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("HeroId", HeroId);
        info.AddValue("Health", (float)Health);
        info.AddValue("Defense", (float)Defense);
    }
}

[Serializable]
public class HeroUpgradeUI
{
	public TextMeshPro coinsTxt;
	public UIProgressBar progresssBar;
	public GameObject upgradeButton;
}
