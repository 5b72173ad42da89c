/// <summary>
/// Complete when the boss has escaped; _boss is the one that got away, for the close-up.
/// </summary>
public class TaskBossEscape : Task
{
	public Pawn _boss;

	public override bool IsComplete
	{
		get { return _boss != null; }
	}

	public override void Register()
	{
		TaskManager.Instance.onGameStart += OnStart;
		TaskManager.Instance.onBossEscape += OnBossEscape;
	}

	public void OnStart(TaskEventData eventData)
	{
		_boss = null;
	}

	public void OnBossEscape(TaskEventData eventData)
	{
		_boss = eventData != null ? eventData.victim as Pawn : null;
	}
}
