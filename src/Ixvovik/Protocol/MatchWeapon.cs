/*
 * Defines the protobuf-net contract MatchWeapon, a nested message of two required ints, id at tag
 * 1 and bulletCount at tag 2, carried in the weapons list of MatchEnemy.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchWeapon")]
  public class MatchWeapon : global::ProtoBuf.IExtensible
  {
    private int _id;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int id
    {
      get { return _id; }
      set { _id = value; }
    }
    private int _bulletCount;
    /// <summary>
    /// The field is required, so a bulletCount of 0 is still sent under tag 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"bulletCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int bulletCount
    {
      get { return _bulletCount; }
      set { _bulletCount = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
