/*
 * Base AI agent for a pawn. It holds a small state machine whose transitions call the agent's
 * OnTaskQuit and OnTaskEnter hooks, plus weapon and buff managers found among its children. A
 * group id classifies the agent as enemy, local player, mercenary and so on. Awake builds the
 * components and the state machine; Init must then set the ActionController owner, which cachedTr
 * and the skill calls dereference. ActiveAI(true) triggers OnBorn. Most members are virtual hooks
 * whose defaults do nothing or return a fixed value, for subclasses to override.
 */
using UnityEngine;

namespace Ixvovik
{
    public class AIAgent : HObject, HLAgent
    {
        #region ai state define
        /// <summary>
        /// Tracks the current, previous and transient next AI state for one owning agent.
        /// </summary>
        public class STATE
        {
            public AI_STATE _state ;
            private AI_STATE _stateNext ;
			private AI_STATE _statePre;
            protected AIAgent _aiOwner ;

			/// <summary>
			/// While set, SetNextState ignores every request, even with replace.
			/// </summary>
			public bool LockState { get; set; }
      
            public STATE(AIAgent owner)
            {
                _aiOwner = owner; 
            }

            public AI_STATE CurrentState
            {
                get { return _state; }
            }
            public AI_STATE StateNext
            {
                get { return _stateNext; }
            }
			public AI_STATE StatePre
			{
				get { return _statePre; }
			}

            /// <summary>
            /// A request for the current state is dropped unless replace is true. Inside
            /// OnTaskQuit, CurrentState is still the old state and StateNext is the new one; inside
            /// OnTaskEnter, StatePre is the old state and StateNext is None. For example, going
            /// from Std to Hiding calls OnTaskQuit(Std), then OnTaskEnter(Hiding) with StatePre =
            /// Std. Hiding with replace quits and re-enters Hiding.
            /// </summary>
            public void SetNextState(AI_STATE state, bool replace = false)
			{
				if (LockState)
				{
					return;
				}
                if (!replace && _state == state )
                    return;
                _stateNext = state ;
                _aiOwner.OnTaskQuit(_state);
				_statePre = _state;
                _state = _stateNext ;
                _stateNext = AI_STATE.None;
                _aiOwner.OnTaskEnter(_state);
            }
        };
        #endregion

        /// <summary>
        /// Defaults to null.
        /// </summary>
        public virtual Bunker CurrentBunker
        {
            get { return null; }
        }

		public PVEWeaponManager _weaponManager
		{
			get;
			set;
		}
		public BuffManager buffManager
		{
			get;
			set;
		}

		public AniAgent AniAgent
		{
			get; set;
		}
		public int Side
		{
			get;
			set;
		}
		public bool IsFiring
		{
			get;
			set;
		}

		public ActionController AcOwner { get { return _acOwner; } }
		public CharSndEffect _sndEffect;
		public bool _hasHurtAni = true;
		public bool _hasDeadAni = false;
		public bool _hasHeadshotAni = false;
        public bool _onSkill;
		public bool IsPlayer
		{
			// True for every group except Enemy, so mercenaries, executioners and offline players
			// count as players too.
			get{return _groupId != GROUP_ID.Enemy;}
		}
		public bool IsLocalPlayer
		{
			get{ return _groupId == GROUP_ID.LocalPlayer;}
		}
		public bool IsLansquenet
		{
			get{ return _groupId == GROUP_ID.Lansquenet;}
		}
		public bool IsClientPlayer
		{
			get{ return _groupId == GROUP_ID.Player;}
		}
		public bool IsTeamOfflinePlayer
		{
			get{ return _groupId == GROUP_ID.OfflineTeamPlayer;}
		}
		public bool IsOfflinePlayer
		{
			get{ return _groupId == GROUP_ID.OfflinePlayer;}
		}
		public bool IsExecutioner
		{
			get{ return _groupId == GROUP_ID.Executioner; }
		}
        public float StandUpTime = 0.3f;
        protected bool _isActive;
        protected STATE _stateMech = null;//ai task processor
        protected ActionController _acOwner = null;//special sub-system to handle a pawn ai

		public Pawn _target = null;
		public GROUP_ID _groupId;

		public STATE StateMech
		{
            get { return _stateMech; }
        }

        public Pawn Target { get { return _target; } }        

        /// <summary>
        /// Reads through _acOwner, which stays null until Init receives an ActionController.
        /// </summary>
        public Transform cachedTr{ get { return _acOwner.cachedTr; } }

        protected override void Awake()
        {
            base.Awake();
            // Looked up among the children and may be null. StartFire and StopFire check for that;
            // the skill methods and StopAllSkill use it directly.
            _weaponManager = gameObject.GetComponentInChildren<PVEWeaponManager>();
			buffManager = (BuffManager)gameObject.GetComponentInChildren<BuffManager>();
            _stateMech = new STATE(this);
		}
        public void ActiveAI(bool toActive)
        {
            // Deactivating only clears the flag; OnBorn runs only on activation.
            _isActive = toActive;
            if (_isActive)
            {
                OnBorn();
            }
        }
        public virtual void Init(HObject owner)
        {
            // The "as" cast leaves _acOwner null when the owner is not an ActionController.
            _acOwner = owner as ActionController;
		}

		#region 寻路属性
		public virtual void ReloadAmmo()
		{
		}
		#endregion

