using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixvovik;

/// <summary>
/// The newbie seven-day sign-in: one reward a day for the first seven days after the account was
/// made, claimed through NewBieSignAwardService. Module status 1 keeps int3 = day of year * 100 +
/// days signed.
/// </summary>
public class Sign7PopPage : PopPageBase
{
	public AllGameAwardItemWidgets[] dayAwards;
	public GameObject[] signedMarks;
	public Button claimButton;

	private Sign7Mode _mode;

	private static int SignedDays
	{
		get
		{
			PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(1);
			return pms != null ? pms.int3 % 100 : 0;
		}
	}

	private static bool SignedToday
	{
		get
		{
			PlayerModuleStatus pms = UserRoleManager.Instance.GetPlayerModuleStatus(1);
			return pms != null && pms.int3 / 100 == ToolUtil.getTodayNumOfYear();
		}
	}

	/// <summary>
	/// True once the seven days are over: all rewards claimed or the account older than a week.
	/// </summary>
	public static bool deadline()
	{
		System.DateTime created = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(UserRoleManager.Instance.userRoleInfo.srvData.create_time).ToLocalTime().Date;
		return SignedDays >= 7 || (System.DateTime.Now.Date - created).TotalDays > 7;
	}

	/// <summary>
	/// True when today's reward is still to claim.
	/// </summary>
	public static bool CanPop()
	{
		return !deadline() && !SignedToday;
	}

	public override void Init(params object[] options)
	{
		base.Init(options);
		_mode = options.Length > 0 ? (Sign7Mode)options[0] : Sign7Mode.cliam;
		Refresh();
	}

	private void Refresh()
	{
		List<NewbieSignAward> awards = DAO<NewbieSignAward>.GetInfosWithSqlPrepare("select * from NewbieSignAward order by id");
		int signed = SignedDays;
		for (int i = 0; i < dayAwards.Length && i < awards.Count; i++)
		{
			dayAwards[i].init(awards[i].item1_id, awards[i].item1_rev_id, awards[i].item1_num);
			if (i < signedMarks.Length)
			{
				signedMarks[i].SetActive(i < signed);
			}
		}
		claimButton.gameObject.SetActive(_mode == Sign7Mode.cliam && CanPop());
	}

	public void OnClickClaim()
	{
		if (!CanPop())
		{
			return;
		}
		Dictionary<string, string> param = new Dictionary<string, string>();
		param["pid"] = UserRoleManager.Instance.userRoleInfo.srvData.id.ToString();
		NewBieSignAwardService.Instance.newBieSignAward(param, data =>
		{
			NewbieSignAward award = DAO<NewbieSignAward>.GetById(SignedDays);
			Refresh();
			if (award != null)
			{
				PageManager.Instance.PopPage("AwardGetInfo", award);
			}
		});
	}

	public void OnClickClose()
	{
		Close();
	}
}
