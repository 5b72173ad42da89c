/*
 * Asks to start a room, sending the sender's id and token, the room, and a bool flag. All four
 * fields are required, so protobuf-net writes every one of them, even match = false or an id of 0.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The owner starts the room; match asks the server to fill the free places.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchRoomStartReq")]
  public class MatchRoomStartReq : global::ProtoBuf.IExtensible
  {
    private int _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }
    private string _token;
    /// <summary>
    /// token is written as length-prefixed UTF-8 right after id. This class checks neither value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string token
    {
      get { return _token; }
      set { _token = value; }
    }
    private int _roomId;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"roomId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int roomId
    {
      get { return _roomId; }
      set { _roomId = value; }
    }
    private bool _match;
    /// <summary>
    /// With DataFormat.Default, a bool is written as a one-byte varint, 0 or 1. Because of
    /// IsRequired, false is written too, so the field is always present on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"match", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool match
    {
      get { return _match; }
      set { _match = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
