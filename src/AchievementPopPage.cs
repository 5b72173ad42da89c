/*
 * RefreshUI binds the table to _list and reloads it; the list comes from the first Init option, or
 * else from a DataStore query for the current player. Init registers the award handler and
 * OnDestroy removes it, so the page stops refreshing once it is gone.
 */
using System.Collections.Generic;
using Ixvovik;

/// <summary>
/// Pop-up list of the player's open achievements (player_achivement rows with status 1 or 2,
/// claimable first); each cell is an AchievementsItem that claims its reward.
/// </summary>
public class AchievementPopPage : PopPageBase
{
	public UITableView _achTab;

	private List<Dictionary<string, object>> _list;

	public override void Init(params object[] options)
	{
		base.Init(options);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
		_list = options.Length > 0 ? (List<Dictionary<string, object>>)options[0] : null;
		RefreshUI();
	}

	protected override void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
		base.OnDestroy();
	}

	private object[] OnAchiveAward(bool hasCallback, params object[] options)
	{
		// Clearing the list makes RefreshUI query again instead of reusing the rows the page was
		// opened with.
		_list = null;
		RefreshUI();
		return null;
	}

	private void RefreshUI()
	{
		if (_list == null)
		{
			_list = DataStore.Instance.Query("select * from player_achivement where player_id=? and (status=1 or status=2) order by status desc",
				UserRoleManager.Instance.userRoleInfo.srvData.id);
		}
		// The lambdas read _list when the table calls them, so they see whichever list is current.
		_achTab.CellTotalOfTable = () => _list.Count;
		_achTab.CellRefreshWithIndex = (cell, index) =>
		{
			Dictionary<string, object> row = _list[index];
			(cell as AchievementsItem).Refresh(row["achive_id"], row["status"], row["param1"]);
		};
		_achTab.Reload();
	}

	public void OnClickClose()
	{
		Close();
	}
}
