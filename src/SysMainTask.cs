/// <summary>
/// A main task (a MainTask row and its player_main_task progress), shown on the mission page.
/// </summary>
public class SysMainTask : SysTaskBase
{
}
