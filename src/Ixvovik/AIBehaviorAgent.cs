/*
 * Runs an AI-controlled bot. On Awake it finds its weapon, movement and sound components, gathers
 * its BehaviorTree components by group and disables them all. OnBorn either starts the group 0
 * tree at once or plays a born animation, and OnAniOver starts the tree when the Born state ends.
 * Player and bot events schedule entries of the _evtTimers array, which Update ticks every frame;
 * CheckEventIsTrigger later reads a timer using an HAIEventFlag's integer value as the index and
 * rolls the configured probability. Bunkers go through reserve, move and arrive steps
 * (OnWillOccupyBunker, OnMoveStart, OnMoveEnd), and damage arrives through OnHit, which can end in
 * OnDie.
 */
using BehaviorDesigner.Runtime;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Ixvovik
{
    public class AIBehaviorAgent : AIAgent
    {
		/// <summary>
		/// GetReactionTime returns 0 when this is null, but CheckEventIsTrigger reads its avoid
		/// probabilities directly.
		/// </summary>
		public BotAIConfig _botAIConfig;
		public HFlagType[] flags;

		/// <summary>
		/// Holds the layered attackPositionSets that every bunker chooser searches;
		/// GetRetreatBunker and GetAvoidGrenadeBunker return null while it is null.
		/// </summary>
		[HideInInspector]
		public SpawnPoint spawnPos;
		/// <summary>
		/// Position reserved for the move in progress (WillBeUsed set by OnWillOccupyBunker);
		/// OnMoveEnd clears it and sets it to null.
		/// </summary>
		[HideInInspector]
		public AIAttackPosition _curMovBunker;
		/// <summary>
		/// Position occupied after OnMoveEnd calls Use on it; its hidePoseType drives the hide,
		/// reload and shooting animations and the weapon hand.
		/// </summary>
		[HideInInspector]
		public AIAttackPosition _curAtkBunker;
		[HideInInspector]
		public BotMoveAgent _botMoveAgent;
		[HideInInspector]
		public GestureType _gestureType;
		
		/// <summary>
		/// Filled with 29 timers by InitEventTimers during OnBorn; while it is null, Update,
		/// OnPlayerEvent and OnBotEvent touch no timers.
		/// </summary>
		public HEventTimer[] _evtTimers;
		/// <summary>
		/// Chooses which timer UseSkillToPlayer schedules; only 1, 2, 3, 4 and 8 schedule anything.
		/// </summary>
		public int _curSkillType;
		/// <summary>
		/// Read only by ChooseShootingPose for the None pose; it is checked before isForceStand, so
		/// crouch wins if both are set.
		/// </summary>
		public bool isForceCrouch;
		public bool isForceStand;

		/// <summary>
		/// Set by OnHit on the killing hit when the body type is Head; OnDie reads it to choose the
		/// death path.
		/// </summary>
		protected bool _headshot;
		/// <summary>
		/// Keyed by BehaviorTree.Group; two trees with the same group on one object make
		/// Dictionary.Add throw in InitBehaviorTree.
		/// </summary>
		protected Dictionary<int, BehaviorTree> _btGroups;
		/// <summary>
		/// The tree that Restart, EnableAI and DisableAI act on; OnBorn, OnAniOver and EnableAI set
		/// it to the group 0 tree.
		/// </summary>
		protected BehaviorTree _curBt;
		/// <summary>
		/// CanSeekAttackBunker returns false while this is null.
		/// </summary>
		protected HAIConfigHelper _aiHelper;
		/// <summary>
		/// True from a successful OnMoveStart until OnMoveEnd or OnCancelMove; while set, further
		/// OnMoveStart calls are rejected.
		/// </summary>
		protected bool _isEnterMoveStart;
		protected PVEUIManager _uiManager;
		protected AIPlayerBase _localPlayer;
		protected BotSndEffect botSndEffect;

		private bool _isMoving;
		/// <summary>
		/// Index into spawnPos.attackPositionSets of the layer last chosen; it starts at 0 and each
		/// bunker chooser updates it on success.
		/// </summary>
		private int currentLevel;
        
		/// <summary>
		/// Per-frame step of the sniper sweep; its sign flips at the ±2.5 bounds in
		/// UpdateDetectingValue_RandomAimX.
		/// </summary>
		private float _deltaDetectVal = 0.1f;
		private float _curDetectVal;
        public WeaponHoldType holdHand;
        /// <summary>
        /// Set on the first kill-energy grant so collectEnergy pays the kill bonus only once.
        /// </summary>
        public bool addKillEnergy = false;

        public event OnDiedDelegate onDied;

        public BotSndEffect BSndEffect
        {
            get { return botSndEffect; }
        }

        public bool IsHeadshot
        {
            get { return _headshot; }
        }

        public GameObject _bornEffect;
        public GameObject _dieEffect;
        /// <summary>
        /// Copied from the owner's config in OnBorn and picks between the immediate-start and
        /// born-animation paths.
        /// </summary>
        protected bool _needBornAnim;
        /// <summary>
        /// Counts down in Update while the bot is alive; the appear sound plays on the frame it
        /// first reaches zero and never again, because later frames fail the &gt; 0 test.
        /// </summary>
        public float _appearSndTime = 3f;
        private bool triggerResetAni = true;

		/// <summary>
		/// When true, OnMoveEnd calls Hide right after occupying the new position.
		/// </summary>
		protected bool setHidingPostureWhenMoveEnd = true;

        public bool TriggerResetAni
        {
            get { return triggerResetAni; }
            set { triggerResetAni = value; }
        }

		/// <summary>
		/// Rebuilt from scratch on every GetRandomSkillID call.
		/// </summary>
		public List<EquipSkill> CanUseSkill = new List<EquipSkill>();

		/// <summary>
		/// Components are found before the trees are collected, and every tree is left disabled
		/// until OnBorn or OnAniOver restarts one.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			InitAgents();
			InitBehaviorTree();
		}
        /// <summary>
        /// Seconds between OnDie and the Invoke that deactivates the GameObject.
        /// </summary>
        public float _disappearTime = 3.0f;

		/// <summary>
		/// A missing or dead owner skips everything, including the timer ticks. Each timer receives
		/// its own array index.
		/// </summary>
		protected virtual void Update()
		{
			if (AcOwner == null || !AcOwner.IsAlived)
			{
				return;
			}

			if (_appearSndTime > 0)
			{
				_appearSndTime -= Time.deltaTime;

				if (_appearSndTime <= 0 && botSndEffect != null)
				{
					botSndEffect.PlayAppear();
				}
			}
			UpdateRotation();
			if (_evtTimers != null)
			{
				for (int i = 0; i < _evtTimers.Length; i++)
				{
					_evtTimers[i].OnTick(i);
				}
			}
		}

		/// <summary>
		/// A sniper in Detecting sweeps horizontally; every other Detecting, Aim or Firing case
		/// tracks the target. All other states leave the animator angles unchanged.
		/// </summary>
		protected virtual void UpdateRotation()
		{
			switch (StateMech.CurrentState)
			{
				case AI_STATE.Detecting:
					if (IsSniperGun())
					{
						UpdateDetectingValue_RandomAimX();
					}
					else
					{
						UpdateAimValue_FollowTarget();
					}
					break;
				case AI_STATE.Aim:
					UpdateAimValue_FollowTarget();
					break;
				case AI_STATE.Firing:
					UpdateAimValue_FollowTarget();
					break;
			}
		}

		/// <summary>
		/// 每帧动态计算角度
		/// </summary>
		protected void UpdateDetectingValue_RandomAimX()
		{
			// Takes the vertical angle from IsTargetInVision even when it returns false; a target
			// behind the bot leaves it at 0, and one outside the cone leaves it unsigned. The
			// horizontal angle ignores the target and sweeps: from 0 with a step of 0.1 it passes
			// 2.5 after about 26 frames, then runs down past -2.5 and back up again.
			float AngleX = 0;
			float AngleY = 0;
			if (null == _target)
			{
				return;
			}
			IsTargetInVision(_target.gameObject, ref AngleX, ref AngleY, true);
			AniAgent.AngleVertical = AngleY;

			_curDetectVal += _deltaDetectVal;
			if (_curDetectVal > 2.5 || _curDetectVal < -2.5)
			{
				_deltaDetectVal = -_deltaDetectVal;
			}
			AniAgent.AngleHorizontal = _curDetectVal;
		}

		/// <summary>
		/// Angles change only while the target is inside the 45° cone; otherwise the previous
		/// values stay and IsTargetInVision turns the bot toward the target.
		/// </summary>
		protected void UpdateAimValue_FollowTarget()
		{
			float AngleX = 0;
			float AngleY = 0;
			if (null == _target)
			{
				return;
			}
			if (IsTargetInVision(_target.gameObject, ref AngleX, ref AngleY, true))
			{
				AniAgent.AngleHorizontal = AngleX;
				AniAgent.AngleVertical = AngleY;
			}
		}


		/// <summary>
		/// Reached only by name, through Invoke("Disabled") in OnDie, so renaming the method breaks
		/// that call.
		/// </summary>
		protected virtual void Disabled()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Returns the delay passed to ScheduleAfterDelay for the four avoid flags; any other flag,
		/// or no config, gives 0.
		/// </summary>
		private float GetReactionTime(HAIEventFlag flag)
		{
			if (_botAIConfig == null)
			{
				return 0f;
			}
			float result = 0f;
			switch (flag)
			{
				case HAIEventFlag.AvoidShooting:
					result = _botAIConfig.fAvoidShootReactionTime;
					break;
				case HAIEventFlag.AvoidGrenade:
					result = _botAIConfig.fAvoidGrenadeReactionTime;
					break;
				case HAIEventFlag.AvoidAim:
					result = _botAIConfig.fAvoidAimingReactionTime;
					break;
				case HAIEventFlag.AvoidRocket:
					result = _botAIConfig.fAvoidRocketReactionTime;
					break;
			}
			return result;
		}

		/// <summary>
		/// Builds the animator state name from the enum name, for example Crouch_L becomes
		/// "Base.Hide.Crouch_L", so every pose value needs a matching state. Left poses also move
		/// the weapon to the other hand.
		/// </summary>
		protected virtual void Hide()
		{
			if (_curAtkBunker != null)
			{
				EHiddenPoseType hidePoseType = _curAtkBunker.hidePoseType;
				string text;
				switch (_curAtkBunker.hidePoseType) {
				case EHiddenPoseType.Crouch_L:
					break;
				case EHiddenPoseType.Stand_L:
					break;
				default:
					break;
				}
				text = string.Format("Base.Hide.{0}", hidePoseType.ToString());
				AniAgent.CrossFade(text, 0.1f);
				UpdateWeaponHand(CheckWeaponHandType.Hiding, _curAtkBunker.hidePoseType);
			}
			else
			{
				AniAgent.CrossFade("Base.Hide.None", 0.1f);
			}
		}

		/// <summary>
		/// The weapon manager is found among the children, while the move agent and sound component
		/// come from this GameObject; any of them may be null if absent.
		/// </summary>
		protected virtual void InitAgents()
		{
			_weaponManager = GetComponentInChildren<PVEWeaponManager>();
			_botMoveAgent = GetComponent<BotMoveAgent>();
			botSndEffect = GetComponent<BotSndEffect>();
			_uiManager = PVEUIManager.Instance;
		}

		/// <summary>
		/// Every tree is disabled here, so none runs until OnBorn or OnAniOver picks group 0 and
		/// calls Restart.
		/// </summary>
		protected virtual void InitBehaviorTree()
		{
			_btGroups = new Dictionary<int, BehaviorTree>();
			BehaviorTree[] components = GetComponents<BehaviorTree>();
			for (int i = 0; i < components.Length; i++)
			{
				_btGroups.Add(components[i].Group, components[i]);
				components[i].enabled = false;
			}
		}

		/// <summary>
		/// Timer 12 only gets its callback here; OnPlayerEvent schedules it on Crouch. Timers 13
		/// and 14 are scheduled immediately with 10 and 15 second values and the repeat flag, and
		/// their callbacks drive skill use and assault.
		/// </summary>
		protected virtual void InitEventTimers()
		{
			_evtTimers = new HEventTimer[29];
			for (int i = 0; i < _evtTimers.Length; i++)
			{
				_evtTimers[i] = new HEventTimer();
			}
			_evtTimers[12].onTimeOver += OnTimerOver_PlayerCrouching;
			_evtTimers[13].onTimeOver += OnTimerOver_CycleUseSkill;
			_evtTimers[13].ScheduleAfterDelay(0f, 10f, true, null);
			_evtTimers[14].onTimeOver += OnTimerOver_Assault;
			_evtTimers[14].ScheduleAfterDelay(0f, 15f, true, null);
		}

		protected virtual void InitWeapons()
		{
		}

		protected virtual void AttachEvent()
		{
		}

		protected virtual void DetachEvent()
		{
		}

		public virtual void InitBot()
		{
		}

		public override void Flip(bool flip)
		{
			AniAgent.Flip(flip);
		}

		/// <summary>
		/// The pooled effect is parented to the bot with local placement kept (worldPositionStays
		/// false), and it is returned to the pool after 3 seconds.
		/// </summary>
		public void PlayBornEffect()
		{
			if (_bornEffect != null)
			{
				GameObject go = PoolUtils.Spawn(_bornEffect, EPoolType.Effect);
				go.transform.SetParent(cachedTr, false);
				PoolUtils.Despawn(go, 3f, EPoolType.Effect);
			}
		}

		/// <summary>
		/// The effect is placed at the bot's position without a parent, so it stays where the bot
		/// died until it is despawned after 10 seconds.
		/// </summary>
		public void PlayDieEffect()
		{
			if (_dieEffect != null)
			{
				GameObject go = PoolUtils.Spawn(_dieEffect, EPoolType.Effect);
				go.transform.position = this.cachedTr.transform.position;
				PoolUtils.Despawn(go, 10f, EPoolType.Effect);
			}
		}

		/// <summary>
		/// Lansquenets also pass their back mount to the weapon manager. InitEventTimers runs
		/// before EnableMaster and before any tree starts. On the born-animation path the bot is
		/// made invincible and sent to the Born state, and OnAniOver later lifts the invincibility
		/// and starts the tree. If group 0 does not exist, no tree is started on either path.
		/// </summary>
		protected override void OnBorn()
		{
            if (IsLansquenet)
            {
                _weaponManager.Init(_acOwner, _acOwner.HoldPoints(this.holdHand), _acOwner._back);
            }
            else
            {
                _weaponManager.Init(_acOwner, _acOwner.HoldPoints(this.holdHand));
            }

			_acOwner.SelfUIAgent.CanvasTransfrom = _uiManager.GetComponent<RectTransform>();
			_acOwner.SelfUIAgent.Init(_acOwner);
			InitWeapons();
			InitEventTimers();
			_weaponManager.EnableMaster();
			_localPlayer = ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase;

            base.OnBorn();
			_needBornAnim = this.AcOwner.ConfigData._needBornAnim;
			if (!_needBornAnim)
            {
				if (_btGroups.ContainsKey(0))
				{
					_curBt = _btGroups[0];
					Assert.Be(_curBt != null, "the bot not have one ai behavior tree");
					Restart();
				}
                
			}
            else
            {
                if(botSndEffect != null)
                    botSndEffect.PlaySpawnSound();
                if(_bornEffect != null)
                    PlayBornEffect();
                AniAgent.CrossFade("Base.Born.Default", 0.1f);
                _stateMech.SetNextState(AI_STATE.Born, false);
                AcOwner.SetInvincible(true, 100f);
                PlayBornEffect();
            }
		}

		/// <summary>
		/// Notifies listeners through the global OnUnitDead event and onDied. It then picks a death
		/// path: a head-shot animation, a dead animation, or none, in which case the animator is
		/// disabled because OnHit already showed the ragdoll. Afterwards it stops AI, movement and
		/// firing, releases both bunkers and schedules deactivation.
		/// </summary>
		public override void OnDie(bool isSuicide = false)
		{
			EventDispatcher.SendEvent(EventKeys.OnUnitDead.ToString(), _acOwner);
            if(onDied != null)
            {
                onDied(gameObject);
            }                
		    if (_headshot && _hasHeadshotAni)
			{
				_stateMech.SetNextState(AI_STATE.Dead, false);
			}
			else
			{
				if(!_hasDeadAni)
				{
                    AniAgent.Disabled();
				}
                else
                {
                    _stateMech.SetNextState(AI_STATE.Dead, false);
                }              
			}
            PlayDieEffect();
			_stateMech.LockState = true;
			_botMoveAgent.DisableNavMesh();
			DisableAI();
			if (_weaponManager.MasterWeapon != null)
			{
				_weaponManager.MasterWeapon.StopFire(false);
			}
			TaskLevel.Instance.OnAIDead(gameObject);
			if (_curAtkBunker != null)
			{
				_curAtkBunker.Clear();
			}
			if (_curMovBunker != null)
			{
				_curMovBunker.Clear();
			}
            if (AcOwner.SelfUIAgent != null)
            {
                AcOwner.SelfUIAgent.dieHidePanel(true);
            }


            Invoke("Disabled", _disappearTime);
		}

		/// <summary>
		/// Only the end of the Born animation matters here; it mirrors the immediate-start branch
		/// of OnBorn.
		/// </summary>
		public override void OnAniOver()
		{
			if (_stateMech.CurrentState == AI_STATE.Born)
			{
                _acOwner.SetInvincible(false, 100f);
				_stateMech.SetNextState(AI_STATE.Idle, false);
				if (_btGroups.ContainsKey(0))
				{
					_curBt = _btGroups[0];
					Assert.Be(_curBt != null, "the bot not have one ai behavior tree");
					Restart();
				}
			}
		}

		/// <summary>
		/// Uses the same armor and strike formula as OnHit without applying anything. For example,
		/// damage 100 against armor 2500 gives 100*10000/12500 = 80, and a strike factor of 1.5
		/// raises that to 120; the hit is fatal if hit points minus that are 0 or less.
		/// </summary>
		public bool checkThisDamageWillBeDie(float damage)
		{
			int realDamage = (int)(damage * 10000f / (10000f + _acOwner.ConfigData.armor));
			realDamage = GetRealDamage(realDamage);
			if ((_acOwner._hitPoint.RealValue - realDamage) <= 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Damage is reduced by armor, scaled by the strike factor, truncated, and passed to
		/// TakeDamage negated. When needLockBlood is set, TakeDamage is called again with a
		/// positive 1.1% of max hit points (11 for a max of 1000) and the bot becomes invincible.
		/// The strike check and damage statistics still run after a fatal hit.
		/// </summary>
		public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0f, bool needLockBlood = false)
		{
			if (!_acOwner.IsAlived)
			{
				return;
			}
			int realDamage = (int)(damage * 10000f / (10000f + _acOwner.ConfigData.armor));
			realDamage = GetRealDamage(realDamage);
			_acOwner.TakeDamage(attack, -realDamage);
			_acOwner.TakeStrike(attack, -addStrike, strick);
			if (needLockBlood)
			{
				int num2 = (int)((float)_acOwner._hitPoint.Max * 0.011f);
				_acOwner.TakeDamage(attack, (float)num2);
				_acOwner.SetInvincible(true, 100f);
			}
			if (attack.AIAgent.IsLocalPlayer)
			{
				_uiManager.ShowDamageText(realDamage, hitPoint, type, isCrit);
			}
			if (!_acOwner.IsAlived)
			{
				// The head-shot flag is decided only on the killing hit, and OnDie reads it.
				_headshot = (type == BodyType.Head);
                if (_headshot)
                {
                    HitTriggerAgent hitTrigger = hitPart.GetComponent<HitTriggerAgent>();
                    if (hitTrigger && hitTrigger.canBroken)
                    {
                        hitTrigger.OnBroken(hitTrigger.transform.position);
                    }
                }

				if (_headshot && _hasHeadshotAni)
				{
					Debug.Log("Play head shoot animation");
				}
				else
				{
					// Without a dead animation the ragdoll takes over: head shots get no force,
					// lansquenets a fixed 400, and everything else a force based on damage.
					if(!_hasDeadAni)
					{
						int deadForce = _headshot ? 0 : this.GetDeadForce(realDamage);
                        if (_acOwner.AIAgent is LansquenetAgent)
                        {
                            deadForce = _headshot ? 0 : 400;
                        }
                        _acOwner._ragdollAgent.ShowDead(hitPart, hitDir, deadForce, hitPoint);
					}
				}
				PVEGameManager.Instance.OnKilled(attack._aiAgent, _acOwner, DAMAGE_TYPE.NONE, hitPoint);
				if (botSndEffect != null)
				{
					botSndEffect.PlayDeadSound();
				}
				OnDie(false);
			}

			if (_acOwner.IsStricked)
			{
				EnterBreaking();
			}

			AIPlayer player = attack._aiAgent as AIPlayer;
			if (player != null)
			{
				PVEGameManager.Instance.DataManager.OnPlayerShot(realDamage);
			}
			else
			{
                LansquenetAgent lansquenetAgent = attack._aiAgent as LansquenetAgent;
				if (lansquenetAgent != null)
				{
                     PVEGameManager.Instance.DataManager.OnLansquenetShot(attack.ConfigData.id, realDamage, attack.ConfigData.friendId != -1);
				}
			}
		}

		/// <summary>
		/// Thresholds on post-armor damage: below 70 gives 40, 70 to 109 gives 75, 110 to 699 gives
		/// 120, and 700 or more gives 300.
		/// </summary>
		private int GetDeadForce(int damage)
		{
			int num = 40;
			if (damage < 70)
			{
				num = 40;
			}
			else if (damage < 110)
			{
				num = 75;
			}
			else if (damage < 700)
			{
				num = 120;
			}
			else if (damage >= 700)
			{
				num = 300;
			}
			return num;
		}

		/// <summary>
		/// While struck, damage is multiplied by the configured strike damage factor; the result is
		/// truncated toward zero.
		/// </summary>
		private int GetRealDamage(int damage)
		{
			float factor = 1f;
			if (_acOwner.IsStricked)
			{
				factor = _acOwner.ConfigData.strick.sDamageFactor;
			}
			return (int)((float)damage * factor);
		}

		/// <summary>
		/// Aims at the target's head transform when there is one, otherwise 1 unit above the
		/// target's root position.
		/// </summary>
		public virtual void OnStartAim()
		{
			if (_target != null)
			{
				Transform posByBodyPart = _target.GetPosByBodyPart(BodyPart.HEAD);
				Vector3 aimPoint;
				if (posByBodyPart == null)
				{
					aimPoint = _target.cachedTr.position + new Vector3(0f, 1f, 0f);
				}
				else
				{
					aimPoint = posByBodyPart.position;
				}
				_weaponManager.MasterWeapon.SetBotAimPoint(aimPoint);
				_weaponManager.MasterWeapon.SetLaserRayAimPoint(aimPoint);
			}
		}

		public void OnEndAim()
		{
		}


		/// <summary>
		/// Only player attackers gain energy: 25 per damage point while the bot is alive. The
		/// killing hit gives 25 per damage point plus 300, and another 200 when the local player is
		/// on a combo of 2 or more, so a 4-damage kill on a combo yields 100+300+200 = 600. The
		/// total is clamped to totalSp.
		/// </summary>
		public override void collectEnergy(Pawn attack, float damage)
		{
			if (attack.AIAgent is AIPlayer)
			{
				if (_acOwner.IsAlived)
					attack.ConfigData.sp += (int)(25f * damage);

				if (!_acOwner.IsAlived && addKillEnergy == false)
				{
					attack.ConfigData.sp += (int)(25f * damage);
					//如果是被击杀
					attack.ConfigData.sp += 300;
                    addKillEnergy = true;

					if (PVEGameManager.Instance.IsCombo(ActorManager.Instance.LocalPlayer)
						&& PVEGameManager.Instance.DataManager.CurrentCombo >= 2)
					{
						attack.ConfigData.sp += 200;
					}
				}

				if (attack.ConfigData.sp > attack.ConfigData.totalSp)
				{
					attack.ConfigData.sp = attack.ConfigData.totalSp;
				}
				PVEUIManager.Instance.OnPlayerSpChange(attack.ConfigData.sp);
			}
		}

		/// <summary>
		/// Returns true without changes if this bot already holds the reservation, and false if
		/// someone else uses or reserves the position. Otherwise the previous reservation is
		/// released and the new one is marked as reserved by this GameObject.
		/// </summary>
		public bool OnWillOccupyBunker(AIAttackPosition pos)
		{
			if (pos != null)
			{
				if (pos.WillUsedObj == gameObject)
				{
					return true;
				}
				if (pos.Used || pos.WillBeUsed)
				{
					return false;
				}
				if (_curMovBunker != null)
				{
					_curMovBunker.Clear();
				}
				_curMovBunker = pos;
				_curMovBunker.Clear();
				_curMovBunker.WillBeUsed = true;
				_curMovBunker.WillUsedObj = gameObject;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The hand is reset before the checks, so even rejected calls switch hands. Moving off the
		/// current attack bunker only drops the reference. Any other non-null position must already
		/// be reserved (WillBeUsed) and not Used, so OnWillOccupyBunker has to come first; the old
		/// attack bunker is released with UnUse.
		/// </summary>
		public virtual bool OnMoveStart(AIAttackPosition pos)
		{
			UpdateWeaponHand(CheckWeaponHandType.None, EHiddenPoseType.None);
			if (_isEnterMoveStart)
			{
				Log.D("OnMoveStart Not call ", new object[0]);
				return false;
			}
			if (_curAtkBunker == pos)
			{
				_curAtkBunker = null;
			}
			else
			{
				if (pos != null)
				{
					if (!pos.WillBeUsed)
					{
						Log.D("{0} will used by {1}", new object[]
						{
							pos.name,
							pos.WillUsedObj
						});
						return false;
					}
					if (pos.Used)
					{
						Log.D("{0} used by {1}", new object[]
						{
							pos.name,
							pos.WillUsedObj
						});
						return false;
					}
				}
				if (_curAtkBunker != null)
				{
					_curAtkBunker.UnUse();
					_curAtkBunker = null;
				}
				
			}
			_isEnterMoveStart = true;
			return true;
        }

		/// <summary>
		/// Only accepted after a successful OnMoveStart. Both old positions are cleared before the
		/// new one is occupied, and a null position leaves the bot without a bunker.
		/// </summary>
		public virtual void OnMoveEnd(AIAttackPosition pos)
		{
			if (!_isEnterMoveStart)
			{
				Log.D("you should call this method now baby", new object[0]);
				return;
			}
			if (_curMovBunker != null)
			{
				_curMovBunker.Clear();
			}
			if (_curAtkBunker != null)
			{
				_curAtkBunker.Clear();
			}
			_curMovBunker = null;
			_curAtkBunker = pos;
			if (_curAtkBunker != null)
			{
				_curAtkBunker.Use(_acOwner);
				if (setHidingPostureWhenMoveEnd)
				{
					Hide();
				}
			}
			_isEnterMoveStart = false;
		}

		/// <summary>
		/// Releases only the reservation; any occupied attack bunker is kept.
		/// </summary>
		public virtual void OnCancleWillOccupyBunker()
		{
			if (_curMovBunker == null)
			{
				return;
			}
			_curMovBunker.Clear();
			_curMovBunker = null;
		}

		/// <summary>
		/// Releases both positions, stops movement and resets the move flag so the next OnMoveStart
		/// is accepted.
		/// </summary>
		public virtual void OnCancelMove()
		{
			if (_curAtkBunker != null)
			{
				_curAtkBunker.UnUse();
				_curAtkBunker = null;
			}
			if (_curMovBunker != null)
			{
				_curMovBunker.UnUse();
				_curMovBunker = null;
			}
			_botMoveAgent.StopMove();
			_isEnterMoveStart = false;
		}

		public virtual bool OnReachLastAttackLevel(GameObject go)
		{
			return true;
		}

		/// <summary>
		/// Bunkers with a left-side pose skip the arm reload animation.
		/// </summary>
		public override void OnReloadStart(HWeapon weapon)
		{
			if (_curAtkBunker != null && (_curAtkBunker.hidePoseType == EHiddenPoseType.Crouch_L || _curAtkBunker.hidePoseType == EHiddenPoseType.Stand_L))
			{
				return;
			}
			AniAgent.CrossFade("Layer_Arm.Reload", 0.1f);
		}

		public override void OnReloadOver(HWeapon weapon)
		{
			AniAgent.CrossFade("Layer_Arm.None", 0.1f);
		}

		/// <summary>
		/// A dead bot only hides its panel. Events schedule or reset specific timers, with the
		/// avoid cases delayed by GetReactionTime. Crouch repeats with the configured maximum
		/// crouch time, or uses a single 10 second value without config. InHealth0 to InHealth3 set
		/// timers 23 to 25 cumulatively: each level schedules one more of them and resets the rest.
		/// </summary>
		public override void OnPlayerEvent(AIPlayerBase player, PlayerEvent @event)
		{
			if (_evtTimers == null)
			{
				return;
			}
			if (!AcOwner.IsAlived)
			{
				AcOwner.SelfUIAgent.HidePanel();
				return;
			}
			switch (@event)
			{
				case PlayerEvent.AimingStart:
				{
					HEventTimer hEventTimer4 = _evtTimers[3];
					hEventTimer4.ScheduleAfterDelay(GetReactionTime(HAIEventFlag.AvoidAim), 9999f, false, null);
                    _acOwner.SelfUIAgent.ShowPanel();
                    break;
				}
				case PlayerEvent.AimingEnd:
				{
					HEventTimer hEventTimer4 = _evtTimers[3];
					hEventTimer4.Reset();
                    _acOwner.SelfUIAgent.HidePanel();
                    break;
				}
				case PlayerEvent.StartShootting:
				{
					HEventTimer hEventTimer = _evtTimers[1];
					hEventTimer.ScheduleAfterDelay(GetReactionTime(HAIEventFlag.AvoidShooting), 5f, false, null);
					break;
				}
				case PlayerEvent.ThrowGrenade:
				{
					HEventTimer hEventTimer2 = _evtTimers[2];
					hEventTimer2.ScheduleAfterDelay(GetReactionTime(HAIEventFlag.AvoidGrenade), 2f, false, null);
					break;
				}
				case PlayerEvent.LaunchRocket:
				{
					HEventTimer hEventTimer3 = _evtTimers[4];
					hEventTimer3.ScheduleAfterDelay(GetReactionTime(HAIEventFlag.AvoidRocket), 2f, false, null);
					break;
				}
				case PlayerEvent.Stand:
				{
					HEventTimer hEventTimer5 = _evtTimers[12];
					hEventTimer5.Reset();
					break;
				}
				case PlayerEvent.Crouch:
				{
					HEventTimer hEventTimer5 = _evtTimers[12];
					if (this._botAIConfig != null)
					{
						hEventTimer5.ScheduleAfterDelay(0f, this._botAIConfig.fPlayerCrouchMaxTime, true, null);
					}
					else
					{
						hEventTimer5.ScheduleAfterDelay(0f, 10f, false, null);
					}
					break;
				}
                case PlayerEvent.OrderLansquenetAttack:
                {
                    var hEventTimer = _evtTimers[10];
                    var hEventTimer2 = _evtTimers[11];

                    // In the TUTORIAL_03 level the attack-order timer starts after 20 seconds
                    // instead of immediately.
                    if (Application.loadedLevelName == GameRoot.TUTORIAL_03)
                    {
                        hEventTimer.ScheduleAfterDelay(20.0f, 10.0f);
                    }
                    else
                    {
                        hEventTimer.ScheduleAfterDelay(0, 10);
                    }

                    hEventTimer2.Reset();
                    break;
                }
                case PlayerEvent.EndLansquenetAttack:
                {
                    var hEventTimer = _evtTimers[11];
                    hEventTimer.ScheduleAfterDelay(0, 9999);

                    var hEventTimer2 = _evtTimers[10];
                    hEventTimer2.Reset();
                    break;
                }
                case PlayerEvent.LansquenetSwitchSkillWeapon:
                {
                    var hEventTimer = _evtTimers[27];
                    hEventTimer.ScheduleAfterDelay(0, 10);
                    break;
                    }
			    case PlayerEvent.InHealth0:
				{
					_evtTimers[23].Reset();
					_evtTimers[24].Reset();
					_evtTimers[25].Reset();
					break;
				}
			    case PlayerEvent.InHealth1:
				{
					_evtTimers[23].ScheduleAfterDelay(0, 9999);
					_evtTimers[24].Reset();
					_evtTimers[25].Reset();
					break;
				}
			    case PlayerEvent.InHealth2:
				{
					_evtTimers[23].ScheduleAfterDelay(0, 9999);
					_evtTimers[24].ScheduleAfterDelay(0, 9999);
					_evtTimers[25].Reset();
					break;
				}
			    case PlayerEvent.InHealth3:
				{
					_evtTimers[23].ScheduleAfterDelay(0, 9999);
					_evtTimers[24].ScheduleAfterDelay(0, 9999);
					_evtTimers[25].ScheduleAfterDelay(0, 9999);
					break;
				}
			}
		}

        /// <summary>
        /// Only ReloadWhenMagEmtpy is handled; it schedules timer 26 with a 0.5 second value.
        /// </summary>
        public override void OnBotEvent(BotEvent @event)
        {
            if (_evtTimers == null)
                return;

            if (!AcOwner.IsAlived)
            {
                AcOwner.SelfUIAgent.HidePanel();
                return;
            }

            switch (@event)
            {
                case BotEvent.ReloadWhenMagEmtpy:
                    {
                        var hEventTimer = _evtTimers[26];
                        hEventTimer.ScheduleAfterDelay(0, 0.5f);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Weighted random pick among skills the weapon manager allows. For example, weights 3 and
        /// 1 give a total of 4 and a roll in 0..3, where rolls 0 to 2 pick the first skill and 3
        /// the second. Zero-weight skills are never picked, and an empty list or a zero total
        /// returns -1.
        /// </summary>
        public override int GetRandomSkillID()
		{
			CanUseSkill.Clear();
			for (int i = 0; i < AcOwner.ConfigData.skills.Count; i++)
			{
                int id = AcOwner.ConfigData.skills[i].skillId;
				if (_weaponManager.CanUseSkillById(id))
				{
					CanUseSkill.Add(AcOwner.ConfigData.skills[i]);
				}
			}
			int num2 = 0;
            for (int j = 0; j < CanUseSkill.Count; j++)
			{
                num2 += CanUseSkill[j].SkillWeight;
			}
			int num3 = UnityEngine.Random.Range(0, num2);
			int num4 = 0;
            for (int k = 0; k < CanUseSkill.Count; k++)
			{
                num4 += CanUseSkill[k].SkillWeight;
				if (num3 < num4)
				{
                    return CanUseSkill[k].skillId;
				}
			}
			return -1;
		}

		/// <summary>
		/// Only the one listed skill id is reported as not interruptible.
		/// </summary>
		public bool CheckSkillCanInterrupt(int skillId)
		{
			if (skillId == 6022)
			{
				return false;
			}
			return true;
		}

		public virtual void OnChangeBehavior()
		{
			OnCancelMove();
		}

		public virtual void OnPathMoveEnd()
		{
		}

		/// <summary>
		/// Falls back to group 0; the dictionary indexer throws if that group was never registered.
		/// </summary>
		public virtual void EnableAI()
		{
			if (_curBt == null)
			{
				_curBt = _btGroups[0];
			}
            _curBt.enabled = true;
            _botMoveAgent.EnableNavMesh();
		}

		public virtual void DisableAI()
		{
			if (_curBt != null)
			{
				BehaviorManager.instance.DisableBehavior(_curBt);
				_curBt.enabled = false;
			}
			_botMoveAgent.DisableNavMesh();
		}

		/// <summary>
		/// Like DisableAI but leaves the NavMesh agent enabled.
		/// </summary>
		public void DisableAIBtree()
		{
			if (_curBt != null)
			{
				BehaviorManager.instance.DisableBehavior(_curBt);
				_curBt.enabled = false;
			}
		}

		public bool HasTarget()
		{
			return _target != null;
		}

		/// <summary>
		/// Also hands the target's GameObject (or null) to the master weapon; SetTargetOnlySetPawn
		/// leaves the weapon's target unchanged.
		/// </summary>
		public virtual void SetTarget(Pawn controller)
		{
			_target = controller;
            if (controller != null)
			{
				_weaponManager.MasterWeapon.SetTarget(controller.gameObject);
			}
			else
			{
				_weaponManager.MasterWeapon.SetTarget(null);
			}
		}

        public virtual void SetTargetOnlySetPawn(Pawn controller)
        {
            _target = controller;
        }

		/// <summary>
		/// Disables, restarts through BehaviorManager when it exists, then re-enables, so the tree
		/// starts again from its root.
		/// </summary>
		public virtual void Restart()
		{
			if (_curBt != null)
			{
				_curBt.DisableBehavior(false);
				if (BehaviorManager.instance)
					BehaviorManager.instance.RestartBehavior(_curBt);
				_curBt.EnableBehavior();
			}
		}

		public virtual HObject SeekEnemy()
		{
			return null;
		}

		public bool isMoving()
		{
			return _stateMech.CurrentState == AI_STATE.Move;
		}

		/// <summary>
		/// The flag's integer value is used as the index into _evtTimers. Avoid flags must also
		/// pass a uniform roll against their configured probability; every other flag passes
		/// whenever its timer has triggered. A triggered timer that fails the roll is reset, and a
		/// pass retargets the bot to the timer's Target when it has one.
		/// </summary>
		public bool CheckEventIsTrigger(HAIEventFlag flag)
		{
			HEventTimer hEventTimer = _evtTimers[(int)flag];
			bool flag2 = false;
			float num = UnityEngine.Random.Range(0f, 1f);
			if (hEventTimer.IsTrigger)
			{
				switch (flag)
				{
					case HAIEventFlag.AvoidShooting:
						if (num < this._botAIConfig.fAvoidShootProbability)
						{
							flag2 = true;
						}
						break;
					case HAIEventFlag.AvoidGrenade:
						if (num < this._botAIConfig.fAvoidGrenadeProbability)
						{
							flag2 = true;
						}
						break;
					case HAIEventFlag.AvoidAim:
						if (num < this._botAIConfig.fAvoidAimingProbability)
						{
							flag2 = true;
						}
						break;
					case HAIEventFlag.AvoidRocket:
						if (num < this._botAIConfig.fAvoidRocketProbability)
						{
							flag2 = true;
						}
						break;
                    case HAIEventFlag.OrderLansquenetSwitchSkillWeapon:
                        flag2 = true;
                        break;
				    case HAIEventFlag.OrderLansquenetAttack:
				        flag2 = true;
				        break;
				    case HAIEventFlag.LansquenetAvoidSkill:
				        flag2 = true;
				        break;
					default:
						flag2 = true;
						break;
				}
			}
			if (!flag2)
			{
				if (hEventTimer.IsTrigger)
				{
					hEventTimer.Reset();
				}
			}
			else if (hEventTimer.Target != null)
			{
				SetTarget(hEventTimer.Target);
			}
			return flag2;
		}

		public virtual void Suicide()
		{
			AcOwner.killSelf();
		}

		public virtual float Reload()
		{
			_weaponManager.MasterWeapon.Reload();
			return _weaponManager.MasterWeapon.CurrReloadTime;
		}

		/// <summary>
		/// Aims at 0.4 below the target's head, 1.2 lower still for executioners. A target behind
		/// the bot returns false. Otherwise the angles are measured between the forward component
		/// and forward plus up or right, for example 10 forward and 10 up gives 45°, which still
		/// passes. Beyond 45° returns false with unsigned angles. The signs come from the up and
		/// right directions, and autoAdjustToTarget turns the bot on either failure.
		/// </summary>
		public bool IsTargetInVision(GameObject target, ref float angleX, ref float angleY, bool autoAdjustToTarget)
		{
			if (null == target)
			{
				return false;
			}
			float cameraAngleRangeX = 45f;
			float cameraAngleRangeY = 45f;
			Vector3 vector = _acOwner._head.position;
			Vector3 vector2 = (target.transform.position - vector);
			ActionController ac = target.GetComponent<ActionController>();
			if (null != ac && ac._head != null)
			{
				Vector3 newV2 = ac._head.position;
                newV2.y -= 0.4f;

                if (IsExecutioner)
                {
                    newV2.y -= 1.2f;
                }
               
                vector2 = (newV2 - vector);
			}
			Vector3 v = Vector3.Project(vector2, cachedTr.forward);
			if (Vector3.Dot(v, cachedTr.forward) < 0)
			{
				if (autoAdjustToTarget)
				{
					transform.LookAt(target.transform.position);
				}
				return false;
			}
			Vector3 v2 = Vector3.Project(vector2, transform.up);
			Vector3 v3 = Vector3.Project(vector2, transform.right);
			angleY = Vector3.Angle(v, v2 + v);
			angleX = Vector3.Angle(v, v3 + v);

			if (angleY > cameraAngleRangeY || angleX > cameraAngleRangeX)
			{
				if (autoAdjustToTarget)
				{
					transform.LookAt(target.transform.position);
				}
				return false;
			}

			if (Vector3.Dot(v2, transform.up) < 0)
			{
				angleY = -angleY;
			}
			if (Vector3.Dot(v3, transform.right) < 0)
			{
				angleX = -angleX;
			}
			return true;
		}

		/// <summary>
		/// (forward.z, -forward.x) is the position's forward turned 90° clockwise in top view, i.e.
		/// its right. For forward (0,0,1) it is (1,0), so a target at positive x is reported as on
		/// the right.
		/// </summary>
		public bool IsTargetInRight(GameObject target, AIAttackPosition selfAttackPos)
		{
			Vector3 forward = selfAttackPos.transform.forward;
			Vector2 vector = Vector2.zero;
			vector.x = forward.z;
			vector.y = -forward.x;
			Vector3 b = target.transform.position - this.cachedTr.position;
			Vector2 a = Vector2.zero;
			a.x = b.x;
			a.y = b.z;
			return Vector2.Dot(vector, a) > 0.0;
		}

		/// <summary>
		/// Only None and the two crouch poses ask for the line-of-fire check; standing poses and
		/// having no bunker return false.
		/// </summary>
		public virtual bool NeedCheckAttackable()
		{
			if (_curAtkBunker != null)
			{
				switch (_curAtkBunker.hidePoseType)
				{
				case EHiddenPoseType.None:
				case EHiddenPoseType.Crouch_L:
				case EHiddenPoseType.Crouch_R:
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Casts a horizontal ray from the muzzle toward the target. Only a first hit on an
		/// ObstacleChunk of this bot's own group blocks the attack; no weapon, no port, no hit or
		/// any other collider returns true.
		/// </summary>
		public virtual bool CanTargetAttackable(GameObject target)
		{
			if (target == null)
			{
				return false;
			}
			if (_weaponManager.MasterWeapon != null)
			{
				Transform port = _weaponManager.MasterWeapon._port;
				if (port != null)
				{	
					Ray ray;
					ray = new Ray();
					Vector3 dir = ((target.transform.position - port.position));
                    dir.y = 0;
                    ray.direction =dir.normalized;
					ray.origin = port.position;
					RaycastHit raycastHit;
					if (Physics.Raycast(ray, out raycastHit))
					{
						GameObject gameObject = raycastHit.transform.gameObject;
						ObstacleChunk component = gameObject.GetComponent<ObstacleChunk>();
						if (component != null)
						{
							return component.group != _groupId;
						}
					}
				}
			}
			return true;
		}

		public virtual bool StopShootingPose()
		{
			return true;
		}

		/// <summary>
		/// Without a bunker the force flags decide, else a 50/50 roll via Random.Range(0,2). At
		/// side bunkers the bot crouches only when the target is on the matching side and standing
		/// is not forced. The weapon hand follows the pose type, not the chosen clip.
		/// </summary>
		public virtual bool ChooseShootingPose(EHiddenPoseType poseType, bool targetInRight, bool forceStand)
		{
			switch (poseType)
			{
			case EHiddenPoseType.None:
				if (!forceStand)
				{
					if (this.isForceCrouch)
					{
						AniAgent.CrossFade("Base.Shot.Crouch", 0.1f);
					}
					else if (this.isForceStand)
					{
						AniAgent.CrossFade("Base.Shot.Stand_R", 0.1f);
					}
					else
					{
						if(UnityEngine.Random.Range(0,2) == 0)
                        {
							AniAgent.CrossFade("Base.Shot.Crouch", 0.1f);
						}
						else
						{
							AniAgent.CrossFade("Base.Shot.Stand_R", 0.1f);
						}
					}
				}
				else
				{
					AniAgent.CrossFade("Base.Shot.Stand_R", 0.1f);
				}
				break;
			case EHiddenPoseType.Crouch_L:
			case EHiddenPoseType.Stand_L:
				if (!forceStand && targetInRight)
				{
					AniAgent.CrossFade("Base.Shot.Crouch_L", 0.1f);
				}
				else
				{
					AniAgent.CrossFade("Base.Shot.Stand_L", 0.1f);
				}
				break;
			case EHiddenPoseType.Crouch_R:
			case EHiddenPoseType.Stand_R:
				if (!forceStand && !targetInRight)
				{
					AniAgent.CrossFade("Base.Shot.Crouch_R", 0.1f);
				}
				else
				{
					AniAgent.CrossFade("Base.Shot.Stand_R", 0.1f);
				}
				break;
			case EHiddenPoseType.Stand_Shoot:
				AniAgent.CrossFade("Base.Shot.Stand_R", 0.1f);
				break;
			}
			UpdateWeaponHand(CheckWeaponHandType.StartShooting, poseType);
			return true;
		}

		public virtual EHiddenPoseType GetCurAttackPosPose()
		{
			if (_curAtkBunker != null)
			{
				return _curAtkBunker.hidePoseType;
			}
			return EHiddenPoseType.None;
		}

		/// <summary>
		/// Left-side poses put the weapon in the other hand (SwitchHand(false)); None, the
		/// right-side poses and leaving a bunker use SwitchHand(true). Stand_Shoot changes nothing.
		/// </summary>
		public void UpdateWeaponHand(CheckWeaponHandType checkType, EHiddenPoseType type)
		{
			if (_weaponManager == null)
			{
				return;
			}
			switch (checkType)
			{
			case CheckWeaponHandType.None:
				this._weaponManager.SwitchHand(true);
				break;
			case CheckWeaponHandType.Hiding:
			case CheckWeaponHandType.StartShooting:
				switch (type)
				{
				case EHiddenPoseType.Crouch_L:
				case EHiddenPoseType.Stand_L:
					this._weaponManager.SwitchHand(false);
					break;
				case EHiddenPoseType.None:
				case EHiddenPoseType.Crouch_R:
				case EHiddenPoseType.Stand_R:
					this._weaponManager.SwitchHand(true);
					break;
				}
				break;
			}
			
		}

		public virtual bool CanSeekAttackBunker()
		{
			if (_aiHelper != null)
			{
				return _aiHelper.CanSeekAttackBunker();
			}
			return false;
		}

		public virtual Bunker SeekBunker()
		{
			return null;
		}

		/// <summary>
		/// The helper is told about every successful search.
		/// </summary>
		public AIAttackPosition GetAttackBunker(bool findNearestApWhenLastLayer)
		{
			AIAttackPosition aiattackPosition = ChooseSuitableAttackPos(findNearestApWhenLastLayer);
			if (aiattackPosition != null)
			{
				_aiHelper.OnSeekAttackBunker();
				return aiattackPosition;
			}
			return null;
		}

		/// <summary>
		/// Searches from the current layer down to layer 0 and takes the first free, non-special
		/// position, moving currentLevel to that layer.
		/// </summary>
		public AIAttackPosition GetRetreatBunker()
		{
			if (spawnPos == null)
			{
				return null;
			}
			if (currentLevel < spawnPos.attackPositionSets.Length)
			{
				for (int i = currentLevel; i >= 0; i--)
				{
					AttackPositionSet attackPositionSet = spawnPos.attackPositionSets[i];
					for (int j = 0; j < attackPositionSet.attackPositions.Length; j++)
					{
						AIAttackPosition component = attackPositionSet.attackPositions[j].GetComponent<AIAttackPosition>();
						if (component != null && !component.WillBeUsed && !component.IsSpecialPos)
						{
							currentLevel = i;
							return component;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches only the layers after the current one, taking the first free non-special
		/// position and moving currentLevel forward.
		/// </summary>
		public AIAttackPosition GetAvoidGrenadeBunker()
		{
			if (spawnPos == null)
			{
				return null;
			}
			if (currentLevel < spawnPos.attackPositionSets.Length)
			{
				for (int i = currentLevel + 1; i < spawnPos.attackPositionSets.Length; i++)
				{
					AttackPositionSet attackPositionSet = spawnPos.attackPositionSets[i];
					for (int j = 0; j < attackPositionSet.attackPositions.Length; j++)
					{
						AIAttackPosition component = attackPositionSet.attackPositions[j].GetComponent<AIAttackPosition>();
						if (component != null && !component.WillBeUsed && !component.IsSpecialPos)
						{
							currentLevel = i;
							return component;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Takes the first special position from the current layer onward, regardless of
		/// reservations.
		/// </summary>
		public AIAttackPosition ChooseSpecialPos()
		{
			if (currentLevel < spawnPos.attackPositionSets.Length)
			{
				for (int i = currentLevel; i < spawnPos.attackPositionSets.Length; i++)
				{
					AttackPositionSet attackPositionSet = spawnPos.attackPositionSets[i];
					for (int j = 0; j < attackPositionSet.attackPositions.Length; j++)
					{
						AIAttackPosition component = attackPositionSet.attackPositions[j].GetComponent<AIAttackPosition>();
						if (component != null && component.IsSpecialPos)
						{
							currentLevel = i;
							return component;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// When the bot holds a position in the current layer, the search starts one layer further.
		/// At the last layer, OnReachLastAttackLevel can veto. With findNearest it picks the free
		/// position in that layer nearest the local player, but only if it is closer than the
		/// current bunker (or than a squared distance of 9999 with none), and currentLevel is not
		/// changed. Otherwise it returns a random free non-special position from the first later
		/// layer that has one.
		/// </summary>
		public AIAttackPosition ChooseSuitableAttackPos(bool findNearestApWhenLastLaye)
		{

			if (currentLevel < spawnPos.attackPositionSets.Length)
			{
				AttackPositionSet attackPositionSet = spawnPos.attackPositionSets[currentLevel];
				int num = -1;
				if (_curAtkBunker != null)
				{
					num = attackPositionSet.GetAttackPositionIndex(_curAtkBunker.gameObject);
				}
				bool flag = false;
				int num2 = currentLevel;
				if (num != -1)
				{
					if (currentLevel + 1 < spawnPos.attackPositionSets.Length)
					{
						num2++;
					}
					else
					{
						flag = true;
					}
				}
				if (flag && !OnReachLastAttackLevel(_curAtkBunker.gameObject))
				{
					return null;
				}
				if (findNearestApWhenLastLaye && flag)
				{
					ActionController _localPlayer = ActorManager.Instance.LocalPlayer;
					float num3 = 9999f;
					int index = -1;
					if (_curAtkBunker != null)
					{
						num3 = Vector3.SqrMagnitude(_curAtkBunker.GetPosition() - _localPlayer.cachedTr.position);
					}
					AttackPositionSet attackPositionSet2 = spawnPos.attackPositionSets[num2];
					for (int i = 0; i < attackPositionSet2.attackPositions.Length; i++)
					{
						AIAttackPosition component = attackPositionSet2.attackPositions[i].GetComponent<AIAttackPosition>();
						if (!(component == null))
						{
							if (!component.WillBeUsed && !component.IsSpecialPos)
							{
								float num4 = Vector3.SqrMagnitude(component.GetPosition() - _localPlayer.cachedTr.position);
								if (num4 < num3)
								{
									num3 = num4;
									index = i;
								}
							}
						}
					}
					if (index != -1)
					{
						return attackPositionSet2.attackPositions[index].    GetComponent<AIAttackPosition>();
					}
				}
				else
				{
					List<AIAttackPosition> list = new List<AIAttackPosition>();
					for (int j = num2; j < spawnPos.attackPositionSets.Length; j++)
					{
						AttackPositionSet attackPositionSet3 = spawnPos.attackPositionSets[j];
						int k = 0;
						while (k < attackPositionSet3.attackPositions.Length)
						{
							GameObject gameObject = attackPositionSet3.attackPositions[k];
							AIAttackPosition component2 = gameObject.GetComponent<AIAttackPosition>();
							if (!(component2 == null))
							{
								if (!component2.WillBeUsed)
								{
									if (!component2.IsSpecialPos)
									{
										list.Add(component2);
									}
								}
							}
							k++;
						}
						if (list.Count > 0)
						{
							int index2 = UnityEngine.Random.Range(0, list.Count);
							currentLevel = j;
							return list[index2];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Striking is possible whenever the configured strike type is not None.
		/// </summary>
		public override bool CanStrick()
		{
			return (StrikeType)this.AcOwner.ConfigData.strick.sType != StrikeType.None;
		}

		/// <summary>
		/// Each weapon-type test is false when there is no master weapon.
		/// </summary>
		public virtual bool IsSniperGun()
		{
			return _weaponManager.MasterWeapon != null && _weaponManager.MasterWeapon._type == WeaponType.Snipe;
		}

		public virtual bool IsMachineGun()
		{
			return _weaponManager.MasterWeapon != null && _weaponManager.MasterWeapon._type == WeaponType.MachineGun;
		}

		public virtual bool IsShotGun()
		{
			return _weaponManager.MasterWeapon != null && _weaponManager.MasterWeapon._type == WeaponType.Shotgun;
		}

		public virtual bool IsAssaultGun()
		{
			return _weaponManager.MasterWeapon != null && _weaponManager.MasterWeapon._type == WeaponType.Rifle;
		}

		/// <summary>
		/// Active use restarts the skill cycle timer. Skill type 2 schedules its timer only from
		/// the cycle, not from active use.
		/// </summary>
		protected virtual void UseSkillToPlayer(bool isActiveUse)
		{
			if (isActiveUse)
			{
				_evtTimers[13].Restart();
			}
			float delayTime = 5f;
			switch (_curSkillType)
			{
			case 1:
			{
				HEventTimer hEventTimer = _evtTimers[6];
				hEventTimer.ScheduleAfterDelay(0f, delayTime, false, null);
				break;
			}
			case 2:
			{
				if (!isActiveUse)
				{
					HEventTimer hEventTimer2 = _evtTimers[9];
					hEventTimer2.ScheduleAfterDelay(0f, delayTime, false, null);
				}
				break;
			}
			case 3:
			{
				HEventTimer hEventTimer3 = _evtTimers[7];
				hEventTimer3.ScheduleAfterDelay(0f, delayTime, false, null);
				break;
			}
			case 4:
			{
				HEventTimer hEventTimer4 = _evtTimers[17];
				hEventTimer4.ScheduleAfterDelay(0f, delayTime, false, null);
				break;
			}
			case 8:
			{
				HEventTimer hEventTimer5 = _evtTimers[20];
				hEventTimer5.ScheduleAfterDelay(0f, delayTime, false, null);
				break;
			}
			default:
				break;
			}
		}

		public void OnTimerOver_PlayerCrouching()
		{
			UseSkillToPlayer(true);
		}

		public void OnTimerOver_CycleUseSkill()
		{
			UseSkillToPlayer(false);
		}

		/// <summary>
		/// The assault timer is scheduled only when the helper currently allows seeking an attack
		/// bunker.
		/// </summary>
		public void OnTimerOver_Assault()
		{
			if (!_aiHelper.CanSeekAttackBunker())
			{
				return;
			}
            _evtTimers[8].ScheduleAfterDelay(0f, 3f, false, null);
		}

		protected override void OnDestroy()
		{
			_uiManager = null;
		}

		/// <summary>
		/// Waits by subtracting frame time each frame; a skill id of 0 grants nothing.
		/// </summary>
		protected IEnumerator AddSkillDelay(int skillId, float delaySecs)
		{
			while (delaySecs > 0f)
			{
				delaySecs -= Time.deltaTime;
                yield return null;
			}
            if(skillId!=0)
			    ActorManager.Instance.LocalPlayer.PickedUpSkill(skillId, 1);
			yield break;
		}
    }
}
