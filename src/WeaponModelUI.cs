/*
 * Inspector references for one weapon: its model, type and fire point.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponModelUI
{
    public GameObject Model;
    public WeaponType WeaponType;
    public Transform FirePoint;
}
