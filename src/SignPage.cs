using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// The monthly sign-in: one SignAward row a signed day of the month, claimed by tapping today's
/// cell. The player's count for the month is kept in player_signed (player_id, month yyyyMM,
/// days signed, sign_day = day of month last signed).
/// </summary>
public class SignPage : PopPageBase
{
	public GameObject itemContent;

	private List<SignAward> _awards;

	private static int Month
	{
		get { return DateTime.Now.Year * 100 + DateTime.Now.Month; }
	}

	/// <summary>
	/// { days signed this month, day of month last signed }.
	/// </summary>
	private static int[] Signed()
	{
		List<Dictionary<string, object>> rows = DataStore.Instance.Query("select days, sign_day from player_signed where player_id=? and month=?",
			UserRoleManager.Instance.userRoleInfo.srvData.id, Month);
		if (rows.Count == 0)
		{
			return new int[] { 0, 0 };
		}
		return new int[] { Convert.ToInt32(rows[0]["days"]), Convert.ToInt32(rows[0]["sign_day"]) };
	}

	private static SignAward NextAward(int signedDays)
	{
		return DAO<SignAward>.GetInfoWithCondition("SignAward", new object[] { "month", DateTime.Now.Month, "days", signedDays + 1 });
	}

	/// <summary>
	/// True when today is not signed yet and the month has a reward left.
	/// </summary>
	public static bool CanSign()
	{
		int[] signed = Signed();
		return signed[1] != DateTime.Now.Day && NextAward(signed[0]) != null;
	}

	public override void Init(params object[] options)
	{
		base.Init(options);
		EventDispatcher.RegEvent(UIEventKeyDef.UI_DAILY_SIGN, OnSignClick);
		Refresh();
	}

	protected override void OnDestroy()
	{
		EventDispatcher.UnRegEvent(UIEventKeyDef.UI_DAILY_SIGN, OnSignClick);
		base.OnDestroy();
	}

	private void Refresh()
	{
		for (int i = 0; i < itemContent.transform.childCount; i++)
		{
			Destroy(itemContent.transform.GetChild(i).gameObject);
		}
		_awards = DAO<SignAward>.GetInfosWithSqlPrepare("select * from SignAward where month=? order by days", DateTime.Now.Month);
		int[] signed = Signed();
		bool canSign = CanSign();
		foreach (SignAward award in _awards)
		{
			// Flag 2 shows a signed day, 3 the day that can be signed now.
			int flag = award.days <= signed[0] ? 2 : (canSign && award.days == signed[0] + 1 ? 3 : 0);
			GameObject obj = Instantiate(Resources.Load("Prefabs/UI/Widgets/SignRewardItem1")) as GameObject;
			obj.transform.SetParent(itemContent.transform, false);
			obj.GetComponent<SignRewardItem1>().Init(award.id, award.item_id, award.days, flag, award.item_num, award.vip, award.x);
		}
	}

	/// <summary>
	/// A tap on the cell of the next day signs today: its item goes to the player, times x for a
	/// player at the row's VIP level or above.
	/// </summary>
	private object[] OnSignClick(bool hasCallback, object[] options)
	{
		if (options.Length > 2 || !CanSign())
		{
			return null;
		}
		int[] signed = Signed();
		SignAward award = NextAward(signed[0]);
		Transform cell = (Transform)options[1];
		if (cell.GetSiblingIndex() != signed[0])
		{
			return null;
		}
		int pid = UserRoleManager.Instance.userRoleInfo.srvData.id;
		int count = award.item_num * (award.vip > 0 && award.x > 0 && UserRoleManager.Instance.userRoleInfo.srvData.vip >= award.vip ? award.x : 1);
		DataStore.Instance.Query("replace into player_signed (player_id, month, days, sign_day) values (?, ?, ?, ?)",
			pid, Month, signed[0] + 1, DateTime.Now.Day);
		AwardGrant.Give(new List<int[]> { new int[] { award.item_id, count, award.item_rev_id } }, data =>
		{
			Refresh();
			Props prop = DAO<Props>.GetById(award.item_id);
			if (prop != null)
			{
				HudManager.Instance.PopSimpleAlertView(Localization.Instance.GetText(prop.name) + " X" + count);
			}
		});
		return null;
	}

	public void OnClickClose()
	{
		Close();
	}
}
