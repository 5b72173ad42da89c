/*
 * Defines the protobuf-net contract MatchPropData, a small nested message of three required ints:
 * hitNetID, finalDamage and hitPart at tags 1 to 3. Instances travel inside the propDatas lists of
 * MatchPropUseReq and MatchPropUseNtf.
 */
namespace Ixvovik.Protocol
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchPropData")]
  public class MatchPropData : global::ProtoBuf.IExtensible
  {
    private int _hitNetID;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"hitNetID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitNetID
    {
      get { return _hitNetID; }
      set { _hitNetID = value; }
    }
    private int _finalDamage;
    /// <summary>
    /// As a TwosComplement varint, a finalDamage of 150 takes two bytes, while a negative value
    /// takes ten.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"finalDamage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int finalDamage
    {
      get { return _finalDamage; }
      set { _finalDamage = value; }
    }
    private int _hitPart;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"hitPart", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int hitPart
    {
      get { return _hitPart; }
      set { _hitPart = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
