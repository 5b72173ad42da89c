/// <summary>
/// Challenge or PVP task: a number of headshot kills, one per event.
/// </summary>
public class TaskChallengeHeadshot : SysShowInGameTask
{
}
