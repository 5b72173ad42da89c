/*
 * Drives a remote player's character in a PvP match from network notifications. OnMessage routes
 * each notification by its data ID to a handler that moves the character, changes its AI state,
 * rotates it, switches weapons, applies shot or skill damage, or handles death and healing. A
 * state machine organises the behaviour, and OnTaskEnter plays the animation and starts or stops
 * movement for each state entered. OnBorn builds weapons and skills and then disables the
 * component. When the character reaches a bunker as a bot on the host, or its owner quits while
 * this client is host, control passes to _aiOffline, and _controlByAI keeps that handover from
 * repeating.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixvovik {
	public class AIClient : AIPlayerBase
    {
        /// <summary>
        /// Local AI that takes over the character; Born is only called while _controlByAI is false,
        /// and both callers set it to true right after.
        /// </summary>
        public AIOffline _aiOffline;
        /// <summary>
        /// Last position received from the network; OnBorn seeds it with the character's spawn
        /// position.
        /// </summary>
        private Vector3 _currSyncPos;
        /// <summary>
        /// Set only in OnBorn: true when the character has a bot ID and this client is the host.
        /// </summary>
        private bool _isBot;
        private bool _controlByAI;
        public GameObject _rebornEffect;
        /// <summary>
        /// Destroyed in OnDestroy and by DespawnEffect.
        /// </summary>
        private GameObject _particleEffect;
        public GameObject _godEffect;
        /// <summary>
        /// Holds the current reborn effect instance; each Reborn replaces it, and DespawnEffect1
        /// destroys it two seconds later.
        /// </summary>
        private GameObject _particleEffect1;

        /// <summary>
        /// Direction Crouch turns the character toward.
        /// </summary>
        protected Vector3 _crouchDirection = Vector3.right;
        /// <summary>
        /// Hit point fraction (0.3 means 30%) at which the low hit point screen effect is turned on
        /// or off.
        /// </summary>
        private float _warningPercents = 0.3f;
        /// <summary>
        /// The bunker is set from the network by OnMoveToNextBunker.
        /// </summary>
        public override Bunker CurrentBunker {
            get {
                return _moveInfo.curBunker;
            }
        }

        /// <summary>
        /// Every branch falls through to return true, so unknown IDs are also reported as handled.
        /// Die, item-use and skill-use payloads use direct casts, while the other payloads use
        /// 'as'.
        /// </summary>
        public override bool OnMessage(NTCommonData ntd)
        {
            // After the match ends, notifications are dropped but still reported as handled.
            if (PvpManager.IsPvPEnd)
            {
                return true;
            }
            if (ntd._dataID == 13)
            {
                OnShootTarget(ntd._data as Ixvovik.Protocol.MatchShotNtf);
            }
            else if (ntd._dataID == 11)
            {
                OnSyncPostion(ntd._data as Ixvovik.Protocol.MatchSyncPosNtf);
            }
            else if (ntd._dataID == 18)
            {
                OnAiState(ntd._data as Ixvovik.Protocol.MatchAIStateNtf);
            }
            else if (ntd._dataID == 20)
            {
                OnAIRotate(ntd._data as Ixvovik.Protocol.MatchAIRotateNtf);
            }
            else if (ntd._dataID == 9)
            {
                OnMoveToNextBunker(ntd._data as Ixvovik.Protocol.MatchMoveToNtf);
            }
            else if (ntd._dataID == 15)
            {
                OnCrouch(ntd._data as Ixvovik.Protocol.MatchCrouchNtf);
            }
            else if (ntd._dataID == 24) {
                OnSwitchWeapon(ntd._data as Ixvovik.Protocol.MatchSwitchWeaponNtf);
            }
            else if (ntd._dataID == 16)
            {
                var die = (Ixvovik.Protocol.MatchDieNtf)ntd._data;
                // When the local player made the kill, the local enemy-hit event is raised with
                // the notified body part and a fixed damage value of 1000.
                if (die.killer == PvpManager.SelfNetID)
                {
                    EventDispatcher.SendEvent("OnEnemyHit", new object[] {
                    ActorManager.Instance.LocalPlayer,
                    (BodyPart)die.hitpart,
                    1000f,
                    false
                    });

                }
                // Death is routed through the owner's AI agent rather than handled inline.
                _acOwner._aiAgent.OnDie(false);
            }
            else if (ntd._dataID == 37)
            {
                _weaponManager.ShowMedkitEffect(_acOwner);
                // Item use shows the medkit effect and then changes hit points by the notified
                // value.
                _acOwner.HPChange(((Ixvovik.Protocol.MatchItemsUseNtf)ntd._data).value);
            }
            else if (ntd._dataID == 41) {
                var suu = (Ixvovik.Protocol.MatchSkillUseNtf)ntd._data;
                // The protocol vector is copied field by field into a Unity Vector3.
                var _destPos = Vector3.zero;
                _destPos.x = suu.destPos.x;
                _destPos.y = suu.destPos.y;
                _destPos.z = suu.destPos.z;
                UseSkill(suu.skillId, _destPos, suu.skillStep);
            }else if (ntd._dataID == 43)
            {
                OnSkillUse(ntd._data as Ixvovik.Protocol.MatchSkillFireNtf);
            }
            return true;
        }

        /// <summary>
        /// For each skill hit entry, finds the target by net ID, applies finalValue as damage from
        /// this character, and refreshes its HP bar. For the local player it also updates the PVE
        /// HUD.
        /// </summary>
        public void OnSkillUse(Ixvovik.Protocol.MatchSkillFireNtf mpu)
        {
            for (var i = 0; i < mpu.skillDatas.Count; i++)
            {
                var skillInfo = mpu.skillDatas[i];
                 
                // A hit net ID of -1 marks an entry with no target.
                if (skillInfo.hitNetID == -1) {
                    continue;
                }

                var targObj = HObjectManager.GetObjByNetID(skillInfo.hitNetID);
                if (targObj != null)
                {
                    var ahtObj = targObj as Pawn;
                    ahtObj.TakeDamage(_acOwner, skillInfo.finalValue);
                    if (ahtObj is ActionController) {
                        ActionController ac = ahtObj as ActionController;
                        if (ac.SelfUIAgent != null) {
                            // The 1.0f factor keeps the ratio in floating point, e.g. 45 of 100
                            // hit points gives 0.45.
                            ac.SelfUIAgent.UpdateHPProgress(ac._hitPoint.Value * 1.0f / ac._hitPoint.Max);
                        }
                        if (ac._aiAgent.IsLocalPlayer) {
                            PVEUIManager.Instance.OnPlayerHpChange(ac._hitPoint.Value, ac.ConfigData.hp, skillInfo.finalValue);
                        }
                    }
                }
            }
        }

        void UseSkill(int skillID, Vector3 destPos, int step)
        {
            _weaponManager.UseSkillById(skillID, destPos, step);
        }

        /// <summary>
        /// options[0] carries the quitting player's net ID. Only the host takes over, and only for
        /// this character and only once. The handler then unregisters itself so later quits don't
        /// reach it. Always returns null.
        /// </summary>
        object[] OnPlayerQuit(bool needCallBack, object[] options)
        {
            int needLeaveId = (int)options[0];

            if (needLeaveId == _acOwner.NetID && !_controlByAI && PvpManager.IsHost) {
                _aiOffline.Born(_moveInfo.curBunker, base.Side);
                _controlByAI = true;
                EventDispatcher.UnRegEvent("PlayerQuit", OnPlayerQuit);
            }

            return null;
        }

        public override void Flip(bool flip)
        {
            AniAgent.Flip(flip);
        }

        /// <summary>
        /// Unregisters the PlayerQuit handler so the dispatcher stops calling into a destroyed
        /// object.
        /// </summary>
        protected override void OnDestroy()
        {
            EventDispatcher.UnRegEvent("PlayerQuit", OnPlayerQuit);
            if (_particleEffect != null)
            {
                Destroy(_particleEffect);
            }
        }

        /// <summary>
        /// The quit handler is registered before any base setup. The move agent is fetched first
        /// and then initialised with this controller.
        /// </summary>
        protected override void Awake()
        {
            EventDispatcher.RegEvent("PlayerQuit", OnPlayerQuit);
            base.Awake();
            _groupId = GROUP_ID.Player;
            base.Awake();
            _moveAgent = GetComponent<PVEMoveAgent>();
            Log.D("Player Awaked");
            _moveAgent.Init(this);
            this._playerEffect.Init(this);
        }

        /// <summary>
        /// Aiming start and end show and hide the character's UI panel; other events are only
        /// logged.
        /// </summary>
        public override void OnPlayerEvent(AIPlayerBase player, PlayerEvent @event) {
            Log.D("Got Player Event {0}", @event);
            switch (@event) {
                case PlayerEvent.AimingStart:
                    _acOwner.SelfUIAgent.ShowPanel();
                    break;
                case PlayerEvent.AimingEnd:
                    _acOwner.SelfUIAgent.HidePanel(false);
                    break;
            }
        }

        /// <summary>
        /// Looks up each configured skill by ID and writes its icon name back into the config
        /// entry. The collected list then goes to the weapon manager with strength and cooldown
        /// factors. If the config has no skill list, skill setup is skipped entirely.
        /// </summary>
        void InitSkills()
        {
            List<SkillBase> skillBases = new List<SkillBase>();
            if (_acOwner.ConfigData.skills != null)
            {
                for (int i = 0; i < _acOwner.ConfigData.skills.Count; i++)
                {
                    var tSKillB = DAO<SkillBase>.GetById(_acOwner.ConfigData.skills[i].skillId);
                    _acOwner.ConfigData.skills[i].icon = tSKillB.szIconName;
                    skillBases.Add(tSKillB);
                }

                _weaponManager.InitPlayerSkill(skillBases, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);
            }
        }

        /// <summary>
        /// Slot 0 becomes the enabled master weapon and slot 1 the second weapon; missing or null
        /// slots are skipped.
        /// </summary>
        void InitWeapons()
        {
            var weapons = _acOwner.ConfigData.playerWeapons;
            if (weapons.Length >= 1 && weapons[0] != null)
            {
                _weaponManager.CreateWeaponByDetail(weapons[0]);
                _weaponManager.EnableMaster();
            }

            if (weapons.Length >= 2 && weapons[1] != null)
            {
                _weaponManager.CreateWeaponByDetail(weapons[1]);
            }
        }

        /// <summary>
        /// The weapon manager is initialised before InitSkills and InitWeapons, because both hand
        /// their results to it.
        /// </summary>
        protected override void OnBorn()
        {
            _moveInfo.MoveSpeed = _acOwner.ConfigData.speed;
            _weaponManager.Init(_acOwner, _acOwner._hand);
            InitSkills();
            InitWeapons();
            StateMech.SetNextState(AI_STATE.Idle);
            _currSyncPos = _acOwner.transform.position;
            // Sets a hit point floor of 1 while alive; OnDie lowers it to 0 and Reborn restores 1.
            _acOwner._hitPoint.SetMinValue(1);
            _isBot = false;
            // A character counts as a bot only on the host; on other clients _isBot stays false.
            if (PvpManager._pvpCharDic[_acOwner.NetID].botID > 0 && PvpManager.IsHost)
            {
                _isBot = true;
            }
            // Disabling the component stops Unity from calling its per-frame methods.
            enabled = false;
        }

        public void GetMessageFrom()
        {
            
        }
        /// <summary>
        /// Enters Move before ordering the move agent, then starts the run effect and the move
        /// blend.
        /// </summary>
        public void MoveTo(Vector3 pos)
        {
            _stateMech.SetNextState(AI_STATE.Move);
            _acOwner._moveAgent.MoveTo(pos);
            _acOwner.EffectAgent.Play("run");
            _acOwner._aniAgent.CrossFade("Base.Move.MoveBlend", .1f);
        }

        public override void Crouch()
        {
            _acOwner._aniAgent.CrossFade("Base.Hide.Crouch", .1f);
            _acOwner._moveAgent.RotateTo(_crouchDirection, true);
        }

        /// <summary>
        /// Only a character currently in Move switches to Hiding, so arriving does not override any
        /// other state.
        /// </summary>
        public override void OnMoveToDestination()
        {
            if (_stateMech._state == AI_STATE.Move)
            {
                _stateMech.SetNextState(AI_STATE.Hiding);                
            }
        }
        /// <summary>
        /// Settles the character into its bunker: Hiding state, the bunker's yaw and bunker
        /// settings. If still network-driven, it may then hand the character to local AI. Always
        /// returns true.
        /// </summary>
        public override bool OnMoveEnd()
        {
            StateMech.SetNextState(AI_STATE.Hiding);
            cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z) ;
            ApplyBunker(_moveInfo.curBunker);

            if (!_controlByAI) {
                // Bots on the host switch to local AI on reaching a bunker. In the editor, any
                // remote character does so when robotDebug is on.
                if (_isBot || (Application.isEditor && LevelManager.Instance.robotDebug)) {
                    _aiOffline.Born(_moveInfo.curBunker, base.Side);
                    _controlByAI = true;
                }
            }

            return true;
        }

        public void OnSwitchWeapon(Ixvovik.Protocol.MatchSwitchWeaponNtf msw) {
            // SwitchWeapon takes no ID, so it is only called when the notified weapon differs from
            // the current master.
            if (msw.weaponId != _weaponManager.MasterWeapon.WeaponInfo.id) {
                _weaponManager.SwitchWeapon();
            }
        }

        /// <summary>
        /// Stores the target bunker and marks the move as a bunker move, so OnTaskEnter picks
        /// MoveBlend. Move is then requested with the second argument set to true.
        /// </summary>
        public void OnMoveToNextBunker(Ixvovik.Protocol.MatchMoveToNtf mmn) {
            var bunker = HObjectManager.GetObjByNetID(mmn.obstacleId) as Bunker;
            this._moveInfo.curBunker = bunker;
            _moveInfo.type = PVEMoveAgent.MoveType.BUNKER;
            StateMech.SetNextState(AI_STATE.Move, true);
        }

        public void OnCrouch(Ixvovik.Protocol.MatchCrouchNtf mmn) {
            float _currentValue = mmn.percents;
            Debug.Log((string.Format("crouch {0}", _currentValue)));
            // Stops and hides when percents is 0 or the character is not moving; e.g. 0.5 during a
            // move is ignored.
            if (_currentValue == 0 || _stateMech.CurrentState != AI_STATE.Move) {
                _acOwner._moveAgent.StopMove();
                _stateMech.SetNextState(AI_STATE.Hiding);
            }
        }

        /// <summary>
        /// Drops the floor to 0 so hit points can reach 0, clears and hides the HP UI, then enters
        /// Dead and locks the state machine.
        /// </summary>
        public override void OnDie(bool isSuicide = false)
        {
            _acOwner._hitPoint.SetMinValue(0);
            _acOwner._hitPoint.Value = 0;
            if (_acOwner.SelfUIAgent != null) {
                _acOwner.SelfUIAgent.UpdateHPProgress(0);
                _acOwner.SelfUIAgent.HidePanel(true);
            }

            _stateMech.SetNextState(AI_STATE.Dead);
            _stateMech.LockState = true;
        }

        /// <summary>
        /// Unlocks the state machine locked in OnDie before requesting Hiding, then refills both
        /// weapons, hit points and the HP bar.
        /// </summary>
        public override void Reborn() {
            _stateMech.LockState = false;
            _acOwner._ragdollAgent.ResetRagdoll();
            _acOwner._aniAgent.Reable();
            _weaponManager.MasterWeapon.FastReload();
            if (_weaponManager.SecondWeapon != null) {
                _weaponManager.SecondWeapon.FastReload();
            }
            _stateMech.SetNextState(AI_STATE.Hiding);
            _acOwner._hitPoint.SetMinValue(1);
            _acOwner._hitPoint.Reset();
            if (_acOwner.SelfUIAgent != null) {
                _acOwner.SelfUIAgent.UpdateHPProgress(1);
            }
            // The spawn effect follows the character, and an earlier instance still alive is
            // destroyed first.
            var effect = Instantiate(_godEffect);
            effect.transform.position = this._acOwner.transform.position;
            effect.transform.SetParent(this._acOwner.transform);
            if (_particleEffect1 != null)
            {
                Destroy(_particleEffect1);
            }
            _particleEffect1 = effect;
            // Invoke finds DespawnEffect1 by its name string, so renaming that method breaks this
            // call without a compile error.
            Invoke("DespawnEffect1", 2);
        }

        private void DespawnEffect() {
            if (_particleEffect != null) {
                Destroy(_particleEffect);
            }
            _particleEffect = null;
        }

        private void DespawnEffect1()
        {
            if (_particleEffect1 != null)
            {
                Destroy(_particleEffect1);
            }
            _particleEffect1 = null;
        }




        protected override void OnTaskEnter(AI_STATE state)
        {
            switch (state)
            {
                case AI_STATE.Move:
                    // Bunker moves use MoveBlend; every other move type uses MoveUp.
                    if (_moveInfo.type == PVEMoveAgent.MoveType.BUNKER) {
                        _acOwner._aniAgent.CrossFade("Base.Move.MoveBlend", .1f);
                    } else {
                        _acOwner._aniAgent.CrossFade("Base.Move.MoveUp", .1f);
                    }
                    _moveAgent.StartMove(_moveInfo);
                    break;
                case AI_STATE.Idle:
                    _acOwner._aniAgent.CrossFade("Base.Shoot.Aim", .1f);
                    break;
                case AI_STATE.Hiding:
                    _moveAgent.StopMove(false);
                    _acOwner._aniAgent.CrossFade("Base.Hide.Crouch", .1f);
                    // Hiding turns the character to the bunker's yaw.
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z) ;
                    break;
                case AI_STATE.Std:
                    _moveAgent.StopMove(false);

                    _acOwner._aniAgent.CrossFade("Base.Shoot.Aim", .1f);
                    // Std faces away from the bunker's yaw: yaw 90 gives -90 and yaw -30 gives
                    // 150, keeping the result within -180 to 180 for inputs in that range.
                    if (_moveInfo.curBunker.PlayerYaw > 0)
                    {
                        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw - 180, cachedTr.eulerAngles.z);
                    }
                    else
                    {
                        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw + 180, cachedTr.eulerAngles.z);
                    }
                    break;
                case AI_STATE.Dead:
                    // Dead turns off animation, stops movement and hands the body to the ragdoll.
                    _acOwner._aniAgent.Disabled();
                    _moveAgent.StopMove(false);
                    _acOwner._ragdollAgent.ShowDeadWithoutHit();
                    break;
                default:
                    break;
            }
        }

        protected override void OnTaskQuit(AI_STATE state)
        {
        }

        /// <summary>
        /// Snaps only when the squared offset exceeds 6, i.e. a distance above about 2.45 units; 2
        /// units off gives 4 and is left alone.
        /// </summary>
        public void OnSyncPostion(Ixvovik.Protocol.MatchSyncPosNtf pointInfo)
        {
            _currSyncPos = new Vector3(pointInfo.pos.x, pointInfo.pos.y, pointInfo.pos.z);
            if ((_currSyncPos - _acOwner.transform.position).sqrMagnitude > 6f)
            {
                _acOwner.transform.position = _currSyncPos;
            }
        }

        /// <summary>
        /// Ignored while moving. angleY turns forward around the up axis, so 90 gives +X. A
        /// rotateNow of zero passes false and any other value passes true.
        /// </summary>
        public void OnAIRotate(Ixvovik.Protocol.MatchAIRotateNtf air)
        {
            if (_stateMech.CurrentState == AI_STATE.Move)
            {
                return;
            }
            Vector3 _direction = Quaternion.AngleAxis(air.angleY, Vector3.up) * Vector3.forward;
            if (air.rotateNow == 0)
            {
                _moveAgent.RotateTo(_direction, false);
            }
            else
            {
                _moveAgent.RotateTo(_direction, true);
            }

        }

        /// <summary>
        /// The raw state number is cast straight to AI_STATE.
        /// </summary>
        public void OnAiState(Ixvovik.Protocol.MatchAIStateNtf ais)
        {
            _stateMech.SetNextState((AI_STATE)ais.aiState);
        }

        public override void OnStartFire()
        {
        }

        public override void StopFire()
        {
        }

        public void OnDead()
        {
        }

        public void OnReload()
        {
        }


         
        /// <summary>
        /// Hit points are not changed here; this only shows the armor-reduced figure as damage text
        /// at the chest. The figure is damage * 10000 / (10000 + armor), so 500 damage against
        /// armor 2500 shows 400.
        /// </summary>
        public override void OnHit(Pawn targ, float damage, Vector3 hitPoint,
          Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false, StrikeType strick = default(StrikeType), float addStrike = 0.0F, bool needLockBlood = false)
        {
            if (!_acOwner.IsAlived) {
                return;
            }

            int _change_damage = (int)(damage * 10000.0f / (10000.0f + _acOwner.ConfigData.armor));
            PVEUIManager.Instance.ShowDamageText(_change_damage, hitPoint, BodyType.Chest, false);
        }

        /// <summary>
        /// Handles only shots fired by this character. Each entry with a positive hit net ID
        /// damages a character, an obstacle chunk or a barrel, then the visual fire is played.
        /// </summary>
        public void OnShootTarget(Ixvovik.Protocol.MatchShotNtf fireData)
        {
            var t = fireData;
            if (t.common.netId != _acOwner.NetID)
            {
                return;
            }
            // The loop runs to t.count, not the list's length, so count must not exceed shotData's
            // size.
            for (int i = 0; i < t.count; i++)
            {
                int _netId = t.shotData[i].hitNetID;
                if (_netId > 0)
                {
                    var hitedObj = HObjectManager.GetObjByNetID(_netId);
                    var hitedAC = hitedObj as ActionController;
                    if (hitedAC != null)
                    {
                        // The fraction before damage is kept to detect crossing the warning
                        // threshold.
                        float _percent = hitedAC._hitPoint.PercentsValue;
                        // finalDamage goes to HPChange unchanged but is negated for obstacle
                        // chunks below.
                        hitedAC.HPChange(t.shotData[i].finalDamage);

                        if (hitedAC._aiAgent.IsLocalPlayer)
                        {
                            PVEUIManager.Instance.OnPlayerBeHit(_acOwner, hitedAC);
                            PVEUIManager.Instance.OnPlayerHpChange(hitedAC._hitPoint.Value, hitedAC.ConfigData.hp, t.shotData[i].finalDamage);
                        }

                        // While above 30%, every hit re-sends the effect with a false third flag.
                        if (hitedAC._hitPoint.PercentsValue > _warningPercents)
                        {
                            EventDispatcher.SendEvent("ShowBlendEffect", new object[] { true, "ShowLowHitpoint", false });
                        }
                        // Crossing down, e.g. 0.35 to 0.25, turns the warning on if the target
                        // lives, or hides it if the target died.
                        if (hitedAC._hitPoint.PercentsValue <= _warningPercents && _percent > _warningPercents)
                        {
                            if (hitedAC.IsAlived)
                            {
                                EventDispatcher.SendEvent("ShowBlendEffect", new object[] { true, "ShowLowHitpoint", true });
                            }
                            else
                            {
                                EventDispatcher.SendEvent("ShowBlendEffect", new object[] { false, "ShowLowHitpoint" });
                            }
                        }
                        // Crossing back up, e.g. 0.25 to 0.35, hides the warning.
                        if (hitedAC._hitPoint.PercentsValue >= _warningPercents && _percent < _warningPercents)
                        {
                            EventDispatcher.SendEvent("ShowBlendEffect", new object[] { false, "ShowLowHitpoint" });
                        }
                    }
                    else
                    {
                        var obsChunk = hitedObj as ObstacleChunk;
                        if (obsChunk != null)
                        {
                            obsChunk.TakeDamage(_acOwner, -t.shotData[i].finalDamage, Vector3.zero);
                        }
                        else
                        {
                            var barrel = hitedObj as PvpBarrel;
                            if (barrel != null)
                            {
                                barrel.TakeDamage(_acOwner, (float)t.shotData[i].finalDamage);
                            }
                        }
                    }
                }
            }
            // The fire visual runs after damage is applied, even when no entry hit anything.
            _weaponManager.MasterWeapon.StartSimFire(fireData);
        }

        /// <summary>
        /// Returns false even when _isBot is true.
        /// </summary>
        public override bool IsRobot() {
            return false;
        }
    }
}
