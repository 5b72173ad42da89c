/// <summary>
/// Counts destroyed vehicles; complete at param1 (at least one).
/// </summary>
public class TaskDestroyVehicle : Task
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
		if (eventData != null && eventData.victim is VehicleController)
		{
			_count++;
		}
	}
}
