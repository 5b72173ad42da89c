/*
 * Holds the server's notice that a random match was formed, as a protobuf-net contract: the
 * NTCommon header, a list of MatchEnemy entries and three required ints. protobuf-net fills it
 * field by field while reading. Fields this contract does not declare are kept in extensionObject,
 * so serializing the object again does not drop them.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The match found: this client's own net ID in common, every fighter, the host and the stage seed.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchRandomNtf")]
  public class MatchRandomNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// Getter-only and created with the object, so it is never null. Reading adds one entry for
    /// each field 2 found. An empty list writes nothing, so a reader gets zero enemies rather than
    /// null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchEnemy> _enemies = new global::System.Collections.Generic.List<MatchEnemy>();
    [global::ProtoBuf.ProtoMember(2, Name=@"enemies", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchEnemy> enemies
    {
      get { return _enemies; }
    }
    private int _hostNetId;
    /// <summary>
    /// TwosComplement writes the int as a plain varint. Values from 0 to 127 take one byte, and any
    /// negative value takes ten. IsRequired makes protobuf-net write it even when it is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"hostNetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hostNetId
    {
      get { return _hostNetId; }
      set { _hostNetId = value; }
    }
    private int _randomPos;
    /// <summary>
    /// randomPos and stageSeed are stored exactly as received. This class neither derives nor
    /// checks them.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"randomPos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int randomPos
    {
      get { return _randomPos; }
      set { _randomPos = value; }
    }
    private int _stageSeed;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"stageSeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int stageSeed
    {
      get { return _stageSeed; }
      set { _stageSeed = value; }
    }
    /// <summary>
    /// Stores fields this contract does not declare. GetExtensionObject creates the store only when
    /// createIfMissing is true; otherwise it returns the existing store or null.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
