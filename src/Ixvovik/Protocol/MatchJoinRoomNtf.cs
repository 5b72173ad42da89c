/*
 * Defines the protobuf-net contract MatchJoinRoomNtf with the required ints roomId, ownerId,
 * roomType and roomMode at tags 1, 2, 4 and 5, and a repeated list of MatchRoomMember at tag 3.
 * Unlike the item, move and prop messages, it carries no NTCommon. Tags this class does not
 * declare survive in the extension object.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchJoinRoomNtf")]
  public class MatchJoinRoomNtf : global::ProtoBuf.IExtensible
  {
    private int _roomId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roomId
    {
      get { return _roomId; }
      set { _roomId = value; }
    }
    private int _ownerId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"ownerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int ownerId
    {
      get { return _ownerId; }
      set { _ownerId = value; }
    }
    /// <summary>
    /// The list is readonly with no setter, so deserialising appends each MatchRoomMember to it.
    /// Reading into an instance that already has members therefore adds to them. An empty list
    /// writes no tag 3.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchRoomMember> _members = new global::System.Collections.Generic.List<MatchRoomMember>();
    [global::ProtoBuf.ProtoMember(3, Name=@"members", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchRoomMember> members
    {
      get { return _members; }
    }

    private int _roomType;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"roomType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roomType
    {
      get { return _roomType; }
      set { _roomType = value; }
    }
    private int _roomMode;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"roomMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roomMode
    {
      get { return _roomMode; }
      set { _roomMode = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
