/// <summary>
/// Complete once the player reaches a kill combo of param1.
/// </summary>
public class TaskCombo : Task
{
	private int _maxCombo;

	public override bool IsComplete
	{
		// A param1 of 0 or less is met from the start, since _maxCombo begins at 0; there is no
		// floor of one here.
		get { return data != null && _maxCombo >= data.param1; }
	}

	public override void Register()
	{
		// OnStart zeroes the best combo, so a new game does not carry over the last one's.
		TaskManager.Instance.onGameStart += OnStart;
		TaskManager.Instance.onComboKill += OnComboKill;
	}

	public void OnStart(TaskEventData eventData)
	{
		_maxCombo = 0;
	}

	public void OnComboKill(TaskEventData eventData)
	{
		TaskEventComboData combo = eventData as TaskEventComboData;
		// Only the highest comboLevel is kept, so a later, smaller combo never lowers it; events
		// of other types are ignored.
		if (combo != null && combo.comboLevel > _maxCombo)
		{
			_maxCombo = combo.comboLevel;
		}
	}
}
