/*
 * Holds one hit of a skill inside the skillDatas lists of MatchSkillFireReq and MatchSkillFireNtf.
 * It has three required ints and, unlike MatchShotData, no position or direction.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// One hit of a skill: the net ID hit (-1 for nothing), the body part and the value dealt.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchSkillData")]
  public class MatchSkillData : global::ProtoBuf.IExtensible
  {
    private int _hitNetID;
    /// <summary>
    /// A -1 here is a ten-byte varint, while any value from 0 to 127 fits in one byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"hitNetID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitNetID
    {
      get { return _hitNetID; }
      set { _hitNetID = value; }
    }
    private int _hitPart;
    /// <summary>
    /// hitPart is stored as sent, with no link checked between it and hitNetID.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"hitPart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitPart
    {
      get { return _hitPart; }
      set { _hitPart = value; }
    }
    private int _finalValue;
    /// <summary>
    /// finalValue is written exactly as given. This class neither clamps it nor checks its sign.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"finalValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int finalValue
    {
      get { return _finalValue; }
      set { _finalValue = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
