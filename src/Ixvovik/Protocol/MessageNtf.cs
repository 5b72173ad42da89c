/*
 * A protobuf-net contract for a pushed notice, with an integer kind in field 1 and a string body
 * in field 2, both required. The body stays plain text here, so turning the JSON into objects is
 * left to whoever reads data.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// A server push (dtype 98). type is a NotifyMsgType; data is the JSON body of the notice.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MessageNtf")]
  public class MessageNtf : global::ProtoBuf.IExtensible
  {
    private int _type;
    /// <summary>
    /// TwosComplement writes type as a plain varint, so a small positive kind takes one byte and a
    /// negative one takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int type
    {
      get { return _type; }
      set { _type = value; }
    }
    private string _data;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string data
    {
      get { return _data; }
      set { _data = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
