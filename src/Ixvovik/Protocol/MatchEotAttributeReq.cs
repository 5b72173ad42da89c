/*
 * Carries the same parallel netID and value lists as MatchEotAttributeNtf, plus a required
 * NTCommon block under tag 1. That block moves the list tags to 2 and 3, so the bytes of one
 * message cannot be read as the other.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// Effect-over-time values: netID[i] takes value[i].
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchEotAttributeReq")]
  public class MatchEotAttributeReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// Unpacked, so each id is preceded by its own tag-2 key. An empty list emits no bytes.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _netID = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(2, Name=@"netID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> netID
    {
      get { return _netID; }
    }
    /// <summary>
    /// Pairs with netID by index. A reader matches value[i] to netID[i], so both lists need the
    /// same length and order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _value = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(3, Name=@"value", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> value
    {
      get { return _value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
