/*
 * Groups loot by member: a required mid, then any number of MatchGveLootItem submessages under tag
 * 2. A member who won nothing sends only mid.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The items won by the member mid.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveMemberLoots")]
  public class MatchGveMemberLoots : global::ProtoBuf.IExtensible
  {
    private int _mid;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"mid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int mid
    {
      get { return _mid; }
      set { _mid = value; }
    }
    /// <summary>
    /// Has no setter and is appended to in place. The order of the items is kept in the serialized
    /// output.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchGveLootItem> _items = new global::System.Collections.Generic.List<MatchGveLootItem>();
    [global::ProtoBuf.ProtoMember(2, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchGveLootItem> items
    {
      get { return _items; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
