/*
 * Defines the protobuf-net contract MatchItemsPickupNtf. Its tags 1 to 4 match MatchItemsPickupReq
 * in number and type, and it adds value at tag 5. All five fields are required, so each is written
 * even when it is zero. Tags this class does not declare are kept in the extension object.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchItemsPickupNtf")]
  public class MatchItemsPickupNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    /// <summary>
    /// DataFormat.Default sends NTCommon as a nested, length-prefixed message under tag 1.
    /// </summary>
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
    private int _value;
    /// <summary>
    /// Inside the setter below, value is the incoming argument and not this property, so _value =
    /// value stores the new number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int value
    {
      get { return _value; }
      set { _value = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
