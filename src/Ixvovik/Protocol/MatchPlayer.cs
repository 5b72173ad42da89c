/*
 * One row of a PVP results table, keyed by netID and side. It has thirteen required int fields in
 * three groups: PVP level and experience with their bonuses (tags 3 to 6), rank level and
 * experience with a plain bonus and a VIP bonus (tags 7 to 10), and the match tallies kills, dead
 * and combo (tags 11 to 13). Every field is a plain varint and is always written, so every row has
 * the same set of fields regardless of the values.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// One player's result of a PVP match: levels, experience, bonuses and counts.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchPlayer")]
  public class MatchPlayer : global::ProtoBuf.IExtensible
  {
    private int _netID;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"netID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int netID
    {
      get { return _netID; }
      set { _netID = value; }
    }
    /// <summary>
    /// Plain varint, always written, even for side zero.
    /// </summary>
    private int _side;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"side", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int side
    {
      get { return _side; }
      set { _side = value; }
    }
    private int _pvpLevel;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"pvpLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int pvpLevel
    {
      get { return _pvpLevel; }
      set { _pvpLevel = value; }
    }
    /// <summary>
    /// Experience and its bonus are kept as separate fields. Nothing in this class adds them
    /// together, so any total is worked out by whoever reads the row.
    /// </summary>
    private int _pvpXp;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"pvpXp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int pvpXp
    {
      get { return _pvpXp; }
      set { _pvpXp = value; }
    }
    private int _pvpXpBonus;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"pvpXpBonus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int pvpXpBonus
    {
      get { return _pvpXpBonus; }
      set { _pvpXpBonus = value; }
    }
    /// <summary>
    /// Money bonus as a plain varint. A value of 200 takes two bytes, since each varint byte holds
    /// seven bits.
    /// </summary>
    private int _pvpMoneyBonus;
    [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name=@"pvpMoneyBonus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int pvpMoneyBonus
    {
      get { return _pvpMoneyBonus; }
      set { _pvpMoneyBonus = value; }
    }
    private int _rankLevel;
    [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name=@"rankLevel", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rankLevel
    {
      get { return _rankLevel; }
      set { _rankLevel = value; }
    }
    private int _rankXp;
    [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name=@"rankXp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rankXp
    {
      get { return _rankXp; }
      set { _rankXp = value; }
    }
    /// <summary>
    /// rankXpBonus and vipRankXpBonus are two separate bonuses next to rankXp. Both are sent even
    /// when they are zero.
    /// </summary>
    private int _rankXpBonus;
    [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name=@"rankXpBonus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int rankXpBonus
    {
      get { return _rankXpBonus; }
      set { _rankXpBonus = value; }
    }
    private int _vipRankXpBonus;
    [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name=@"vipRankXpBonus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int vipRankXpBonus
    {
      get { return _vipRankXpBonus; }
      set { _vipRankXpBonus = value; }
    }
    /// <summary>
    /// The tallies are small non-negative counters. For kills of 5, the output is the tag byte 0x58
    /// (tag 11 shifted left by three, wire type 0), then 0x05.
    /// </summary>
    private int _kills;
    [global::ProtoBuf.ProtoMember(11, IsRequired = true, Name=@"kills", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int kills
    {
      get { return _kills; }
      set { _kills = value; }
    }
    private int _dead;
    [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name=@"dead", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int dead
    {
      get { return _dead; }
      set { _dead = value; }
    }
    /// <summary>
    /// Required like the other tallies, so a combo of zero is still written.
    /// </summary>
    private int _combo;
    [global::ProtoBuf.ProtoMember(13, IsRequired = true, Name=@"combo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int combo
    {
      get { return _combo; }
      set { _combo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
