/*
 * protobuf-net message with three required fields: unitId as a varint at tag 1, angleY as a 4-byte
 * float at tag 2, and rotateNow as a varint at tag 3.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The player unitId turns to angleY; rotateNow is 1 to turn at once.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerRotate")]
  public class GVEPlayerRotate : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    private float _angleY;
    /// <summary>
    /// No range is applied, so an angle such as 370 or -90 is sent as given.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"angleY", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float angleY
    {
      get { return _angleY; }
      set { _angleY = value; }
    }
    private int _rotateNow;
    /// <summary>
    /// rotateNow is an int, not a bool; 1 encodes to the same single byte either way.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"rotateNow", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rotateNow
    {
      get { return _rotateNow; }
      set { _rotateNow = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
