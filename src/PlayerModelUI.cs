/*
 * Inspector-set scene references for one hero: model, avatar, jetpacks, aim bones and weapons.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class PlayerModelUI
{
    public GameObject Model;
    public Avatar Avatar;
    public GameObject[] JetPacks;
	public Transform[] AimBones;
    public WeaponModelUI[] Weapons;
}
