/*
 * Defines the protobuf-net contract MatchMoveToReq, with NTCommon at tag 1 and obstacleId at tag
 * 2, both required. It matches MatchMoveToNtf tag for tag, and unknown tags are kept in the
 * extension object.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchMoveToReq")]
  public class MatchMoveToReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _obstacleId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"obstacleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int obstacleId
    {
      get { return _obstacleId; }
      set { _obstacleId = value; }
    }
    /// <summary>
    /// Stays null until GetExtensionObject is asked to create it, and then keeps fields this
    /// contract does not declare.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
