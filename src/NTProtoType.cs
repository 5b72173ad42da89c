/// <summary>
/// Protocol kinds: Data 0, Preserve 1, and PingPong set apart at 99.
/// </summary>
public enum NTProtoType
{
	Data,
	Preserve,
	PingPong = 99
}
