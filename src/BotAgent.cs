using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The enemy soldier of the campaign: a behaviour-tree bot with a gun and weighted skills that
/// counts among Pawn.AlivedPawns from its birth to its death.
/// </summary>
public class BotAgent : AIBehaviorAgent
{
	protected override void Awake()
	{
		_groupId = GROUP_ID.Enemy;
		base.Awake();
	}

	protected override void OnDestroy()
	{
		Pawn.AlivedPawns.Remove(_acOwner);
		base.OnDestroy();
	}

	public override void InitBot()
	{
		base.InitBot();
		_aiHelper = new HAIConfigHelper();
		_aiHelper.aiConfig = _botAIConfig;
		_botMoveAgent.SetMoveSpeed(_acOwner.ConfigData.speed);
	}

	/// <summary>
	/// The gun of the bot's table row, with its damage and hit rate, then its skills.
	/// </summary>
	protected override void InitWeapons()
	{
		int[] ids = _acOwner.ConfigData.botWeaponIds;
		if (ids != null && ids.Length >= 1 && ids[0] != 0)
		{
			_weaponManager.CreateWeapon(ids[0]);
			_weaponManager.EnableMaster();
			_weaponManager.MasterWeapon.SetBotWeaponParam(_acOwner.ConfigData.weaponDamage, (int)_acOwner.ConfigData.aiHitPercent);
		}
		if (_acOwner.ConfigData.skills != null)
		{
			_weaponManager.InitBotSkill(new List<EquipSkill>(_acOwner.ConfigData.skills), _acOwner.ConfigData.skillPower);
		}
	}

	/// <summary>
	/// The skill cycle runs at the interval of the bot's AI config.
	/// </summary>
	protected override void InitEventTimers()
	{
		base.InitEventTimers();
		if (_botAIConfig != null && _botAIConfig.fCycleUseSkillInterval > 0)
		{
			_evtTimers[13].Reset();
			_evtTimers[13].ScheduleAfterDelay(_botAIConfig.fFirstUseSkillInterval, _botAIConfig.fCycleUseSkillInterval, true);
			_evtTimers[13].Enable(true);
			_evtTimers[13].Restart();
		}
	}

	protected override void OnBorn()
	{
		if (_groupId == GROUP_ID.Enemy && !Pawn.AlivedPawns.Contains(_acOwner))
		{
			Pawn.AlivedPawns.Add(_acOwner);
		}
		base.OnBorn();
		string botName = Localization.Instance.GetText(_acOwner.ConfigData.name);
		_acOwner.SelfUIAgent.SetBotName(botName, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
		_acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);
	}

	public override void OnDie(bool isSuicide = false)
	{
		Pawn.AlivedPawns.Remove(_acOwner);
		base.OnDie(isSuicide);
	}

	/// <summary>
	/// Plays the animation of each state: move, hide, the shooting pose toward the target, death.
	/// </summary>
	protected override void OnTaskEnter(AI_STATE state)
	{
		switch (state)
		{
			case AI_STATE.Move:
				AniAgent.CrossFade("Base.Move.Default", 0.1f);
				break;
			case AI_STATE.Idle:
				AniAgent.CrossFade("Base.Idle.Default", 0.1f);
				break;
			case AI_STATE.Hiding:
				Hide();
				break;
			case AI_STATE.Aim:
			case AI_STATE.Firing:
				AniAgent.needUpdateRotation = true;
				if (_curAtkBunker != null && Target != null)
				{
					ChooseShootingPose(_curAtkBunker.hidePoseType, IsTargetInRight(Target.gameObject, _curAtkBunker), false);
				}
				else
				{
					AniAgent.CrossFade("Base.Shot.Default", 0.1f);
				}
				break;
			case AI_STATE.UseSkill:
				AniAgent.CrossFade("Base.CastSkill", 0.1f);
				break;
		}
	}

	protected override void OnTaskQuit(AI_STATE state)
	{
		if (state == AI_STATE.Aim || state == AI_STATE.Firing)
		{
			AniAgent.needUpdateRotation = false;
		}
	}
}
