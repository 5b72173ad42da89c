/*
 * Relays a fired skill to other clients: the NTCommon header, the skill id, a target point and the
 * list of hits. Its four fields match MatchSkillFireReq in number and format, so either type reads
 * the other's bytes. Unknown fields are kept in extensionObject.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The relayed hits of a fired skill of the actor in common.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchSkillFireNtf")]
  public class MatchSkillFireNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _skillId;
    /// <summary>
    /// skillId is a plain varint. Values from 0 to 127 take one byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"skillId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int skillId
    {
      get { return _skillId; }
      set { _skillId = value; }
    }
    private NTVector3 _destPos;
    /// <summary>
    /// destPos is a nested NTVector3 written as a length-prefixed sub-message under field 3. Here
    /// it is field 3, while in MatchSkillUseNtf it is field 4.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"destPos", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTVector3 destPos
    {
      get { return _destPos; }
      set { _destPos = value; }
    }
    /// <summary>
    /// The list is readonly and created with the object, so it is never null. Each MatchSkillData
    /// is written as its own field 4 entry, and reading keeps their order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchSkillData> _skillDatas = new global::System.Collections.Generic.List<MatchSkillData>();
    [global::ProtoBuf.ProtoMember(4, Name=@"skillDatas", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchSkillData> skillDatas
    {
      get { return _skillDatas; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
