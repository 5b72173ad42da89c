/*
 * Carries a batch of shots from the firing client: the NTCommon header, a count and the
 * MatchShotData list. Its layout is the same as MatchShotNtf, so the same bytes parse as either
 * type.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// A batch of shots fired by the actor in common.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchShotReq")]
  public class MatchShotReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _count;
    /// <summary>
    /// As a varint, a count of 3 takes one byte. IsRequired makes protobuf-net write it even when
    /// it is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int count
    {
      get { return _count; }
      set { _count = value; }
    }
    /// <summary>
    /// An empty list writes no field 3 at all. A reader then gets an empty list, not null, while
    /// count can still hold any number.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchShotData> _shotData = new global::System.Collections.Generic.List<MatchShotData>();
    [global::ProtoBuf.ProtoMember(3, Name=@"shotData", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchShotData> shotData
    {
      get { return _shotData; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
