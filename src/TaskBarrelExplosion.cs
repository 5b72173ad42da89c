/// <summary>
/// Counts exploded barrels; complete at param1 (at least one).
/// </summary>
public class TaskBarrelExplosion : Task
{
	private int _count;

	public override bool IsComplete
	{
		get { return data != null && _count >= System.Math.Max(1, data.param1); }
	}

	public override void Register()
	{
		TaskManager.Instance.onGameStart += OnStart;
		TaskManager.Instance.onKill += OnKill;
	}

	public void OnStart(TaskEventData eventData)
	{
		_count = 0;
	}

	public void OnKill(TaskEventData eventData)
	{
		if (eventData is TaskEventBarrelData)
		{
			_count++;
		}
	}
}
