/*
 * Enemy agent that drives a jet-type bot through the shared AIBehaviorAgent base. It maps state
 * entries either to animation clips or to facing the target. It adds itself to Pawn.AlivedPawns on
 * birth and removes itself on death. It builds its config helper, speed and skills from the
 * owner's ActorData. In challenge mode, when killed by another pawn, it spawns a drop effect and
 * hands a skill key to the UI.
 */
using System.Collections.Generic;
using Ixvovik;
using UnityEngine;

/// <summary>
/// 战机Agent.负责指挥战机的行动
/// </summary>
public class JetAgent : AIBehaviorAgent
{

	private int moveType = 0;
	private int idleType = 0;
	private int idleAnimCount = 2;
	private int moveAnimCount = 4;


	protected override void Awake()
	{
		// Set before base.Awake, so the group is already Enemy during the base call and when
		// OnBorn checks it later.
		_groupId = GROUP_ID.Enemy;
		base.Awake();
	}

	protected override void OnTaskEnter(AI_STATE state)
	{
		switch (state)
		{
			case AI_STATE.Idle:
            case AI_STATE.Hiding:
				{
					AniAgent.CrossFade("Base.Idle.Default", 0.1f);
				}
				break;
			case AI_STATE.Move:
				{
					AniAgent.CrossFade("Base.Move.Default", 0.1f);
				}
				break;
			case AI_STATE.Detecting:
			// Detecting and Aim play no clip; they only turn the jet toward the target, if there
			// is one.
			case AI_STATE.Aim:
				{
					if (null != _target)
					{
						this.transform.LookAt(_target.transform.position);
					}
				}
				break;
			case AI_STATE.Firing:
				{
					AniAgent.CrossFade("Base.Attack.Default", 0.1f);
				}
				break;
		}

	}

	public override bool IsStand()
	{
		return true;
	}
	public override bool IsStanded()
	{
		return true;
	}


	public override void SetTarget(Pawn controller)
	{
		_target = controller;
	}

	public override void InitBot()
	{
		base.InitBot();

		ActorData cfg = _acOwner.ConfigData;

		_aiHelper = new HAIConfigHelper();
		_aiHelper.aiConfig = _botAIConfig;


		_botMoveAgent.SetMoveSpeed(cfg.speed);
	}

	protected override void OnBorn()
	{
		if (_groupId == GROUP_ID.Enemy)
		{
			Pawn.AlivedPawns.Add(_acOwner);
		}
		base.OnBorn();

		string name = Localization.Instance.GetText(_acOwner.ConfigData.name);
		_acOwner.SelfUIAgent.SetBotName(name, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
		_acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);

		setHidingPostureWhenMoveEnd = false;
	}

	protected override void InitWeapons()
	{
		if (_acOwner.ConfigData.skills != null)
		{
			List<EquipSkill> skillList = new List<EquipSkill>(_acOwner.ConfigData.skills);

			_weaponManager.InitBotSkill(skillList, AcOwner.ConfigData.skillPower);
		}
	}

	public override void OnDie(bool isSuicide = false)
	{
		// A suicide skips the drop, but the pawn still leaves AlivedPawns.
		if (!isSuicide)
		{
			DropItemInChallenge();
		}
		if (Pawn.AlivedPawns.Contains(_acOwner))
		{
			Pawn.AlivedPawns.Remove(_acOwner);
		}

		base.OnDie(isSuicide);
	}

	private void DropItemInChallenge()
	{
		if (!ChallengeManager.Instance.IsOnChallenge)
		{
			return;
		}

		DropItemData dropItem = DropDataManager.Instance.GetChallengeDropById(_acOwner.ConfigData.dropId);

		if (dropItem == null)
		{
			return;
		}

		// Only drops of item type 1 are handled. Within them, an id outside the switch still
		// spawns the effect, but bufKey stays 0 and no pick-up is shown.
		if (dropItem.itemType == 1)
		{
			GameObject effct = DropDataManager.Instance.GetPrefabByDropPropId(dropItem.itemId);
			if (effct != null)
			{
				GameObject instance = PoolUtils.Spawn(effct, transform.position, Quaternion.identity, EPoolType.Effect);
				// The pooled effect goes back to its pool after 2 seconds.
				PoolUtils.Despawn(instance, 2f, EPoolType.Effect);
			}

			int bufKey = 0;

			switch (dropItem.itemId)
			{
				case 3011:
					bufKey = 1003;
					break;
				case 3021:
					bufKey = 1002;
					break;
				case 3031:
					bufKey = 1001;
					break;
				case 3041:
					bufKey = 1004;
					break;
			}

			if (bufKey != 0)
			{
				if (gameObject.activeSelf)
				{
					// A point 1 unit above the jet is projected to screen space with the scene
					// camera, then turned into world space of the UI camera, so the pick-up
					// appears over the jet in the UI.
					Vector3 pos = PVECameraController.Instance.Core.WorldToScreenPoint(transform.position + new Vector3(0, 1f, 0));
					pos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(pos);
					PVEUIManager.Instance.PickSkillItemDroped(bufKey, pos, 1);
				}
			}

		}
	}
}
