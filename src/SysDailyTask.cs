/// <summary>
/// A daily task (a DailyTask row and its player_daily_task progress), shown on the mission page.
/// </summary>
public class SysDailyTask : SysTaskBase
{
}
