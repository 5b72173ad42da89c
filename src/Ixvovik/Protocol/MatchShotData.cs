/*
 * Holds one shot inside the shotData lists of MatchShotReq and MatchShotNtf. It has two NTVector3
 * sub-messages, the direction and the hit point, and three ints for what was hit and the damage.
 * Each instance is written as one length-prefixed entry of its parent's list.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// One shot: its direction, what it hit (net ID and body part, -1 for nothing), where, and the damage.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchShotData")]
  public class MatchShotData : global::ProtoBuf.IExtensible
  {
    private NTVector3 _direction;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"direction", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 direction
    {
      get { return _direction; }
      set { _direction = value; }
    }
    private int _hitNetID;
    /// <summary>
    /// The -1 used for a miss costs ten bytes as a TwosComplement varint, because ZigZag encoding
    /// is not used. A small ID such as 5 takes one byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"hitNetID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitNetID
    {
      get { return _hitNetID; }
      set { _hitNetID = value; }
    }
    private int _hitPart;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"hitPart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitPart
    {
      get { return _hitPart; }
      set { _hitPart = value; }
    }
    private NTVector3 _hitPos;
    /// <summary>
    /// hitPos is required like the other fields and is kept as sent even when hitNetID is -1. This
    /// class does not tie the two together.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"hitPos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 hitPos
    {
      get { return _hitPos; }
      set { _hitPos = value; }
    }
    private int _finalDamage;
    /// <summary>
    /// finalDamage has no range check. A negative value is stored and written as given, taking ten
    /// bytes on the wire.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"finalDamage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int finalDamage
    {
      get { return _finalDamage; }
      set { _finalDamage = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
