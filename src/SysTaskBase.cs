using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// One daily or main task of the player: its config row, its progress row (player_daily_task or
/// player_main_task) and the claim of its reward.
/// </summary>
public class SysTaskBase
{
	public TaskServerData serverData;
	public MissionPage ParentPage;

	protected TaskMode _mode;
	protected int _type;
	protected int _series;
	protected string _name;
	protected string _desc;
	protected string _icon;
	protected int[] _params;
	protected List<int[]> _awards = new List<int[]>();

	public virtual void OnCreate(DailyTask cfg, TaskServerData data)
	{
		_mode = TaskMode.Daily;
		_series = cfg.series;
		SetConfig(cfg.type, cfg.name, cfg.description, cfg.icon, new int[] { cfg.param1, cfg.param2, cfg.param3 },
			new int[] { cfg.item1_id, cfg.item1_rev_id, cfg.item1_num, cfg.item2_id, cfg.item2_rev_id, cfg.item2_num, cfg.item3_id, cfg.item3_rev_id, cfg.item3_num });
		serverData = data;
	}

	public virtual void OnCreate(MainTask cfg, TaskServerData data)
	{
		_mode = TaskMode.Main;
		SetConfig(cfg.type, cfg.name, cfg.description, cfg.icon, new int[] { cfg.param1, cfg.param2, cfg.param3 },
			new int[] { cfg.item1_id, cfg.item1_rev_id, cfg.item1_num, cfg.item2_id, cfg.item2_rev_id, cfg.item2_num, cfg.item3_id, cfg.item3_rev_id, cfg.item3_num });
		serverData = data;
	}

	public virtual void OnDestroy()
	{
		ParentPage = null;
	}

	private void SetConfig(int type, string name, string desc, string icon, int[] param, int[] items)
	{
		_type = type;
		_name = name;
		_desc = desc;
		_icon = icon;
		_params = param;
		_awards.Clear();
		// Slots run id, rev_id, num; an id of 0 is an empty slot.
		for (int i = 0; i < items.Length; i += 3)
		{
			if (items[i] != 0)
			{
				_awards.Add(new int[] { items[i], items[i + 1], items[i + 2] });
			}
		}
	}

	protected string TableName
	{
		get { return _mode == TaskMode.Daily ? "player_daily_task" : "player_main_task"; }
	}

	/// <summary>
	/// The count the task needs, param1 of its config.
	/// </summary>
	public int Target
	{
		get { return _params[0]; }
	}

	public virtual string GetTitle()
	{
		return Localization.Instance.GetText(_name);
	}

	public virtual string GetExDesc()
	{
		return string.Format(Localization.Instance.GetText(_desc), _params[0], _params[1], _params[2]);
	}

	/// <summary>
	/// Each entry is { prop id, PropsRev id, count }.
	/// </summary>
	public virtual List<int[]> GetAwards()
	{
		return _awards;
	}

	public virtual string GetProgressText()
	{
		int progress = serverData.status == (int)TaskState.Progress ? System.Math.Min(serverData.param1, Target) : Target;
		return progress + "/" + Target;
	}

	public string GetIconName()
	{
		return _icon;
	}

	/// <summary>
	/// Opens the mode where the task is played: challenge and PVP series go to their pages, the
	/// rest to the campaign.
	/// </summary>
	public virtual void OnGoTo()
	{
		if (_mode == TaskMode.Daily && _series == (int)TaskSeriesType.challenge)
		{
			PageManager.Instance.GoPage("ChallengeOverviewPage");
		}
		else if (_mode == TaskMode.Daily && _series == (int)TaskSeriesType.pk)
		{
			PageManager.Instance.GoPage("PKSelectPage");
		}
		else
		{
			PageManager.Instance.GoPage("SelectLevelPage");
		}
	}

	/// <summary>
	/// Stores the progress row, finishing the task when the count reaches its target.
	/// </summary>
	protected void SaveProgress(int progress)
	{
		if (serverData.status != (int)TaskState.Progress)
		{
			return;
		}
		serverData.param1 = progress;
		if (progress >= Target)
		{
			serverData.status = (int)TaskState.Finished;
		}
		DataStore.Instance.Query("update " + TableName + " set param1=?, status=? where player_id=? and task_id=?",
			serverData.param1, serverData.status, UserRoleManager.Instance.userRoleInfo.srvData.id, serverData.id);
		if (serverData.status == (int)TaskState.Finished)
		{
			EventDispatcher.SendEvent(DataEventDef.Data_Task_Change);
		}
	}

	/// <summary>
	/// Claims a finished task: its awards go to the player, the row is marked claimed, and the
	/// mission page shows what was won.
	/// </summary>
	public virtual void OnGetAward(object param)
	{
		if (serverData.status != (int)TaskState.Finished)
		{
			return;
		}
		int pid = UserRoleManager.Instance.userRoleInfo.srvData.id;
		int oldLv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
		serverData.status = (int)TaskState.Awarded;
		DataStore.Instance.Query("update " + TableName + " set status=? where player_id=? and task_id=?", serverData.status, pid, serverData.id);
		// AwardGrant takes { id, count, rev }.
		List<int[]> items = _awards.ConvertAll(a => new int[] { a[0], a[2], a[1] });
		AwardGrant.Give(items, data =>
		{
			EventDispatcher.SendEvent(DataEventDef.Data_Task_Change);
			if (ParentPage != null)
			{
				int newLv = UserRoleManager.Instance.userRoleInfo.srvData.lv;
				MissionPage page = ParentPage;
				page.RefreshPage();
				page.ShowMissionComplete(GetTitle(), _awards, newLv > oldLv, oldLv);
			}
		});
	}
}
