/// <summary>
/// PVP task: use battle items a number of times, one per event.
/// </summary>
public class TaskUseItem : SysShowInGameTask
{
}
