/*
 * Tracks one weapon's power and range upgrade values in ObscuredFloat, starting at zero, and
 * serializes them as plain floats under the keys WeaponId, Power and Range.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class WeaponUpgrade : ISerializable
{
    public WeaponUpgrade(int weaponId)
    {
        WeaponId = weaponId;
        Power = 0.0f;
        Range = 0.0f;
    }

    /// <summary>
    /// Reads the same three keys GetObjectData writes; all must be present or loading the object
    /// fails.
    /// </summary>
    private WeaponUpgrade(SerializationInfo info, StreamingContext context) 
    {
        WeaponId = (int)info.GetValue("WeaponId", typeof(int));
        Power = (float)info.GetValue("Power", typeof(float));
        Range = (float)info.GetValue("Range", typeof(float));
    }

    public int WeaponId { get; set; }
    public ObscuredFloat Power { get; set; }
    public ObscuredFloat Range { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("WeaponId", WeaponId);
        info.AddValue("Power", (float)Power);
        info.AddValue("Range", (float)Range);
    }
}
