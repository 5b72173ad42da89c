/*
 * Announces a weapon change with two required varints, unitId and weaponId, under tags 1 and 2.
 * Both are written even when they are zero, so a receiver always finds a weapon id in the message.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The player unitId switches to weaponId.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerSwitchWeapon")]
  public class GVEPlayerSwitchWeapon : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    /// <summary>
    /// TwosComplement skips zigzag encoding, so a negative weapon id would cost ten bytes on the
    /// wire.
    /// </summary>
    private int _weaponId;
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
