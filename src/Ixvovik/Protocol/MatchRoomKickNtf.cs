/*
 * Carries one required int, the removed member, as protobuf-net field 1.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The member target was removed from the room.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchRoomKickNtf")]
  public class MatchRoomKickNtf : global::ProtoBuf.IExtensible
  {
    private int _target;
    /// <summary>
    /// A target of 0 is still written, because IsRequired stops protobuf-net from skipping default
    /// values.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"target", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int target
    {
      get { return _target; }
      set { _target = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
