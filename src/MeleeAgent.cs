/*
 * Enemy agent for melee bots. Besides the birth, death, drop and skill setup it shares with
 * JetAgent, it runs a repeating event timer that triggers a short speed burst. It also plays a
 * hurt reaction that halts movement for _hurtAnimDuration, switches between behavior trees kept in
 * _btGroups, and picks a clip by vehicle type when leaving a vehicle. The dash, hurt and vehicle
 * paths finish through Invoke or a coroutine, so part of their effect lands later than the call.
 * The hurt flag blocks new dashes and new hurt reactions until it clears.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Ixvovik;
using UnityEngine;
using System.Collections;

/// <summary>
/// 近战怪Agent.负责近战怪的行动
/// </summary>
public class MeleeAgent : AIBehaviorAgent
{

	private bool _isAssulting = false;

	private int moveType = 0;
	private int idleType = 0;
	private int idleAnimCount = 4;
	private int moveAnimCount = 6;
	private int attackAnimCount = 3;

	protected MeleeAttackPoint currMeleeAttackPoint;

	protected EBehaviorType _curBehaviorType;
	/// <summary>
	/// Either 0 or 1, picked in OnBorn; it selects the Base.Move.0 or Base.Move.1 clip.
	/// </summary>
	protected int _randMoveIdx = 0;
	protected bool _translating;
	protected bool _isPlayingHurtAnim;
	protected float _hurtAnimDuration = 0.5f;
	public float fastAssultDuration = 0.4f;

	/// <summary>
	/// Speed saved at the start of a dash and written back by StopAssault.
	/// </summary>
	private float lastMoveSpeed = 1.5f;


	/// <summary>
	/// for a melee bot
	/// an available map edge point should be decided in runtime to fit the melee attack behavior
	/// </summary>
	public MeleeAttackPoint CurrMeleeAttackPoint
	{
		get
		{
			return currMeleeAttackPoint;
		}
		set
		{
			currMeleeAttackPoint = value;
            
			// The chosen point's object is also stored in the current tree's MeleeAttackPos
			// variable; if the tree lacks that variable, only an error is logged.
			SharedGameObject go = _curBt.GetVariable("MeleeAttackPos") as SharedGameObject;
			if(null != go)
			{
				go.Value = currMeleeAttackPoint.gameObject;
			}
			else
			{
				Debug.LogError("meleeAttackPos be null");
			}
		}
	}


	protected override void Awake()
	{
		_groupId = GROUP_ID.Enemy;
		base.Awake();
	}

	protected override void InitEventTimers()
	{
		base.InitEventTimers();

		if (_botAIConfig != null)
		{
			_evtTimers[13].Reset();
			// Event timer 13 is rescheduled with the config's fCycleUseSkillInterval, enabled and
			// restarted, and its time-over event calls OnCycleUseSkill.
			_evtTimers[13].ScheduleAfterDelay(0, _botAIConfig.fCycleUseSkillInterval, true, null);
			_evtTimers[13].Enable(true);
			_evtTimers[13].Restart();
			_evtTimers[13].onTimeOver += OnCycleUseSkill;

			_isAssulting = false;
		}
	}

	public override void OnDie(bool isSuicide = false)
	{
		// A suicide skips the drop; the pawn leaves AlivedPawns either way.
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

		// As in JetAgent, only item type 1 is handled, and an id outside the switch spawns the
		// effect but shows no pick-up; here 3031 maps to 1007.
		if (dropItem.itemType == 1)
		{
			GameObject effct = DropDataManager.Instance.GetPrefabByDropPropId(dropItem.itemId);
			if (effct != null)
			{
				GameObject instance = PoolUtils.Spawn(effct, cachedTr.position, Quaternion.identity, EPoolType.Effect);

				PoolUtils.Despawn(instance, 2f, EPoolType.Effect);
			}

			int bufKey = 0;

			switch(dropItem.itemId)
			{
				case 3011:
					bufKey = 1003;
					break;
				case 3021:
					bufKey = 1002;
					break;
				case 3031:
					bufKey = 1007;
					break;
				case 3041:
					bufKey = 1004;
					break;
			}

			if (bufKey != 0)
			{
				if (gameObject.activeSelf)
				{
					// A point 1 unit above the bot is moved from scene-camera screen space into
					// UI-camera world space.
					Vector3 pos = PVECameraController.Instance.Core.WorldToScreenPoint(cachedTr.position + new Vector3(0, 1f, 0));
					pos = PVECameraController.Instance.UICamera.ScreenToWorldPoint(pos);
					PVEUIManager.Instance.PickSkillItemDroped(bufKey, pos, 1);
				}
			}


		}
	}

	void OnCycleUseSkill()
	{
		// No new dash starts while one is running or while the hurt reaction plays.
		if (_isAssulting || _isPlayingHurtAnim)
		{
			return;
		}
		_isAssulting = true;

		if (null != _botMoveAgent.NavAgent)
		{
			// Example: a speed of 1.5 becomes 3 for fastAssultDuration, 0.4 seconds by default,
			// after which StopAssault sets it back to 1.5.
			lastMoveSpeed = _botMoveAgent.NavAgent.speed;
			_botMoveAgent.NavAgent.speed = lastMoveSpeed * 2f;
		}


		Invoke("StopAssault", fastAssultDuration);
	}


	public void EnterHurtState()
	{
		if (_stateMech.CurrentState == AI_STATE.Dead)
		{
			return;
		}

		if (null != _botMoveAgent.NavAgent)
		{
			_botMoveAgent.NavAgent.speed = 0f;
			_stateMech._state = AI_STATE.BeHit;
		}


        // OnHit and OnCycleUseSkill check this flag, so further hurt reactions and dashes wait
        // until LeaveHurtState clears it.
        _isPlayingHurtAnim = true;
		AniAgent.CrossFade("Base.Hurt.Default", 0.1f);
		// Stopping by name before starting restarts the wait, so only one LeaveHurtState runs at a
		// time.
		StopCoroutine("LeaveHurtState");
		StartCoroutine("LeaveHurtState");
	}
		
	IEnumerator LeaveHurtState()
	{
		yield return new WaitForSeconds(_hurtAnimDuration);
        if (_stateMech.CurrentState == AI_STATE.Dead)
		{
			yield break;
		}

        // The bot always resumes in Move at its default speed, whatever state it had before the
        // hit. If the bot dies during the wait, this is skipped and the flag stays set.
        _stateMech._state = AI_STATE.Move;
        if (null != _botMoveAgent.NavAgent)
		{
			_botMoveAgent.NavAgent.speed = _botMoveAgent.defaultSpeed;
		}

		_isPlayingHurtAnim = false;

		// While a skill runs, its clip is left alone; otherwise the idle or move clip for the
		// current state is replayed.
		if (!_onSkill)
		{
			switch (_stateMech.CurrentState)
			{
				case AI_STATE.Idle:
                case AI_STATE.Hiding:
					{
						AniAgent.CrossFade("Base.Idle.Default", 0.1f);
					}
					break;
				case AI_STATE.Move:
					{
						AniAgent.CrossFade("Base.Move." + _randMoveIdx, 0.1f);
					}
					break;
			}
		}
	}

	public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0f, bool needLockBlood = false)
	{
		// The base receives StrikeType.None, 0 and false, not the strike values passed to this
		// method.
		base.OnHit(attack, damage, hitPoint, hitDir, type, hitPart, isCrit, StrikeType.None, 0f, false);
		// The hurt reaction applies only to a living bot that is not already hurt and is not in
		// Born or Riding. The hurt sound plays even when there is no hurt clip.
		if (AcOwner.IsAlived && !_isPlayingHurtAnim && _stateMech.CurrentState != AI_STATE.Born && _stateMech.CurrentState != AI_STATE.Riding)
		{
			if (_hasHurtAni)
			{
				EnterHurtState();
			}
			botSndEffect.PlayHurt();
		}
	}

	private void StopAssault()
	{
		_isAssulting = false;

		if (_botMoveAgent.NavAgent == null)
		{
			return;
		}

		// If this runs during a hurt wait, it replaces the zero speed with the speed from before
		// the dash.
		_botMoveAgent.NavAgent.speed = lastMoveSpeed;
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
					AniAgent.CrossFade("Base.Move." + _randMoveIdx, 0.1f);
				}
				break;
			case AI_STATE.Detecting:
			case AI_STATE.Aim:
				{
					if (null != _target)
					{
						cachedTr.LookAt(_target.cachedTr.position);
					}
				}
				break;
			case AI_STATE.Firing:
				{
					AniAgent.CrossFade("Base.Attack.Default", 0.1f);
				}
				break;
			case AI_STATE.Jump:
				{
					AniAgent.CrossFade("Base.Move.jump", 0.1f);
				}
				break;
			case AI_STATE.Dead:
				{
					AniAgent.CrossFade("Base.Dead.Default", 0.1f);
				}
				break;
		}

	}

	public override bool IsStand()
	{
		return true;
	}


	public override void SetTarget(Pawn controller)
	{
		_target = controller;
	}


	/// <summary>
	/// 改变Behavior
	/// </summary>
	/// <param name="behaviorType"></param>
	/// <returns></returns>
	public bool ChangeBehavior(EBehaviorType behaviorType)
	{
		// A request for the current type does nothing and returns true. The field starts as
		// Default, so a fresh agent ignores a request for Default.
		if (_curBehaviorType == behaviorType)
		{
			return true;
		}

		if (_curBt != null)
		{
			_curBt.DisableBehavior(true);
			_curBt.enabled = false;
		}

		_curBt = null;

		OnChangeBehavior();

		// The enum value indexes _btGroups, so the enum order must match the array. If that slot
		// holds no tree, _curBt stays null and _curBehaviorType keeps its old value, yet the
		// method still returns true.
		_curBt = _btGroups[(int)behaviorType];
		if (_curBt != null)
		{
			_curBt.enabled = true;

			BehaviorManager.instance.RestartBehavior(_curBt);
			_curBehaviorType = behaviorType;
		}

		return true;
	}


	/// <summary>
	/// call by meleeAttackNode each time the node evaluate to success
	/// </summary>
	/// <param name="lastLevelAP"></param>
	/// <returns></returns>
	public override bool OnReachLastAttackLevel(GameObject lastLevelAP)
	{
		ChangeBehavior(EBehaviorType.AttackPlayer);
		return false;
	}

	#region inits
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

		// Chosen before base.OnBorn, so the index is already set during the base call.
		_randMoveIdx = Random.Range(0, 2);

		base.OnBorn();

		string name = Localization.Instance.GetText(_acOwner.ConfigData.name);
		_acOwner.SelfUIAgent.SetBotName(name, _acOwner.ConfigData.level, _acOwner.ConfigData.titleColor);
		_acOwner.SelfUIAgent.SetBotIcon(_acOwner.ConfigData.headIcon);
		_acOwner.SelfUIAgent.GetBossProperty(_acOwner.ConfigData.strick.sType);
		setHidingPostureWhenMoveEnd = false;
		_isAssulting = false;
	}

	protected override void InitWeapons()
	{
		if (null != _acOwner.ConfigData.skills)
		{
			List<EquipSkill> skillList = new List<EquipSkill>(_acOwner.ConfigData.skills);

			_weaponManager.InitBotSkill(skillList, AcOwner.ConfigData.skillPower);
		}
	}

	#endregion

	/// <summary>
	/// 载具状态改变时
	/// </summary>
	/// <param name="vhType"></param>
	public override void OnNotifyTakeOff(VehicleType vhType)
	{
		switch (vhType)
		{
			case VehicleType.Elevator:
				{
					// 电梯的情况直接移动过去
					_botMoveAgent.TranslateToSpawnPos(AcOwner.ConfigData.spawnPoint);
					AniAgent.CrossFade("Base.Move.Default", 0.1f);
				}
				break;
			case VehicleType.Helicopter:
				{
					_botMoveAgent.DropToSurface();
					AniAgent.CrossFade("Base.Slip_Down", 0.1f);
				}
				break;
			case VehicleType.Truck:
				{
					AniAgent.ApplyRootMotion(true);
					AniAgent.CrossFade("Base.Jump_Down", 0.1f);
					// Only the truck case schedules OnTakeOffFinish, 2 seconds later; a vehicle
					// type that is not listed does nothing here.
					Invoke("OnTakeOffFinish", 2f);
				}
				break;
		}
	}

	public override void OnTakeOffFinish()
	{
		AniAgent.ApplyRootMotion(false);
		// Turns off the root motion that the truck case enabled, then returns to Move and
		// re-enables the AI.
		StateMech.SetNextState(AI_STATE.Move, false);
		EnableAI();
	}

	/// <summary>
	/// ChangeBehavior uses these values as indexes into _btGroups.
	/// </summary>
	public enum EBehaviorType
	{
		Default,
		AttackPlayer,
	}
}
