/// <summary>
/// Events a PvP match result can carry (MatchResultEvent.eventType).
/// </summary>
public enum EnumPVPResultEvent
{
	PVPLV_UP = 1,
	RANK_UP = 2,
	ACCOMPLISH_DAILY = 3
}
