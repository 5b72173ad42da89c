using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// A daily task that counts in battle: it listens for the task events of its type
/// ("refreshTask" with a SystemTaskEvent) and stores its progress as they come. The pause page
/// shows it.
/// </summary>
public class SysShowInGameTask : SysDailyTask
{
	// One live listener per task id, so a task built again replaces the earlier one.
	private static Dictionary<int, SysShowInGameTask> _listening = new Dictionary<int, SysShowInGameTask>();

	public override void OnCreate(DailyTask cfg, TaskServerData data)
	{
		base.OnCreate(cfg, data);
		SysShowInGameTask old;
		if (_listening.TryGetValue(data.id, out old))
		{
			old.OnDestroy();
		}
		_listening[data.id] = this;
		SystemTaskManager.Instance.RegisterEventHandler(TaskMode.Daily, _type, OnTaskEvent);
	}

	public override void OnDestroy()
	{
		SystemTaskManager.Instance.UnRegisterEventHandler(TaskMode.Daily, _type, OnTaskEvent);
		SysShowInGameTask cur;
		if (_listening.TryGetValue(serverData.id, out cur) && cur == this)
		{
			_listening.Remove(serverData.id);
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Each event of the task's type counts one.
	/// </summary>
	protected virtual void OnTaskEvent(SystemTaskEvent e)
	{
		SaveProgress(serverData.param1 + 1);
	}
}
