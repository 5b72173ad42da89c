/// <summary>
/// Module status types (player_module_status.type) behind the main page's red dots: mail counts
/// (int1 + int2 unread), friends (int5 pending requests) and purchases (int4 set once the first
/// gift pack is bought).
/// </summary>
public enum PlayerModuleStatusState
{
	PMS_Mail = 3,
	PMS_Friend = 5,
	PMS_Gift = 8,
}
