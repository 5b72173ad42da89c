/*
 * Defines the protobuf-net contract MatchLeaveRoomNtf with the required roomId and memId at tags 1
 * and 2 and an optional ownerId at tag 3. Unknown tags are kept in the extension object.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchLeaveRoomNtf")]
  public class MatchLeaveRoomNtf : global::ProtoBuf.IExtensible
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
    private int _ownerId;
    /// <summary>
    /// Optional with a default of 0: an ownerId of 0 is not written, and a reader that finds no tag
    /// 3 keeps 0, so absent and zero cannot be told apart.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ownerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int ownerId
    {
      get { return _ownerId; }
      set { _ownerId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
