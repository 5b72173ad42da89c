/*
 * Describes a batch of shots as a protobuf message: the shooter's unitId and a count as required
 * varints, then the shot records under tag 3. count is its own field, and nothing in this class
 * ties it to the length of shootDatas, so a sender sets both.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// A batch of shots of the player unitId.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerSendShoot")]
  public class GVEPlayerSendShoot : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    /// <summary>
    /// TwosComplement writes a plain varint. A count of 3 goes out as the tag byte 0x10 (tag 2,
    /// wire type 0) followed by 0x03, while any negative value takes ten bytes.
    /// </summary>
    private int _count;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int count
    {
      get { return _count; }
      set { _count = value; }
    }
    /// <summary>
    /// Has no setter and is filled in place. Each MatchShotData is written as a separate
    /// length-prefixed submessage under tag 3, in list order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchShotData> _shootDatas = new global::System.Collections.Generic.List<MatchShotData>();
    [global::ProtoBuf.ProtoMember(3, Name=@"shootDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchShotData> shootDatas
    {
      get { return _shootDatas; }
    }
    /// <summary>
    /// Keeps fields with undeclared tags so they survive a round trip through this class.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
