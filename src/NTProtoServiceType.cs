/// <summary>
/// Service codes with gaps: PVP 1, Room 2, Msg 5, GVE 7.
/// </summary>
public enum NTProtoServiceType
{
	PVP = 1,
	Room,
	Msg = 5,
	GVE = 7
}
