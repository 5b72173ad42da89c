/*
 * Carries only the required NTCommon block under tag 1. Apart from that block, the kind of message
 * is the whole payload.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// Tells the server that this client has loaded the match.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchInitCompleteReq")]
  public class MatchInitCompleteReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// Keeps undeclared fields across a round trip.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
