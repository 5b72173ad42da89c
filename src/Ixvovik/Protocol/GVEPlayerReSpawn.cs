/*
 * protobuf-net message with four required fields at tags 1 to 4: unitId, byCoin, coin and saverId,
 * plus an extension store for unknown fields.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The player unitId comes back, by the coins of saverId or when the timer ran out.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerReSpawn")]
  public class GVEPlayerReSpawn : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    /// <summary>
    /// TwosComplement makes a negative unitId take ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    private bool _byCoin;
    /// <summary>
    /// A bool is written as a one-byte varint, 0 or 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"byCoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool byCoin
    {
      get { return _byCoin; }
      set { _byCoin = value; }
    }
    private int _coin;
    /// <summary>
    /// Being required, coin and saverId are written even when byCoin is false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"coin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int coin
    {
      get { return _coin; }
      set { _coin = value; }
    }
    private int _saverId;
    /// <summary>
    /// saverId is a plain int at tag 4; its use when byCoin is false is not decided here.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"saverId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int saverId
    {
      get { return _saverId; }
      set { _saverId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
