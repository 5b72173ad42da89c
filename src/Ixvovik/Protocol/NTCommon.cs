namespace Ixvovik.Protocol
{
  /// <summary>
  /// Header of the match messages: the net ID of the actor or manager the message is for.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NTCommon")]
  public class NTCommon : global::ProtoBuf.IExtensible
  {
    private int _netId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"netId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int netId
    {
      get { return _netId; }
      set { _netId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
