/*
 * Defines the protobuf-net contract MatchEnemy as a flat set of tagged scalar fields plus a
 * repeated list of MatchWeapon entries, which the serializer fills on read and walks on write.
 * Tags 1 to 9 are marked required, so protobuf-net writes them even when they hold zero. Tags 11
 * and 12 are optional and are left off the wire when zero. Fields whose tags this class does not
 * declare are kept in the extension object, so they survive a read followed by a rewrite.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchEnemy")]
  public class MatchEnemy : global::ProtoBuf.IExtensible
  {
    private int _netId;
    /// <summary>
    /// Tag 1 identifies netId on the wire. TwosComplement encodes it as a plain varint, so values 0
    /// to 127 take one byte and any negative value takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"netId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int netId
    {
      get { return _netId; }
      set { _netId = value; }
    }
    private int _charID;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"charID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int charID
    {
      get { return _charID; }
      set { _charID = value; }
    }
    private string _name;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    private int _pvpLevel;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"pvpLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int pvpLevel
    {
      get { return _pvpLevel; }
      set { _pvpLevel = value; }
    }
    private int _randomPos;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"randomPos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int randomPos
    {
      get { return _randomPos; }
      set { _randomPos = value; }
    }
    private int _hp;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hp
    {
      get { return _hp; }
      set { _hp = value; }
    }
    private float _moveSpeed;
    /// <summary>
    /// FixedSize writes moveSpeed as a four-byte fixed32 whatever the float holds, so 0 and 3.5
    /// each cost four bytes plus the tag.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"moveSpeed", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float moveSpeed
    {
      get { return _moveSpeed; }
      set { _moveSpeed = value; }
    }
    private int _side;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"side", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int side
    {
      get { return _side; }
      set { _side = value; }
    }
    private int _armor;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"armor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int armor
    {
      get { return _armor; }
      set { _armor = value; }
    }
    /// <summary>
    /// The list is readonly and has no setter, so the serializer appends decoded MatchWeapon items
    /// to this same instance. An empty list puts no tag 10 on the wire, so a reader cannot tell an
    /// empty list from an absent one.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchWeapon> _weapons = new global::System.Collections.Generic.List<MatchWeapon>();
    [global::ProtoBuf.ProtoMember(10, Name=@"weapons", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchWeapon> weapons
    {
      get { return _weapons; }
    }

    private int _botId;
    /// <summary>
    /// Optional with a default of zero: a botId of 0 is not written, and a reader that finds no tag
    /// 11 leaves it at 0, so zero and absent look the same. The same holds for pid at tag 12.
    /// </summary>
    [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"botId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int botId
    {
      get { return _botId; }
      set { _botId = value; }
    }
    private int _pid;
    [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"pid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int pid
    {
      get { return _pid; }
      set { _pid = value; }
    }
    /// <summary>
    /// Stays null until GetExtensionObject is called with createIfMissing true, and then holds
    /// fields with tags this class does not declare.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
