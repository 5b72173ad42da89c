/*
 * Defines the protobuf-net contract MatchPropStartNtf, with NTCommon at tag 1, the int propId at
 * tag 2 and an NTVector3 destPos at tag 3, all required. It has the same tags and types as
 * MatchPropStartReq, so equal values encode to equal bytes.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchPropStartNtf")]
  public class MatchPropStartNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _propId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"propId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int propId
    {
      get { return _propId; }
      set { _propId = value; }
    }
    private NTVector3 _destPos;
    /// <summary>
    /// destPos is written under tag 3 as a nested, length-prefixed NTVector3 message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"destPos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 destPos
    {
      get { return _destPos; }
      set { _destPos = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
