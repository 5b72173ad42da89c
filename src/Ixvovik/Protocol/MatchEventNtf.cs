/*
 * A general event carrier. After the NTCommon block, eventId chooses the event, and two ints plus
 * one string hold its arguments; all five fields are required. The same slots mean different
 * things for different events, so the meaning of param1 to param3 depends on eventId.
 */
namespace Ixvovik.Protocol
{
  /// <summary>
  /// A server event (EventMapping id) with its parameters; param3 carries text such as a sync JSON.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MatchEventNtf")]
  public class MatchEventNtf : global::ProtoBuf.IExtensible
  {
    private NTCommon _common;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"common", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public NTCommon common
    {
      get { return _common; }
      set { _common = value; }
    }
    /// <summary>
    /// Plain varint under tag 2, always present.
    /// </summary>
    private int _eventId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"eventId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int eventId
    {
      get { return _eventId; }
      set { _eventId = value; }
    }
    /// <summary>
    /// The int parameters use plain varints, so each negative argument costs ten bytes. Both are
    /// sent even when they are zero.
    /// </summary>
    private int _param1;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"param1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int param1
    {
      get { return _param1; }
      set { _param1 = value; }
    }
    private int _param2;
    [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"param2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public int param2
    {
      get { return _param2; }
      set { _param2 = value; }
    }
    /// <summary>
    /// Written as a length-prefixed UTF-8 string under tag 5. The length prefix lets text of any
    /// size, such as a JSON payload, ride in this one field.
    /// </summary>
    private string _param3;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"param3", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string param3
    {
      get { return _param3; }
      set { _param3 = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

  }
}
