/*
 * Encodes a three-component float vector as a protobuf-net message whose members are all required,
 * so each coordinate is written even when it is 0.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// A position or direction on the wire, three floats of four bytes each.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NTVector3")]
  public class NTVector3 : global::ProtoBuf.IExtensible
  {
    private float _x;
    /// <summary>
    /// FixedSize stores the float as four raw bytes after a one-byte tag, so a full vector always
    /// takes 3 × (1 + 4) = 15 bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float x
    {
      get { return _x; }
      set { _x = value; }
    }
    private float _y;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float y
    {
      get { return _y; }
      set { _y = value; }
    }
    private float _z;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"z", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float z
    {
      get { return _z; }
      set { _z = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
