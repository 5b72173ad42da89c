/*
 * Holds the end of a match as the server sends it: a result code, per-side scores, the winning
 * side, and the players and events. The three lists are created with the object and filled in
 * place as protobuf-net reads fields 2, 4 and 5, so they are never null. Unknown fields are kept
 * in extensionObject.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// The end of a PVP match: the result, the score of each side, the winning side, the players and events.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchResultNtf")]
  public class MatchResultNtf : global::ProtoBuf.IExtensible
  {
    private int _result;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int result
    {
      get { return _result; }
      set { _result = value; }
    }
    /// <summary>
    /// IsPacked is not set, so each score is written under its own field 2 tag. The order of scores
    /// on the wire is the order they were added, and reading keeps that order.
    /// </summary>
    private readonly global::System.Collections.Generic.List<int> _score = new global::System.Collections.Generic.List<int>();
    [global::ProtoBuf.ProtoMember(2, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public global::System.Collections.Generic.List<int> score
    {
      get { return _score; }
    }
    private int _winSide;
    /// <summary>
    /// winSide is a plain int. It is not checked against the length of score, and this class gives
    /// no meaning to the side numbers.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"winSide", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int winSide
    {
      get { return _winSide; }
      set { _winSide = value; }
    }
    private readonly global::System.Collections.Generic.List<MatchPlayer> _players = new global::System.Collections.Generic.List<MatchPlayer>();
    [global::ProtoBuf.ProtoMember(4, Name=@"players", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchPlayer> players
    {
      get { return _players; }
    }
    /// <summary>
    /// Each MatchResultEvent is written as its own length-prefixed field 5 entry, so an empty list
    /// adds no bytes at all.
    /// </summary>
    private readonly global::System.Collections.Generic.List<MatchResultEvent> _events = new global::System.Collections.Generic.List<MatchResultEvent>();
    [global::ProtoBuf.ProtoMember(5, Name=@"events", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<MatchResultEvent> events
    {
      get { return _events; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
