/*
 * Reports a cover change as three required fields: the moving unit, an int direction and the
 * standing position as a nested NTVector3 message. Which int means left and which means right is
 * agreed between sender and receiver. The field itself is only a plain varint under tag 2.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The player unitId moves to the next cover left or right (direction), standing at pos.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerSwitchCover")]
  public class GVEPlayerSwitchCover : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    /// <summary>
    /// A negative direction value would take ten bytes, because TwosComplement does not use zigzag
    /// encoding.
    /// </summary>
    private int _direction;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"direction", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int direction
    {
      get { return _direction; }
      set { _direction = value; }
    }
    /// <summary>
    /// Serialized as a length-prefixed submessage under tag 3, and null until it is assigned.
    /// </summary>
    private NTVector3 _pos;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"pos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 pos
    {
      get { return _pos; }
      set { _pos = value; }
    }
    /// <summary>
    /// Keeps undeclared fields for round trips.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
