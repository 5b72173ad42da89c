/// <summary>
/// Counts bombs that went off; complete at param1 (at least one), usually a losing objective.
/// </summary>
public class TaskBombboom : Task
{
	private int _count;

	public override bool IsComplete
	{
		get { return data != null && _count >= System.Math.Max(1, data.param1); }
	}

	public override void Register()
	{
		TaskManager.Instance.onGameStart += OnStart;
		TaskManager.Instance.onBombBoom += OnBombBoom;
	}

	public void OnStart(TaskEventData eventData)
	{
		_count = 0;
	}

	public void OnBombBoom(TaskEventData eventData)
	{
		_count++;
	}
}
