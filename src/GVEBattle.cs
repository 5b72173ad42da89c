/*
 * Runs the team battle HUD: one GVETeamUnit panel per player, keyed by player id, plus the local
 * coin counter, revival countdown, team-over countdown, timed stage tips, and pause and result
 * pages. InitMembers must run first, since it builds the panels, sets localUnit and creates the
 * pause page. ShowPausePage and MakeTeamOver rely on those. Later events arrive as id-based calls
 * that update the matching panel and ignore unknown ids. Update polls three timers each frame: the
 * dead local player's countdown text, the team-over seconds and the stage tip lifetime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GVEBattle : MonoBehaviour
{
	public RectTransform team;

	public UnityEngine.GameObject revival;

	public UnityEngine.GameObject teamover;

	public UnityEngine.GameObject stageTip;

	public UnityEngine.UI.Text teamTimmer;

	public UnityEngine.UI.Text timmer;

	public Label stageTipText;

	public UnityEngine.UI.Text coinText;

	private Dictionary<int, GVETeamUnit> cache = new Dictionary<int, GVETeamUnit>();

	private GVETeamUnit localUnit;

	/// <summary>
	/// Last countdown value written to timmer, so the text is rewritten only when the local unit's
	/// duration changes.
	/// </summary>
	private int temp;

	/// <summary>
	/// Whole seconds left on the team-over countdown, decremented once per accumulated second in
	/// deltaTime.
	/// </summary>
	private int teamOverDuration;

	private float deltaTime;

	private bool isTeamOver;

	private GVEResultPage resultPage;

	private GVEPausePage pausePage;

	public void InitMembers(GVEPlayer[] members)
	{
		this.stageTip.gameObject.SetActive(false);
		// The local player is added first, so its panel is the first child of team. members is
		// indexed by the local id, and null slots are skipped when adding the others.
		GVEPlayer gVEPlayer = members[GVEPlayerManager.Instance.LocalId];
		this.AddPlayer(gVEPlayer);
		this.coinText.text = gVEPlayer.MemInfo.coin + string.Empty;
		for (int i = 0; i < members.Length; i++)
		{
			if (members[i] != null && !members[i].IsLocal)
			{
				this.AddPlayer(members[i]);
			}
		}
		this.revival.SetActive(false);
		this.teamover.SetActive(false);
		this.AddPausePage();
	}

	private void AddPausePage()
	{
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/GVEPausePage")) as UnityEngine.GameObject;
		this.pausePage = gameObject.GetComponent<GVEPausePage>();
		this.pausePage.transform.SetParent(base.transform, false);
		this.pausePage.gameObject.SetActive(false);
	}

	private void Update()
	{
		this.UpdateDead();
		this.UpdateTeamOver();
		this.UpdateSignTip();
	}

	private void UpdateSignTip()
	{
		if (!this.isStageTipShow)
		{
			return;
		}
		this.duration -= Time.deltaTime;
		if (this.duration <= 0f)
		{
			this.isStageTipShow = false;
			this.stageTip.gameObject.SetActive(false);
		}
	}

	private void UpdateTeamOver()
	{
		// Stops once the countdown reaches 0; duration 3 shows 2, 1 and 0 over three seconds. The
		// text is not written until the first second has passed.
		if (!this.isTeamOver || this.teamOverDuration == 0)
		{
			return;
		}
		this.deltaTime += Time.deltaTime;
		if (this.deltaTime >= 1f)
		{
			this.teamOverDuration--;
			if (this.teamOverDuration < 0)
			{
				this.teamOverDuration = 0;
			}
			this.teamTimmer.text = this.teamOverDuration + string.Empty;
			this.deltaTime = 0f;
		}
	}

	private void UpdateDead()
	{
		if (this.localUnit == null || !this.localUnit.isDead)
		{
			return;
		}
		if (this.temp == this.localUnit.duration)
		{
			return;
		}
		this.timmer.text = this.localUnit.duration + string.Empty;
		this.temp = this.localUnit.duration;
	}

	private void AddPlayer(GVEPlayer player)
	{
		UnityEngine.Object prefab = Resources.Load("Prefabs/Pve/GVETeamUnit");
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
		GVETeamUnit component = gameObject.GetComponent<GVETeamUnit>();
		component.Init(player);
		gameObject.transform.SetParent(this.team, false);
		// Dictionary.Add throws on a repeated player id.
		this.cache.Add(player.Id, component);
		if (player.IsLocal)
		{
			this.localUnit = component;
		}
		component.SetHost(player.IsRoomHost);
	}

	public void HpChange(int unitId, float hpPercent)
	{
		if (this.cache.ContainsKey(unitId))
		{
			this.cache[unitId].SetHpPercent(hpPercent);
		}
	}

	public void ShowResult(bool isWin)
	{
		// Hides the team panels. Once resultPage exists, ShowPausePage refuses to open.
		this.team.gameObject.SetActive(false);
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Pages/GVEResultPage")) as UnityEngine.GameObject;
		this.resultPage = gameObject.GetComponent<GVEResultPage>();
		gameObject.transform.SetParent(base.transform, false);
		this.resultPage.Show(isWin);
	}

	/// <summary>
	/// Starting team-over hides revival and starts the countdown. Ending it brings revival back
	/// only if the local unit is still dead.
	/// </summary>
	public void MakeTeamOver(bool isOver, int duration)
	{
		if (isOver)
		{
			if (this.revival.activeSelf)
			{
				this.revival.SetActive(false);
			}
			this.teamOverDuration = duration;
			this.deltaTime = 0f;
			this.isTeamOver = true;
		}
		else
		{
			if (this.localUnit.isDead)
			{
				this.revival.SetActive(true);
			}
			this.isTeamOver = false;
		}
		this.teamover.SetActive(this.isTeamOver);
	}

	private bool isStageTipShow;

	private float duration;

	public void ShowTipInDuration(string key, float dur)
	{
		this.stageTip.gameObject.SetActive(true);
		// Replays the tip animation by state name on each call. A new tip restarts it and resets
		// the remaining time to dur.
		this.stageTip.gameObject.GetComponent<UnityEngine.Animator>().Play("Base.BattleUI_PVE_StageTip");
		this.stageTipText.Key = key;
		this.duration = dur;
		this.isStageTipShow = true;
	}

	public void MarkDead(int unitId, int duration, int coin)
	{
		if (this.cache.ContainsKey(unitId))
		{
			this.cache[unitId].DeadAndStartTimmer(duration, coin);
		}
		// Only the local player's death shows the revival panel; MarkAlive hides it the same way.
		if (unitId == GVEPlayerManager.Instance.LocalId)
		{
			this.revival.SetActive(true);
		}
	}

	public void MarkAlive(int unitId)
	{
		if (this.cache.ContainsKey(unitId))
		{
			this.cache[unitId].Revival();
		}
		if (unitId == GVEPlayerManager.Instance.LocalId)
		{
			this.revival.SetActive(false);
		}
	}

	/// <summary>
	/// Marks the leaver offline and clears its host flag. It then resets the flag on every current
	/// member's panel, so only hostId's panel shows it.
	/// </summary>
	public void MakeOffline(int unitId, int hostId)
	{
		if (this.cache.ContainsKey(unitId))
		{
			this.cache[unitId].MakeOffline();
			this.cache[unitId].SetHost(false);
		}
		GVEPlayer[] members = GVEPlayerManager.Instance.Members;
		for (int i = 0; i < members.Length; i++)
		{
			if (members[i] != null)
			{
				if (this.cache.ContainsKey(members[i].Id))
				{
					this.cache[members[i].Id].SetHost(members[i].Id == hostId);
				}
			}
		}
	}

	public void ScoreChange(int unitId, int score)
	{
		if (this.cache.ContainsKey(unitId))
		{
			this.cache[unitId].SetScore(score);
		}
	}

	public void OnSettingBtnClicked()
	{
		this.ShowPausePage();
	}

	/// <summary>
	/// Does nothing while the pause page is already open or after the result page has been created.
	/// </summary>
	public void ShowPausePage()
	{
		if (this.pausePage.gameObject.activeSelf)
		{
			return;
		}
		if (this.resultPage != null)
		{
			return;
		}
		this.pausePage.Show();
	}

	public void UpdatePlayerCoin(int unitId, int coin, bool isLocal)
	{
		if (!this.cache.ContainsKey(unitId))
		{
			return;
		}
		this.cache[unitId].RefreshCoin(coin);
		// Only the local player's coin also updates the main coin counter.
		if (isLocal)
		{
			this.coinText.text = coin + string.Empty;
		}
	}
}
