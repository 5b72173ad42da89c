/*
 * Relays a weapon switch with the header and the weapon id. It has the same two fields as
 * MatchSwitchWeaponReq, so bytes of one read as the other.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The weapon the actor in common now holds.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchSwitchWeaponNtf")]
  public class MatchSwitchWeaponNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _weaponId;
    /// <summary>
    /// weaponId is written even when 0 because of IsRequired. This class does not check it against
    /// any list of weapons.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"weaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int weaponId
    {
      get { return _weaponId; }
      set { _weaponId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
