/*
 * Holds per-battle PVE state, reached through GameRoot: equipped skills, global buffs, a per-level
 * score cache, and the local BattleDataManager whose combo counters shape kill rewards. Kill
 * callbacks update combo state, forward headshot, kill and combo events to TaskManager, send
 * daily-task refresh events, compute a reward score and show it through the UI indicator. A kill
 * extends a combo when it comes within comboInterval seconds of the local player's LastKillTime,
 * and the handlers check this before updating that time. Init must run before ClearBattleData or
 * any kill handler, since they use _dataManager.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixvovik;
using BehaviorDesigner.Runtime;

public class PVEGameManager : MonoBehaviour {

	/// <summary>
	/// Replaced as a whole by InitSkills and patched by UpdateSkill.
	/// </summary>
	public List<EquipSkill> skills = null;
	public TaskLevel gameLevel = null;

	private BattleDataManager _dataManager = null;
	public List<Buff> globalBuffDatas = new List<Buff> ();
	/// <summary>
	/// Seconds allowed after the previous kill for the next kill to extend the combo.
	/// </summary>
	public float comboInterval = 8f;

	/// <summary>
	/// LeveLScore rows keyed by victim level, loaded from DAO the first time a victim of that level
	/// dies.
	/// </summary>
	public Dictionary<int, LeveLScore> cache = new Dictionary<int, LeveLScore> ();

	public float scoreFactorOfBuff = 1;
	public float expFactorOfBuff = 1;
	
	/// <summary>
	/// Separate combo state for each GVE killer, created on that killer's first kill.
	/// </summary>
	private Dictionary<ActionController, BattleDataManager> teamDataManager = 
			new Dictionary<ActionController, BattleDataManager>();
	public static int friendId = -1;

	public void ClearGlobalBuff() {
		globalBuffDatas.Clear ();
	}

	public BattleDataManager DataManager {
		get {
			return _dataManager;
		}
	}

	/// <summary>
	/// Returns null when GameRoot is absent, so callers that dereference it at that point throw.
	/// </summary>
	public static PVEGameManager Instance {
		get {
			if (GameRoot.Instance != null) {
				return GameRoot.Instance.pveGameManager;
			} else {
				return null;
			}
		}
	}

	public void InitSkills(List<EquipSkill> s) {
		skills = s;
	}

	/// <summary>
	/// Replaces every element whose skillId matches, not only the first one. Does nothing before
	/// InitSkills.
	/// </summary>
	public void UpdateSkill(EquipSkill s) {
		if (skills == null)
			return;
		for (int i = 0; i < skills.Count; i++) {
			if (skills [i].skillId == s.skillId) {
				skills [i] = s;
			}
		}
	}

	public void AddGlobalBuffData(Buff buffData) {
		globalBuffDatas.Add (buffData);
	}

	/// <summary>
	/// Creates the data manager only once; later calls keep the existing one and its data.
	/// </summary>
	public bool Init() {
		if (_dataManager == null) {
			_dataManager = new BattleDataManager ();
			_dataManager.ClientData = new BattleData ();
		}
		return true;
	}

	/// <summary>
	/// Builds comma-joined entries of the form id=RealUsedCount|UsedCount for skills that have a
	/// mapped id, and skips the rest. Example: skill 1003 with 2 real uses and 3 uses gives
	/// "3011=2|3". Returns an empty string when skills is null or nothing maps.
	/// </summary>
	public string GetPropsParamString() {
		string paramString = string.Empty;
		List<string> list = new List<string> ();
		if (skills != null) {
			for (int i = 0; i < skills.Count; i++) {
				int id = 0;
				switch (skills [i].skillId) {
				case 1001:
					id = 3031;
					break;
				case 1002:
					id = 3021;
					break;
				case 1003:
					id = 3011;
					break;
				case 1004:
					id = 3041;
					break;
				case 1007:
					id = 3032;
					break;
				default:
					break;
				}
				if (id == 0) {
					continue;
				}
				list.Add (string.Format ("{0}={1}|{2}", id, skills [i].RealUsedCount, skills [i].UsedCount));
			}
			paramString = string.Join (",", list.ToArray ());
		}
		return paramString;
	}

	/// <summary>
	/// Starts a fresh BattleData for the new battle. This throws if Init has not run.
	/// </summary>
	public void ClearBattleData() {
		_dataManager.ClientData = null;
		_dataManager.ClientData = new BattleData ();
	}

	/// <summary>
	/// Network-id variant that looks up both pawns through HObjectManager. A headshot needs a head
	/// hit from a non-zero weapon id. The combo is judged against the local player's last kill
	/// time, whoever the killer is.
	/// </summary>
	public void OnKilled(int killerid, int deadid, BodyType bodyType, int weaponID) {
		bool isHeadshot = bodyType == BodyType.Head && weaponID != 0;
		AIAgent killer = (HObjectManager.GetObjByNetID(killerid) as Pawn)._aiAgent;
		AIAgent victim = (HObjectManager.GetObjByNetID(deadid) as Pawn)._aiAgent;;
		if (IsCombo(ActorManager.Instance.LocalPlayer)) {
			_dataManager.OnPlayerCombo(isHeadshot);
		} else {
			_dataManager.ResetCombo(isHeadshot);
		}
		TaskEventData data = new TaskEventData ();
		data.victim = victim;
		if (isHeadshot) {
			TaskManager.Instance.OnHeadShoot (data);
			EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, 30, null, null, null));
		}
		TaskManager.Instance.OnKill (data);

		TaskEventComboData comboData = new TaskEventComboData ();
		comboData.victim = victim;
		comboData.comboLevel = _dataManager.CurrentCombo;
		comboData.killer = killer.AcOwner;
		TaskManager.Instance.OnComboKill (comboData);
		EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, 39, null, null, null));
		// Updated after IsCombo, so the combo check compared against the previous kill rather than
		// this one.
		ActorManager.Instance.LocalPlayer.LastKillTime = Time.time;
		PVEUIManager.Instance.indicator.ShowComboInfo (_dataManager.CurrentCombo, -1, isHeadshot, Vector3.zero, _dataManager);

		if (killer._sndEffect == null)
			return;
		if (isHeadshot) {
			killer._sndEffect.PlayHeadShot ();
		} else {
			killer._sndEffect.PlayCombo (_dataManager.CurrentCombo);
		}
	}

	/// <summary>
	/// Shared by the AIAgent kill handlers. It reads comboLevel and MaxCombo from _dataManager.
	/// </summary>
	private void FireEvent(bool isHeadshot, Pawn victim, AIAgent killer) {
		TaskEventComboData data = new TaskEventComboData ();
		data.victim = victim;
		data.isHeadShot = isHeadshot;
		data.comboLevel = _dataManager.CurrentCombo;
		data.killer = killer.AcOwner;
		if (isHeadshot) {
			TaskManager.Instance.OnHeadShoot (data);
			EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, 34, null, null, null));
		}
		TaskManager.Instance.OnKill (data);
		TaskManager.Instance.OnComboKill (data);
		EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, 33, _dataManager.MaxCombo, null, null));
		EventDispatcher.SendEvent("refreshTask", new SystemTaskEvent(TaskMode.Daily, 38, null, null, null));
	}

	/// <summary>
	/// Keeps combo and score on the killer's own BattleDataManager, while the combo window is still
	/// checked against the local player's last kill time.
	/// </summary>
	public void OnGVEKilled(AIAgent killer, Pawn victim, DAMAGE_TYPE damageType, Vector3 hitPoint) {
		if (!teamDataManager.ContainsKey (killer.AcOwner)) {
			BattleDataManager data = new BattleDataManager();
			data.ClientData = new BattleData();
			teamDataManager.Add(killer.AcOwner, data);
		}
		
		BattleDataManager dataM = teamDataManager [killer.AcOwner];

		bool headshot = false;
		ActionController target = victim as ActionController;
		if (target != null)
			headshot = (target.AIAgent as AIBehaviorAgent).IsHeadshot;
		
		if (IsCombo(ActorManager.Instance.LocalPlayer)) {
			dataM.OnPlayerCombo(headshot);
		} else {
			dataM.ResetCombo(headshot);
		}

		FireEvent (headshot, victim, killer);
		
		LeveLScore score = null;
		// TryGetValue leaves score null on a miss, which triggers the DAO load and caches the row.
		cache.TryGetValue (victim.ConfigData.level, out score);
		if (score == null) {
			score = DAO<LeveLScore>.GetById (victim.ConfigData.level);
			cache.Add(victim.ConfigData.level, score);
		}
		int rewardScore;
		// Capping the combo at 11 stops the multi-kill bonus from growing. Example: fKilledScore
		// 100, fMultiKilledScore 20 and combo 3 give 100 + 2 * 20 = 140. A rewardScoreFactor of
		// 1.5 then gives 210. A headshot uses fShootHeadScore instead of the combo bonus.
		int combo = Math.Min (11, dataM.CurrentCombo);
		if (headshot == true) {
			rewardScore = score.fKilledScore + score.fShootHeadScore;
		} else {
			rewardScore = score.fKilledScore + (combo - 1) * score.fMultiKilledScore;
		}
		rewardScore = (int)(rewardScore * victim.ConfigData.rewardScoreFactor);
			
		if (killer.IsLocalPlayer) {
			ActorManager.Instance.LocalPlayer.LastKillTime = Time.time;
			PVEUIManager.Instance.indicator.ShowComboInfo (dataM.CurrentCombo, rewardScore, headshot, hitPoint, dataM);
			
			if (killer._sndEffect != null) {
				if (headshot) {
					killer._sndEffect.PlayHeadShot ();
				} else {
					killer._sndEffect.PlayCombo (_dataManager.CurrentCombo);
				}
			}
		}

		// The score is sent for every killer, not only the local player.
		killer.AcOwner.gveActionSender.SendPlayerScore(rewardScore);
	}

	/*
	 * All of enemys and lansquenet can use this methods to add player's combo
	 */
	public void OnKilled(AIAgent killer, Pawn victim, DAMAGE_TYPE damageType, Vector3 hitPoint) {
		// Only player agents and lansquenets count here; kills by any other agent are ignored.
		if (killer is AIPlayerBase || killer is LansquenetAgent) {
			bool headshot = false;
			ActionController target = victim as ActionController;
			if (target != null)
				headshot = (target._aiAgent as AIBehaviorAgent).IsHeadshot;

			if (IsCombo(ActorManager.Instance.LocalPlayer)) {
				_dataManager.OnPlayerCombo(headshot);
			} else {
				_dataManager.ResetCombo(headshot);
			}

			FireEvent(headshot, victim, killer);
        
			ActorManager.Instance.LocalPlayer.LastKillTime = Time.time;
            
			LeveLScore score = null;
			cache.TryGetValue (victim.ConfigData.level, out score);
			if (score == null) {
				score = DAO<LeveLScore>.GetById (victim.ConfigData.level);
				cache.Add (victim.ConfigData.level, score);
			}
			int rewardScore;
			int combo = Math.Min (11, _dataManager.CurrentCombo);
			if (headshot == true) {
				rewardScore = score.fKilledScore + score.fShootHeadScore;
			} else {
				rewardScore = score.fKilledScore + (combo - 1) * score.fMultiKilledScore;
			}
			rewardScore = (int)(rewardScore * victim.ConfigData.rewardScoreFactor);
       	
			PVEUIManager.Instance.indicator.ShowComboInfo (_dataManager.CurrentCombo, rewardScore, headshot, hitPoint, _dataManager);

			// Kills by anything other than AIPlayer are also reported to the indicator as team
			// kills.
			if (killer is AIPlayer == false) {
				PVEUIManager.Instance.indicator.OnTeamKill(killer.GetInstanceID(), victim.gameObject.tag);
			}	
			if (killer._sndEffect == null)
				return;
			// Killing a unit_target shows the target indicator instead of playing a kill sound.
			if (victim.gameObject.tag == Tags.unit_target) {
				PVEUIManager.Instance.indicator.OnKillTarget(victim);
			} else if (headshot) {
				killer._sndEffect.PlayHeadShot ();
			} else {
				killer._sndEffect.PlayCombo (_dataManager.CurrentCombo);
			}
		}
	}

	/// <summary>
	/// True when fewer than comboInterval seconds have passed since the killer's LastKillTime. With
	/// the default of 8 s and a previous kill at 5 s, a kill at 12 s extends the combo and one at
	/// 13 s does not.
	/// </summary>
	public bool IsCombo(ActionController killer) {
		return (Time.time - killer.LastKillTime) < comboInterval;
	}
}
