/*
 * protobuf-net message with a required varint id at tag 1 and a required float progress at tag 2,
 * plus an extension store for unknown fields.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// How far the member id has loaded the level, 0 to 1.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVELoadProgress")]
  public class GVELoadProgress : global::ProtoBuf.IExtensible
  {
    private int _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }
    private float _progress;
    /// <summary>
    /// FixedSize writes the float as 4 raw bytes, so 0 and 1 cost the same; no 0 to 1 range is
    /// enforced here.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"progress", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float progress
    {
      get { return _progress; }
      set { _progress = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
