/*
 * One member row of the roster sent in MatchGveStartNtf. It holds identity (memId, playerId,
 * isRobot), display data (icon, name), ratings (fightPower, fireForce, vip), loadout (two weapon
 * ids and primaryStar) and combat stats (hp, armor, speed). All fourteen fields are required, so
 * every row has the same fields on the wire whether it describes a player or a robot. The ints are
 * plain varints, the bool is a one-byte varint, the strings are length-prefixed UTF-8 and speed is
 * a fixed four-byte float.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// One member of a co-op session, a player or a robot, with what the battle needs of it.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveMember")]
  public class MatchGveMember : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// memId and playerId are kept as separate ids. Because both are required, a robot row still
    /// carries a playerId value.
    /// </summary>
    private int _memId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"memId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int memId
    {
      get { return _memId; }
      set { _memId = value; }
    }
    private int _playerId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"playerId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int playerId
    {
      get { return _playerId; }
      set { _playerId = value; }
    }
    /// <summary>
    /// Encoded as a varint 0 or 1. Because it is required, false is written explicitly rather than
    /// left out.
    /// </summary>
    private bool _isRobot;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"isRobot", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool isRobot
    {
      get { return _isRobot; }
      set { _isRobot = value; }
    }
    /// <summary>
    /// Required string, sent as length-prefixed UTF-8, so an empty icon still costs a tag byte and
    /// a zero length.
    /// </summary>
    private string _icon;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string icon
    {
      get { return _icon; }
      set { _icon = value; }
    }
    private string _name;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string name
    {
      get { return _name; }
      set { _name = value; }
    }
    /// <summary>
    /// Plain varint; a value of 300 takes two bytes and anything under 128 takes one.
    /// </summary>
    private int _fightPower;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"fightPower", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int fightPower
    {
      get { return _fightPower; }
      set { _fightPower = value; }
    }
    private int _fireForce;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"fireForce", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int fireForce
    {
      get { return _fireForce; }
      set { _fireForce = value; }
    }
    private int _vip;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"vip", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int vip
    {
      get { return _vip; }
      set { _vip = value; }
    }
    /// <summary>
    /// Both weapon slots are required, so a member with only one weapon still sends some value in
    /// secondaryWeaponId.
    /// </summary>
    private int _primaryWeaponId;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"primaryWeaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int primaryWeaponId
    {
      get { return _primaryWeaponId; }
      set { _primaryWeaponId = value; }
    }
    private int _secondaryWeaponId;
    [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"secondaryWeaponId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int secondaryWeaponId
    {
      get { return _secondaryWeaponId; }
      set { _secondaryWeaponId = value; }
    }
    /// <summary>
    /// Only the primary slot has a star field. This class stores none for the secondary weapon.
    /// </summary>
    private int _primaryStar;
    [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name=@"primaryStar", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int primaryStar
    {
      get { return _primaryStar; }
      set { _primaryStar = value; }
    }
    /// <summary>
    /// hp and armor are plain varints, always present.
    /// </summary>
    private int _hp;
    [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hp
    {
      get { return _hp; }
      set { _hp = value; }
    }
    private int _armor;
    [global::ProtoBuf.ProtoMember(13, IsRequired = true, Name=@"armor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int armor
    {
      get { return _armor; }
      set { _armor = value; }
    }
    /// <summary>
    /// FixedSize writes the float as a 32-bit value of wire type 5, so the field always takes
    /// exactly four bytes plus its one-byte tag, whatever its value.
    /// </summary>
    private float _speed;
    [global::ProtoBuf.ProtoMember(14, IsRequired = true, Name=@"speed", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float speed
    {
      get { return _speed; }
      set { _speed = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
