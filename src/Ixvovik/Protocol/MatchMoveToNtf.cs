/*
 * Defines the protobuf-net contract MatchMoveToNtf, with a nested NTCommon at tag 1 and a required
 * int obstacleId at tag 2, which is the same layout as MatchMoveToReq.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchMoveToNtf")]
  public class MatchMoveToNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _obstacleId;
    /// <summary>
    /// TwosComplement writes obstacleId as a varint. A value of 0 is still sent because the field
    /// is required.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"obstacleId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int obstacleId
    {
      get { return _obstacleId; }
      set { _obstacleId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
