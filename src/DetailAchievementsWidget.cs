/*
 * Panel with two tabs: the current player's achievement list and a medal hall built from
 * DetailInfoData. _type selects which table RefreshUI fills, and the tab handlers switch both
 * visibility and _type. A claimed-achievement event calls RefreshUI so the lists reload. When the
 * data belongs to another player, the medal hall tab is forced and switching is blocked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

public class DetailAchievementsWidget : WidgetBase {

	public enum Type
	{
		achievement,
		mdealhall
	}

	public TapBarWidget _tapBar;

	public UITableView _achTab;

	public GameObject _medalHallObj;
	public UITableView _medalHallTab;
	public Label _medalCount;

	/// <summary>
	/// Starts as achievement, the enum's first value, until a tab handler changes it.
	/// </summary>
	private Type _type;
	private Ixvovik.DetailInfoData _detailData;

	public override void Init (params object[] options)
	{
		_detailData = (Ixvovik.DetailInfoData)options[0];
		// For another player's data the tab bar is reloaded at index 1 and the medal hall is
		// shown; RefreshUI below then runs a second time for the same tab.
		if (_detailData != null && !UserRoleManager.Instance.IsPlayerId (_detailData.player.id)) {
			_tapBar.ReLoad (1);
			OnClickMedalHall ();
		}
		// Zeroing both offsets stretches the panel to fill its anchors.
		RectTransform rTrans = gameObject.GetComponent<RectTransform> ();
		rTrans.offsetMax = new Vector2 (0, 0);
		rTrans.offsetMin = new Vector2 (0, 0);
		RefreshUI ();
	}

	void Awake ()
	{
		// Registered in Awake and removed in OnDestroy, so the handler stays active for the
		// object's whole life, including while it is inactive.
		EventDispatcher.RegEvent (UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
	}

	void OnDestroy ()
	{
		EventDispatcher.UnRegEvent (UIEventKeyDef.UI_DAW_AchiveAward, OnAchiveAward);
	}

	private object[] OnAchiveAward (bool hasCallback, params object[] options)
	{
		RefreshUI ();
		return null;
	}

	public void OnClickTapbar(int idx, Button target)
	{
		// For another player, any tab click is reset to index 1 and otherwise ignored.
		if (_detailData != null && !UserRoleManager.Instance.IsPlayerId (_detailData.player.id)) {
			_tapBar.SetIndex (1);
			return;
		}
		if (idx == 0) {
			OnClickAchievements ();
		} else {
			OnClickMedalHall ();
		}
	}

	public void OnClickAchievements()
	{
		_achTab.gameObject.SetActive (true);
		_medalHallObj.SetActive (false);
		_type = Type.achievement;
		RefreshUI ();
	}

	public void OnClickMedalHall()
	{
		_achTab.gameObject.SetActive (false);
		_medalHallObj.SetActive (true);
		_type = Type.mdealhall;
		RefreshUI ();
	}

	private void RefreshUI()
	{
		if (_type == Type.achievement) {
			RefreshAch ();
		} else {
			RefreshMedalHall ();
		}
	}

	private void RefreshAch()
	{
		// Reads the current player's rows with status 1 or 2, status 2 first, so claimable entries
		// sit at the top; a null result becomes an empty list and the table shows no cells.
		List<Dictionary<string, object>> list = DataStore.Instance.Query("select * from player_achivement where player_id=? and (status=1 or status=2) order by status desc", UserRoleManager.Instance.userRoleInfo.srvData.id);
		if (list == null) {
			list = new List<Dictionary<string, object>>();
		}

		_achTab.CellTotalOfTable = () => {
			return list.Count;
		};
		_achTab.CellRefreshWithIndex = (cell, index) => {
			AchievementsItem item = cell as AchievementsItem;
			Dictionary<string, object> dict = list[index];
			// The raw column values are passed on, and AchievementsItem.Refresh casts them to int,
			// so the stored values must unbox as int.
			item.Refresh(dict["achive_id"], dict["status"], dict["param1"]);
		};

		_achTab.Reload();
	}

	private void RefreshMedalHall()
	{
		// Without detail data nothing here runs, so the count label and the table keep their
		// earlier content.
		if (_detailData != null) {
			List<Ixvovik.Achivement> list = _detailData.GetMedalHallInfo ();
			if (list == null) {
				list = new List<Achivement> ();
			}
			_medalCount.Text = string.Format("{0} {1}", Localization.Instance.GetText ("pinfo020"), list.Count);

			_medalHallTab.CellTotalOfTable = () => {
				return list.Count;
			};
			_medalHallTab.CellRefreshWithIndex = (cell, index) => {
				MedalHallItem item = cell as MedalHallItem;
				Ixvovik.Achivement ach = list[index];
				// Each medal cell gets the current player's id, not the id of the player being
				// viewed.
				item.Refresh (UserRoleManager.Instance.userRoleInfo.srvData.id, ach);
			};

			_medalHallTab.Reload ();
		}
	}
}
