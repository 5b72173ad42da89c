/*
 * Defines the protobuf-net contract MatchPropUseReq, with the nested NTCommon at tag 1, the
 * required propId at tag 2, the required NTVector3 destPos at tag 3 and a repeated MatchPropData
 * list at tag 4. Its layout is identical to MatchPropUseNtf.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchPropUseReq")]
  public class MatchPropUseReq : global::ProtoBuf.IExtensible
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
    /// <summary>
    /// Tag 4 is repeated and not required, so an empty propDatas sends nothing. A reader then sees
    /// an empty list, because the field starts as a new List and has no setter; decoded entries are
    /// appended to that same list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchPropData> _propDatas = new global::System.Collections.Generic.List<MatchPropData>();
    [global::ProtoBuf.ProtoMember(4, Name=@"propDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchPropData> propDatas
    {
      get { return _propDatas; }
    }

    private NTVector3 _destPos;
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
