/*
 * Builds a client's request for a random match: the NTCommon header, the user's ID and a mode
 * number. All three fields are required, so protobuf-net writes them even when they hold default
 * values.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// Asks for a random PVP match in the given room mode.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchRandomReq")]
  public class MatchRandomReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _userID;
    /// <summary>
    /// Because of IsRequired, a userID of 0 is still written as field 2 instead of being left out.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"userID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int userID
    {
      get { return _userID; }
      set { _userID = value; }
    }
    private int _mode;
    /// <summary>
    /// mode is a bare int. This class accepts any value and checks nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int mode
    {
      get { return _mode; }
      set { _mode = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
