/// <summary>
/// A decoded co-op broadcast (MatchBroadcastNtf): its BroadcastDataType and the message read from
/// its body, null for a type that carries no body.
/// </summary>
public class BroadcastData
{
	public int dtype;
	public object data;
}
