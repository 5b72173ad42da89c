/// <summary>
/// Numbers nine event codes from one upward, so zero names no member.
/// </summary>
public enum EventMapping
{
	CEventMatchQuit = 1,
	CEventReborn,
	CEventGameover,
	CEventTimeout,
	CEventRoomFull,
	CEventRoomJoinFailed,
	CEventRoomNotFound,
	CEventDateUpdate,
	CEventGveReconnectFailed
}
