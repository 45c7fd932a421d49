/*
 * SupplyOwned records how many of one supply the player holds, and SupplyUpgrade records that
 * supply's upgraded duration time. Both start at zero, keep the value in an obscured type and
 * write it out as a plain number through ISerializable.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Runtime.Serialization;

[Serializable]
public class SupplyOwned : ISerializable
{
    public SupplyOwned(int supplyId)
    {
        SupplyId = supplyId;
        Quantity = 0;
    }

    /// <summary>
    /// ISerializable deserialization calls this constructor, and its keys must match those
    /// GetObjectData writes.
    /// </summary>
    private SupplyOwned(SerializationInfo info, StreamingContext context) 
    {
        SupplyId = (int)info.GetValue("SupplyId", typeof(int));
        Quantity = (int)info.GetValue("Quantity", typeof(int));
    }

    public int SupplyId { get; set; }
    public ObscuredInt Quantity { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("SupplyId", SupplyId);
        // The explicit cast stores the plain int rather than the ObscuredInt wrapper.
        info.AddValue("Quantity", (int)Quantity);
    }
}

[Serializable]
public class SupplyUpgrade : ISerializable
{
    public SupplyUpgrade(int supplyId)
    {
        SupplyId = supplyId;
        DurationTime = 0.0f;
    }

    private SupplyUpgrade(SerializationInfo info, StreamingContext context) 
    {
        SupplyId = (int)info.GetValue("SupplyId", typeof(int));
        DurationTime = (float)info.GetValue("DurationTime", typeof(float));
    }

    public int SupplyId { get; set; }
    public ObscuredFloat DurationTime { get; set; }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("SupplyId", SupplyId);
        info.AddValue("DurationTime", (float)DurationTime);
    }
}
