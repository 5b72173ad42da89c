/*
 * Carries one member's score line as three required integers, so every field is written even when
 * it is 0, including a change of zero.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The score of one member: the change and the total.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UnitScore")]
  public class UnitScore : global::ProtoBuf.IExtensible
  {
    private int _unitId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"unitId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int unitId
    {
      get { return _unitId; }
      set { _unitId = value; }
    }
    private int _deltaScore;
    /// <summary>
    /// deltaScore can go below zero, and as a TwosComplement varint a value of -5 takes ten bytes
    /// while 5 takes one.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"deltaScore", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int deltaScore
    {
      get { return _deltaScore; }
      set { _deltaScore = value; }
    }
    private int _score;
    /// <summary>
    /// The total travels as its own field and is not computed from deltaScore here, so a reader
    /// takes it as given.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int score
    {
      get { return _score; }
      set { _score = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
