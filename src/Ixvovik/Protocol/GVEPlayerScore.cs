/*
 * Carries a score table as a protobuf message with two fields: a required flag under tag 1 and a
 * repeated list of UnitScore entries under tag 2. Each UnitScore is written as its own
 * length-prefixed submessage. The flag is required, so it is written even when it is false.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// Scores of the members; fromHost marks the host's full table.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GVEPlayerScore")]
  public class GVEPlayerScore : global::ProtoBuf.IExtensible
  {
    private bool _fromHost;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"fromHost", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public bool fromHost
    {
      get { return _fromHost; }
      set { _fromHost = value; }
    }
    /// <summary>
    /// The list is created once and has no setter, so callers and the deserializer fill it in
    /// place. An empty list writes nothing under tag 2.
    /// </summary>
    private readonly global::System.Collections.Generic.List<UnitScore> _scores = new global::System.Collections.Generic.List<UnitScore>();
    [global::ProtoBuf.ProtoMember(2, Name=@"scores", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<UnitScore> scores
    {
      get { return _scores; }
    }
    /// <summary>
    /// Holds fields whose tags this class does not declare, so they are kept when the message is
    /// read and written again. GetExtensionObject creates the holder only when createIfMissing is
    /// true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
