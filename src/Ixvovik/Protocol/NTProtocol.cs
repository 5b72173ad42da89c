/*
 * Wraps every frame as a protobuf-net message whose payload is itself a serialized message kept as
 * raw bytes. The envelope can be decoded without knowing the inner contract, and data is
 * deserialized in a second step. Only version and type are required, so a frame holding just those
 * two is complete.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The envelope of every TCP frame: version and type (0 data, 99 ping), then the service (stype), the
  /// message id (dtype) and the inner message's bytes. A ping carries only version and type.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NTProtocol")]
  public class NTProtocol : global::ProtoBuf.IExtensible
  {
    private int _version;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"version", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int version
    {
      get { return _version; }
      set { _version = value; }
    }
    private int _type;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }
    private int _stype;
    /// <summary>
    /// With DefaultValue 0, protobuf-net omits stype when it is 0, so a ping built with stype and
    /// dtype left at 0 writes neither field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"stype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int stype
    {
      get { return _stype; }
      set { _stype = value; }
    }
    private int _dtype;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"dtype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int dtype
    {
      get { return _dtype; }
      set { _dtype = value; }
    }
    private byte[] _data;
    /// <summary>
    /// A null array is left out of the output, which is how a ping ends up with no payload.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public byte[] data
    {
      get { return _data; }
      set { _data = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
