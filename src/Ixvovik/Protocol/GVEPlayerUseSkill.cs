/*
 * Requests a skill use with four required fields: the actor, the skill, the target unit and the
 * target position. Because targetId and targetPos are both always written, a skill aimed at a
 * point still carries some targetId value, and a skill aimed at a unit still carries a position.
 * The message itself does not mark which of the two applies.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The player unitId uses skillId on targetId at targetPos.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerUseSkill")]
  public class GVEPlayerUseSkill : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    private int _skillId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"skillId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int skillId
    {
      get { return _skillId; }
      set { _skillId = value; }
    }
    /// <summary>
    /// Written as a plain varint under tag 3 even when it is zero.
    /// </summary>
    private int _targetId;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"targetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int targetId
    {
      get { return _targetId; }
      set { _targetId = value; }
    }
    /// <summary>
    /// Nested NTVector3 written as a length-prefixed submessage under tag 4. It is null until it is
    /// assigned.
    /// </summary>
    private NTVector3 _targetPos;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"targetPos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 targetPos
    {
      get { return _targetPos; }
      set { _targetPos = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
