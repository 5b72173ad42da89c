/*
 * A death notice: the NTCommon block comes first, then killer, weaponId and hitpart follow as
 * required varints under tags 2 to 4. Every field is required, so a death with no killer or weapon
 * still carries whatever int the sender placed in those slots.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The actor in common died: who killed it, with which weapon, hit where.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchDieNtf")]
  public class MatchDieNtf : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// A nested message written as a length-prefixed submessage under tag 1. NTCommon's own
    /// contract decodes its contents.
    /// </summary>
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// An int id, sent as a plain varint. A negative id would take ten bytes.
    /// </summary>
    private int _killer;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"killer", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int killer
    {
      get { return _killer; }
      set { _killer = value; }
    }
    private int _weaponId;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"weaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int weaponId
    {
      get { return _weaponId; }
      set { _weaponId = value; }
    }
    /// <summary>
    /// hitpart is an int code whose meaning is agreed between sender and receiver. It is always
    /// written, even when it is zero.
    /// </summary>
    private int _hitpart;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"hitpart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitpart
    {
      get { return _hitpart; }
      set { _hitpart = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
