using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Scene model and weapon objects for one hero.
/// </summary>
[Serializable]
public class HeroModel
{
    public GameObject Model;
	public GameObject[] Weapons;
}
