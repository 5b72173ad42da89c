/*
 * Relays a skill step to other clients: the header, skill id, step number, target point and target
 * id. Field numbers and formats match MatchSkillUseReq, so both types read the same bytes. Field 3
 * is a varint here but a sub-message in MatchSkillFireNtf, so those two types cannot stand in for
 * each other.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The relayed skill step of the actor in common.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchSkillUseNtf")]
  public class MatchSkillUseNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _skillId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"skillId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int skillId
    {
      get { return _skillId; }
      set { _skillId = value; }
    }
    private int _skillStep;
    /// <summary>
    /// skillStep is stored as sent. This class does not check it against skillId or any limit on
    /// steps.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"skillStep", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int skillStep
    {
      get { return _skillStep; }
      set { _skillStep = value; }
    }
    private NTVector3 _destPos;
    /// <summary>
    /// destPos comes after skillStep here, so it is field 4, not field 3 as in the fire messages.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"destPos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 destPos
    {
      get { return _destPos; }
      set { _destPos = value; }
    }
    private int _targetId;
    /// <summary>
    /// targetId is required, so a value of 0 is still written, taking one byte. A negative ID takes
    /// ten bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"targetId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int targetId
    {
      get { return _targetId; }
      set { _targetId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
