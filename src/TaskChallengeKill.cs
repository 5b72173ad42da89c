/// <summary>
/// Challenge or PVP task: a number of kills, one per event.
/// </summary>
public class TaskChallengeKill : SysShowInGameTask
{
}
