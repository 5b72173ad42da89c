/*
 * One-field protobuf-net message: a required varint unitId at tag 1, plus an extension store for
 * unknown fields.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The player unitId starts reloading.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerReload")]
  public class GVEPlayerReload : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    /// <summary>
    /// Its bytes match GVEPlayerReloadEnd's for the same unitId, since protobuf writes no type
    /// name; which one was sent must be known from elsewhere.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
