/*
 * Defines the protobuf-net contract MatchItemsPickupReq with four required tagged fields: the
 * nested NTCommon at tag 1 and the ints netID, itemType and actorID at tags 2 to 4. Because the
 * fields are required, protobuf-net writes each one even at zero. Incoming tags this class does
 * not know are kept in the extension object.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchItemsPickupReq")]
  public class MatchItemsPickupReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _netID;
    /// <summary>
    /// Tags 2 to 4 share numbers and types with MatchItemsPickupNtf, so a change to either side has
    /// to be made on both to keep their layouts matched.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"netID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int netID
    {
      get { return _netID; }
      set { _netID = value; }
    }
    private int _itemType;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"itemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int itemType
    {
      get { return _itemType; }
      set { _itemType = value; }
    }
    private int _actorID;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"actorID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int actorID
    {
      get { return _actorID; }
      set { _actorID = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
