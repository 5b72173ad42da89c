/*
 * Defines the protobuf-net contract MatchItemsSpawnReq with the same three required fields and
 * tags as MatchItemsSpawnNtf: NTCommon at 1, netID at 2 and itemType at 3. The wire format carries
 * only tags, so a payload of one type can be read as the other.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchItemsSpawnReq")]
  public class MatchItemsSpawnReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _netID;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"netID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int netID
    {
      get { return _netID; }
      set { _netID = value; }
    }
    private int _itemType;
    /// <summary>
    /// TwosComplement sends itemType as a varint of its bits, so values 0 to 127 take one byte and
    /// any negative value takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"itemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int itemType
    {
      get { return _itemType; }
      set { _itemType = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
