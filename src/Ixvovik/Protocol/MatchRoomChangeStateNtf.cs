/*
 * Tells room members that one member's state changed, using three required ints: the room, the
 * member and the new state. It differs from MatchRoomChangeStateReq in layout, because roomId and
 * state sit on different field numbers there. Bytes written as one type therefore cannot be read
 * as the other.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The member memId of the room now has state.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchRoomChangeStateNtf")]
  public class MatchRoomChangeStateNtf : global::ProtoBuf.IExtensible
  {
    private int _roomId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roomId
    {
      get { return _roomId; }
      set { _roomId = value; }
    }
    private int _memId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"memId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int memId
    {
      get { return _memId; }
      set { _memId = value; }
    }
    private int _state;
    /// <summary>
    /// No range check is done here: whatever int arrives is stored as it is.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int state
    {
      get { return _state; }
      set { _state = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
