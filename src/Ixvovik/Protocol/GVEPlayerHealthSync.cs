/*
 * protobuf-net message of three required varint ints, unitId, hp and damage at tags 1 to 3, plus
 * an extension store for unknown fields.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The health of the player unitId after taking damage.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerHealthSync")]
  public class GVEPlayerHealthSync : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    /// <summary>
    /// Required, so a zero value is still written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    private int _hp;
    /// <summary>
    /// As a varint, an hp under 128 takes one byte and 300 takes two.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hp
    {
      get { return _hp; }
      set { _hp = value; }
    }
    private int _damage;
    /// <summary>
    /// damage travels next to hp, so a reader gets both numbers from one message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"damage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int damage
    {
      get { return _damage; }
      set { _damage = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
