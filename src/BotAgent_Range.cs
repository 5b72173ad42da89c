/*
 * Configures a ranged enemy bot: it joins the enemy group, loads its skills from config and, after
 * birth, shows its name and icon and enters the Born state. Its MovePos queues a move to an attack
 * position drawn from the first attack-position set of its spawn point.
 */
using UnityEngine;
using System.Collections.Generic;

public class BotAgent_Range : NetAIAgent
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

	protected override void OnTaskEnter (AI_STATE state)
	{
		if (state == AI_STATE.Move) {
			this.AniAgent.CrossFade ("Base.Move.Default", 0.1f);
		} else if (state == AI_STATE.Idle) {
			this.AniAgent.CrossFade ("Base.Idle", 0.1f);
		} else if(state == AI_STATE.UseSkill){
			this.AniAgent.CrossFade ("Base.CastSkill", 0.1f);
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

	protected override void MovePos ()
	{
        MovePosParam m = new MovePosParam();
        m.timeLimit = -1;
        m.moveSpeed = _acOwner._moveSpeed;
		m.speedFactor = 1;
		m.destPos = SelectAttackPos ();
		PushAbilityParam (m);
	}

	private Vector3 SelectAttackPos()
	{
		Vector3 pos = Vector3.zero;
		AIAttackPosition attackPos = null;
		// Makes as many random draws as there are positions and takes the first one not marked
		// WillBeUsed, reserving it through OnWillOccupyBunker; the same index can be drawn twice,
		// so a free point may be missed.
		if (attackPos == null && spawnPos.attackPositionSets.Length > 0 && spawnPos.attackPositionSets[0].attackPositions.Length > 0) {
			GameObject[] attackPositions = spawnPos.attackPositionSets[0].attackPositions;
			for (int i = 0; i < attackPositions.Length; ++i) {
				int randomIndex = Random.Range (0, attackPositions.Length);
				if (!attackPositions [randomIndex].GetComponent<AIAttackPosition> ().WillBeUsed) {
					attackPos = attackPositions [randomIndex].GetComponent<AIAttackPosition> ();
					OnWillOccupyBunker (attackPos);
					break;
				}
			}
		}

		if (attackPos != null) {
			pos = attackPos.GetPosition ();
		} else {
			// With no set, no positions or no free draw, the bot stays where it is.
			pos = cachedTr.position;
		}
		return pos;
	}
}
