/*
 * Opens a co-op session: sessId and ownerId as required varints, then the roster as repeated
 * MatchGveMember submessages under tag 3. MatchGveReportReq and MatchGveCompleteReq also carry a
 * sessId field.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// A co-op session starts: its id, the owner's member slot and the members.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveStartNtf")]
  public class MatchGveStartNtf : global::ProtoBuf.IExtensible
  {
    private int _sessId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"sessId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sessId
    {
      get { return _sessId; }
      set { _sessId = value; }
    }
    private int _ownerId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ownerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ownerId
    {
      get { return _ownerId; }
      set { _ownerId = value; }
    }
    /// <summary>
    /// Has no setter and is filled in place, keeping the roster in the order it was sent.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchGveMember> _members = new global::System.Collections.Generic.List<MatchGveMember>();
    [global::ProtoBuf.ProtoMember(3, Name=@"members", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchGveMember> members
    {
      get { return _members; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
