/*
 * protobuf-net contract with two required fields: id as a varint at tag 1 and token as a
 * length-prefixed UTF-8 string at tag 2. The extension object keeps any unknown fields met while
 * reading.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// Sent first on a new session (stype 0, dtype 100): the player id and the login token.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AuthReq")]
  public class AuthReq : global::ProtoBuf.IExtensible
  {
    private int _id;
    /// <summary>
    /// IsRequired makes protobuf-net write the field even when it holds 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }
    private string _token;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"token", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string token
    {
      get { return _token; }
      set { _token = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
