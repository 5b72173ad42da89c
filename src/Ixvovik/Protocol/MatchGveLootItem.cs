/*
 * The smallest loot unit: two required varints, itemId and itemCount. Instances sit inside
 * MatchGveMemberLoots.items, which in turn is listed in MatchGveReportNtf.loots.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// An item won: its id and count.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveLootItem")]
  public class MatchGveLootItem : global::ProtoBuf.IExtensible
  {
    private int _itemId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"itemId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int itemId
    {
      get { return _itemId; }
      set { _itemId = value; }
    }
    /// <summary>
    /// Both fields are always written, so an entry with a count of zero still appears on the wire.
    /// </summary>
    private int _itemCount;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"itemCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int itemCount
    {
      get { return _itemCount; }
      set { _itemCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
