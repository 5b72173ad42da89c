/*
 * Holds one repeated field: a MatchGveMemberLoots entry per member, each wrapping that member's
 * list of MatchGveLootItem. The result is a two-level list of item ids and counts keyed by member
 * mid.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The loots of each member at the end of a co-op stage.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveReportNtf")]
  public class MatchGveReportNtf : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The only field is repeated, so a notice with no entries serializes to zero bytes.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchGveMemberLoots> _loots = new global::System.Collections.Generic.List<MatchGveMemberLoots>();
    [global::ProtoBuf.ProtoMember(1, Name=@"loots", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchGveMemberLoots> loots
    {
      get { return _loots; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
