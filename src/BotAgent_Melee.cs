/*
 * Configures a melee enemy bot: it joins the enemy group before base setup, loads its skills from
 * config, and after birth shows its name and icon and enters the Born state. It keeps its current
 * target while that target is alive and within the first skill's range, and otherwise picks the
 * nearest living player.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotAgent_Melee : NetAIAgent
{
	protected override void Awake ()
	{
		_groupId = Ixvovik.GROUP_ID.Enemy;
		base.Awake ();
	}

	public override void InitBot ()
	{
		base.InitBot ();
	}

	protected override void InitWeapons()
	{
		base.InitWeapons ();

		if (_acOwner.ConfigData.skills != null)
		{
			List<EquipSkill> skillIds = new List<EquipSkill> (_acOwner.ConfigData.skills);
			_weaponManager.InitBotSkill (skillIds, AcOwner.ConfigData.skillPower);
		}
	}

	public override HObject SeekEnemy ()
	{
		bool needFind = false;

		if (_target == null || !_target.IsAlived) {
			needFind = true;
		} else {
			float skillRange = _weaponManager.GetSkillRangeByIndex(0);
			if ((_target.cachedTr.position - cachedTr.position).sqrMagnitude > skillRange * skillRange) {
				needFind = true;
			}
		}

		if (!needFind) {
			return _target;
		}

		// The threshold is a squared distance, so players about 100 units or more away are never
		// chosen, and _target becomes null when nobody is nearer.
		int minDistance = 9999;
		Pawn nearestPlayer = null;
		List<int> playerIDs = GVEPlayerManager.Instance.PlayerIds;
		for (int i = 0; i < playerIDs.Count; ++i) {

			ActionController player = GVEPlayerManager.Instance.GetPlayerByIndex (playerIDs [i]);
			if (player.IsAlived) {
				float dis = (player.cachedTr.position - cachedTr.position).sqrMagnitude;
				if (dis < minDistance) {
					minDistance = (int)dis;
					nearestPlayer = player;
				}
			}
		}

		_target = nearestPlayer as Pawn;
		return nearestPlayer;
	}

	protected override void OnTaskEnter (AI_STATE state)
	{
		if (state == AI_STATE.Move) {
			this.AniAgent.CrossFade ("Base.Move.Default", 0.1f);
		} else if (state == AI_STATE.Idle) {
			this.AniAgent.CrossFade ("Base.Idle", 0.1f);
		} else if(state == AI_STATE.UseSkill){
			// Random.Range with ints excludes 100, giving 1 to 99; the remainder picks CastSkill_1
			// or CastSkill_2.
			int pro = Random.Range (1, 100);
			pro %= 2;
			this.AniAgent.CrossFade (string.Format ("Base.CastSkill_{0}",pro+1), 0.1f);
		}
	}

	protected override void OnBorn ()
	{
		base.OnBorn ();
		string monsterName = Ixvovik.Localization.Instance.GetText (_acOwner.ConfigData.name);
		_acOwner.SelfUIAgent.SetBotName(monsterName, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
        _acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);
        _stateMech.SetNextState(AI_STATE.Born, false);
	}
}
