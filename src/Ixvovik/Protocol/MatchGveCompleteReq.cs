/*
 * A two-field request: the required NTCommon block under tag 1 and the sessId of the session being
 * ended under tag 2.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The host ends the co-op session.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveCompleteReq")]
  public class MatchGveCompleteReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// Plain varint, always written, even for a session id of zero.
    /// </summary>
    private int _sessId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"sessId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sessId
    {
      get { return _sessId; }
      set { _sessId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
