/*
 * Asks the server to remove a member from a room, using three required ints: the sender's id, the
 * room and the target. Unlike MatchRoomChangeStateReq and MatchRoomStartReq, it carries no token
 * field.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The owner (id is its member slot) removes the member target from the room.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchRoomKickReq")]
  public class MatchRoomKickReq : global::ProtoBuf.IExtensible
  {
    private int _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }
    private int _roomId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roomId
    {
      get { return _roomId; }
      set { _roomId = value; }
    }
    private int _target;
    /// <summary>
    /// target is field 3 here but field 1 in MatchRoomKickNtf, so these bytes do not parse as a
    /// MatchRoomKickNtf with the same target.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"target", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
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
