/*
 * Same byte layout as MatchInitRsp and MatchInitCompleteReq: one required NTCommon submessage
 * under tag 1. Since protobuf does not write the type name, the transport has to tell these
 * messages apart.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// Match set-up notice for the actor in common.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchInitNtf")]
  public class MatchInitNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// Preserves unknown tags when the message is written again.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
