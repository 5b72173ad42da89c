/*
 * End-of-level report. It starts with NTCommon, then sessId, stageId and levelId to locate the
 * level, a required win flag, and a repeated table of UnitScore, the same element type
 * GVEPlayerScore carries. The scalars take tags 1 to 5 and are always written, while the score
 * list under tag 6 is left out when it is empty.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The host reports the end of a stage level: won or lost, and each member's score.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchGveReportReq")]
  public class MatchGveReportReq : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    private int _sessId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"sessId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int sessId
    {
      get { return _sessId; }
      set { _sessId = value; }
    }
    /// <summary>
    /// stageId and levelId are separate required varints, so both are always sent even when one of
    /// them is zero.
    /// </summary>
    private int _stageId;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"stageId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int stageId
    {
      get { return _stageId; }
      set { _stageId = value; }
    }
    private int _levelId;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"levelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int levelId
    {
      get { return _levelId; }
      set { _levelId = value; }
    }
    /// <summary>
    /// Required, so a loss is written explicitly as false instead of being dropped as a default
    /// value.
    /// </summary>
    private bool _win;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"win", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool win
    {
      get { return _win; }
      set { _win = value; }
    }
    /// <summary>
    /// Appended to in place. Each UnitScore becomes a length-prefixed submessage under tag 6, in
    /// list order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<UnitScore> _scores = new global::System.Collections.Generic.List<UnitScore>();
    [global::ProtoBuf.ProtoMember(6, Name=@"scores", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<UnitScore> scores
    {
      get { return _scores; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
