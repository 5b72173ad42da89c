/// <summary>
/// Challenge task: reach a kill combo. The event carries the battle's best combo so far.
/// </summary>
public class TaskChallengeMultiKill : SysShowInGameTask
{
	protected override void OnTaskEvent(SystemTaskEvent e)
	{
		int combo = e.param1 != null ? System.Convert.ToInt32(e.param1) : 0;
		if (combo > serverData.param1)
		{
			SaveProgress(combo);
		}
	}
}
