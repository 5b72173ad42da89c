/*
 * Configures a shield enemy bot with the same enemy group, config skills and birth UI as the other
 * bot types, and adds sound: footsteps start on entering Move and stop on leaving it, and a spawn
 * sound plays with the born animation. It keeps a living target and otherwise falls back to the
 * base random choice of a living player. Its moves go to a random attack position of its spawn
 * point.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;

public class BotAgent_Shield : NetAIAgent
{
	protected override void Awake ()
	{
		_groupId = GROUP_ID.Enemy;
		base.Awake ();
	}

	protected override void InitWeapons ()
	{
		base.InitWeapons ();

		if (_acOwner.ConfigData.skills != null) {
			List<EquipSkill> skillIds = new List<EquipSkill> (_acOwner.ConfigData.skills);
			_weaponManager.InitBotSkill (skillIds, AcOwner.ConfigData.skillPower);
		}
	}

	public override void InitBot ()
	{
		base.InitBot ();
	}

	protected override void OnBorn ()
	{
		base.OnBorn ();
		string monsterName = Ixvovik.Localization.Instance.GetText (_acOwner.ConfigData.name);
		_acOwner.SelfUIAgent.SetBotName(monsterName, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
        _acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);
        _stateMech.SetNextState(AI_STATE.Born, false);
    }

	protected override void OnTaskEnter (AI_STATE state)
	{
		if (state == AI_STATE.Move) {
			this.AniAgent.CrossFade ("Base.Move.Default", 0.1f);
			BSndEffect.PlayStep ();
		} else if (state == AI_STATE.Idle) {
			this.AniAgent.CrossFade ("Base.Idle", 0.1f);
		} else if (state == AI_STATE.Born) {
			this.AniAgent.CrossFade ("Base.Born", 0.1f);
			BSndEffect.PlaySpawnSound ();
		}
	}

	/// <summary>
	/// The step sound stops only when leaving Move, pairing with PlayStep in OnTaskEnter.
	/// </summary>
	protected override void OnTaskQuit (AI_STATE state)
	{
		if (state == AI_STATE.Move) {
			BSndEffect.StopStep ();
		}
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

	public override HObject SeekEnemy ()
	{
		if (_target != null && _target.IsAlived) {
			return _target;
		}
		return base.SeekEnemy ();
	}

	/// <summary>
	/// Uses one random point from the first set without checking WillBeUsed or calling
	/// OnWillOccupyBunker; if there is no set or no point, the bot's own position is returned.
	/// </summary>
	private Vector3 SelectAttackPos()
	{
		Vector3 pos = Vector3.zero;
		AIAttackPosition attackPos = null;
		if (attackPos == null && spawnPos.attackPositionSets.Length > 0 && spawnPos.attackPositionSets[0].attackPositions.Length > 0) {
			GameObject[] attackPositions = spawnPos.attackPositionSets[0].attackPositions;
			int randomIndex = Random.Range (0, attackPositions.Length);
			attackPos = attackPositions [randomIndex].GetComponent<AIAttackPosition> ();
		}

		if (attackPos != null) {
			pos = attackPos.GetPosition ();
		} else {
			pos = cachedTr.position;
		}
		return pos;
	}
}
