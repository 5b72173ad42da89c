/*
 * Holds one entry of the events list in MatchResultNtf: an event number and a string, written as
 * required protobuf-net fields 1 and 2.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// An event earned in the match (EnumPVPResultEvent), with its text parameter.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchResultEvent")]
  public class MatchResultEvent : global::ProtoBuf.IExtensible
  {
    private int _eventType;
    /// <summary>
    /// eventType is written as a varint and is not checked against any enum here, so any int
    /// survives a round trip unchanged.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"eventType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int eventType
    {
      get { return _eventType; }
      set { _eventType = value; }
    }
    private string _param3;
    /// <summary>
    /// The string is written as length-prefixed UTF-8, so its size on the wire grows with its byte
    /// count, not its character count.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"param3", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string param3
    {
      get { return _param3; }
      set { _param3 = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
