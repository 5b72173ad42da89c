/*
 * Defines the protobuf-net contract MatchItemsUseNtf with NTCommon at tag 1, itemType at tag 2 and
 * value at tag 3. All three are required and are written even when zero. It mirrors
 * MatchItemsUseReq with value added, and it keeps unrecognised fields in its extension object.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchItemsUseNtf")]
  public class MatchItemsUseNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _itemType;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"itemType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int itemType
    {
      get { return _itemType; }
      set { _itemType = value; }
    }
    private int _value;
    /// <summary>
    /// Inside the setter below, value is the incoming argument and not this property, so _value =
    /// value stores the new number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