        public virtual void Crouch()
        {
            // Switches only when not already hiding, so the quit and enter hooks are not re-run.
            if (_stateMech.CurrentState != AI_STATE.Hiding)
            {
                _stateMech.SetNextState(AI_STATE.Hiding);
            }
        }

        public virtual void Stand()
        {
            if (_stateMech.CurrentState != AI_STATE.Std)
            {
                _stateMech.SetNextState(AI_STATE.Std);
            }
        }
		#region 技能 
		public virtual int GetRandomSkillIndex()
		{
			return 0;
		}

		public virtual int GetRandomSkillID()
		{
			return 0;
		}

		public virtual float UseSkillByIndex(int skillIndex, GameObject target)
        {
            // Returns 0 for a dead owner without touching the weapon manager; otherwise it returns
            // the weapon manager's value.
            if (!_acOwner.IsAlived)
            {
                return 0;
            }
            return _weaponManager.UseSkillByIndex(skillIndex, target);
        }

        public virtual float UseSkillByType(SkillType skillType, GameObject target)
        {
            if (!_acOwner.IsAlived)
            {
                return 0;
            }
            // The weapon manager takes the skill type as its integer value.
            return _weaponManager.UseSkillByType((int)skillType, target);
        }

        public virtual void Teleport(Bunker bunker)
        {
        }

        public virtual void Reborn()
        {
        }
        public virtual void BeginSlide()
        {
        }
        public virtual void Flip(bool flip)
        {
        }

        public virtual void collectEnergy(Pawn attack, float damage)
        {
        }
        #endregion


        public bool CanUseSkillByType(SkillType skillType)
        {
            return _weaponManager.CanUseSkillByType(skillType);
        }

        public void StopAllSkill()
        {
            _weaponManager.StopAllSkill();
        }

        public virtual void StopFire()
        {
            if (_weaponManager != null)
            {
                // Only the master weapon is stopped.
                _weaponManager.MasterWeapon.StopFire();
            }
        }
		public virtual void StartFire()
		{
			if (_weaponManager != null)
			{
				_weaponManager.MasterWeapon.StartFire ();
			}
		}

		public virtual void SetVisible(bool visible)
		{
		}

        public virtual void PlayTipSound(AudioClip ac)
        {
			// Plays only when both the sound component and the clip are present.
			if(_sndEffect != null&&ac != null)
			{
				_sndEffect.PlayTipSound(ac);
			}
        }

        public virtual void OnFireAmmo(int curAmmo, int ammoInCharge)
        {
        }

        protected virtual void OnBorn()
        {
		}
		
		public virtual void OnStartFire()
		{
		}

		/// <summary>
		/// The default handler reports every message as handled.
		/// </summary>
		public virtual bool OnMessage(NTCommonData ntd)
		{
			return true;
		}

        public virtual void OnAniKeyFrameEvent(AniKeyFrameEvent evt)
        {
        }
		
		public virtual void OnAniOver()
		{
		}
		
		protected virtual void OnDestroy()
		{
		}
		
		public virtual void OnReloadStart(HWeapon weapon)
		{
		}
		
		public virtual void OnStopFire()
		{
		}
		
		public virtual void OnReloadOver(HWeapon weapon)
		{
		}
		
		public virtual void OnSwitchWeapon()
		{
		}
		public virtual void OnSwitchWeaponStart()
		{
		}
        public virtual void OnWeaponEnabled()
        {
        }
        public virtual void OnSwitchWeaponEnd(bool hasAmmo)
        {
        }
		/// <summary>
		/// Called by STATE.SetNextState after the state switch; OnTaskQuit is called before it.
		/// </summary>
		protected virtual void OnTaskEnter(AI_STATE state)
		{
		}
		
		protected virtual void OnTaskQuit(AI_STATE state)
		{
		}
		
		protected virtual void OnTaskDone(AI_STATE state)
		{
		}
		public virtual void OnBattleFinish(bool isWin = true)
		{
		}
		public virtual bool OnMoveEnd()
		{
			return false;
		}
		public virtual void OnWayPointTrigger(WayPointTriggerType type, WayPoint point, params object[] options)
		{
		}
		public virtual void OnNotifyTakeOff(VehicleType vhType)
		{
		}
		public virtual void OnTakeOffFinish()
		{
		}
		public virtual void OnMoveToDestination()
		{
		}
		public virtual void OnPlayerEvent(AIPlayerBase player, PlayerEvent @event)
		{
		}
		public virtual void EnterBreaking()
		{
		}
		public virtual void ExitBreaking()
		{
		}
		public virtual void OnBotEvent(BotEvent @event)
		{ 
		}
		public virtual void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0, bool needLockBlood = false)
		{
		}

		public virtual void OnDie(bool isSuicide = false)
		{
		}
		public virtual void OnPrepareSkill(SkillType type)
		{
		}
		public virtual bool CanLaunchRocket()
		{
			return true;
		}
		public virtual bool CanThrowGenade()
		{
			return true;
		}
		public virtual bool CanThrowCar()
		{
			return true;
		}
		public virtual bool CanStrick()
		{
			return false;
		}

		public virtual bool IsRobot()
		{
			return false;
		}

		public virtual bool IsStand()
		{
			// Firing counts as standing here, while IsStanded accepts only Std.
			return _stateMech.CurrentState == AI_STATE.Std || _stateMech.CurrentState == AI_STATE.Firing;
		}
		public virtual bool IsStanded()
		{
			return _stateMech.CurrentState == AI_STATE.Std;
		}
    }
}
