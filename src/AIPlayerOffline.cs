/*
 * Runs a bot player that is driven by a behavior tree, moves between linked bunkers, shoots enemy
 * bots and reports what it does to the server through the owner's gveActionSender. Enable binds
 * the agent to its ActionController and can place it at a starting bunker. It then loads the
 * config data and restarts behavior tree group 0. Movement state lives in _moveInfo, which is
 * shared with PVEMoveAgent: OnMoveStart fills in the route and the target bunker, the Move state
 * hands the record to StartMove, and OnMoveEnd returns the bot to Hiding. Damage is handled only
 * on the room host, which sends a health sync instead of changing hit points locally.
 */
using UnityEngine;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;
using BehaviorDesigner.Runtime;

public class AIPlayerOffline : AIBehaviorAgent
{
    /// <summary>
    /// Movement record given to PVEMoveAgent.StartMove. The current bunker, direction, waypoint
    /// list and move type are written here before the Move state is requested.
    /// </summary>
    public PVEMoveAgent.MoveInfo _moveInfo;

    /// <summary>
    /// Yaw most recently reported to the server. OnCheckSendRotateToSrv compares against it, and
    /// OnMoveEnd resets it to the arrival yaw so that reaching a bunker does not count as a turn.
    /// </summary>
    private float _lastSendRotateY = 0.0f;
    /// <summary>
    /// Seconds accumulated since the last rotation check; Update resets it to zero after each
    /// check.
    /// </summary>
    private float _elapseOfCheckSendRotate = 0.0f;

    private PVEMoveAgent moveAgent;

    /// <summary>
    /// Target picked for the next move. OnMoveStart takes the left route only when this equals
    /// CurBunker._leftBunker; any other value, including null, takes the right route.
    /// </summary>
    public Bunker willMoveToBunker
    {
        get;
        set;
    }

    public Bunker CurBunker
    {
        get { return _moveInfo.curBunker; }
    }
    public bool IsMoving
    {
        get { return _moveInfo.IsMoving; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The move agent is bound here once and bound again on every Enable(true).
        moveAgent = GetComponent<PVEMoveAgent>();
        moveAgent.Init(this);
    }

    protected override void InitWeapons()
    {
        // Only the first bot weapon id is created and made the master weapon; any further ids are
        // ignored.
        int[] ids = _acOwner.ConfigData.botWeaponIds;
        if (ids.Length >= 1)
        {
            _weaponManager.CreateWeapon(ids[0]);
            _weaponManager.EnableMaster();
        }

        // The ammo factor and the bot damage and hit-percent parameters go to the weapon manager
        // after the weapon has been created.
        _weaponManager.SetWeaponAmmoFactor(2.0f);
        _weaponManager.MasterWeapon.SetBotWeaponParam(_acOwner.ConfigData.weaponDamage, (int)_acOwner.ConfigData.aiHitPercent);
    }

    /// <summary>
    /// 启用机器人，可指定出生地
    /// </summary>
    /// <param name="isEnable"></param>
    /// <param name="bunker"></param>
    public void Enable(bool isEnable, Bunker bunker = null)
    {
        // Init runs whether the bot is being enabled or disabled; only the enable path does the
        // rest.
        Init(GetComponent<ActionController>());
        enabled = isEnable;
        if (isEnable)
        {
            _acOwner._aiAgent = this;
            moveAgent.Init(this);
            this.AniAgent = _acOwner._aniAgent;

            if (bunker != null)
            {
                // A spawn bunker places the bot at that bunker immediately. OnMoveEnd then puts it
                // into Hiding and records its current yaw as already sent.
                ApplyBunker(bunker);
                OnMoveEnd(); // 开始状态
            }

            if (_acOwner.ConfigData != null)
            {
                InstallData();
                _weaponManager.MasterWeapon.StopFire(false);
            }

            // Only the behavior tree stored under key 0 is started; with no such entry, the bot is
            // enabled without a running tree.
            if (_btGroups.ContainsKey(0))
            {
                _curBt = _btGroups[0];
                Assert.Be(_curBt != null, "the bot not have one ai behavior tree");
                Restart();
            }
        }
    }

    private void InitSkills()
    {
        // Looks up each configured skill by id, copies its icon name back into the config entry,
        // and passes the list to the weapon manager with the strength and cooldown factors. If
        // skills is null, the weapon manager is not called at all.
        List<SkillBase> skillList = new List<SkillBase>();
        if (_acOwner.ConfigData.skills != null)
        {
            for (int index = 0; index < _acOwner.ConfigData.skills.Count; ++index)
            {
                SkillBase sb = DAO<SkillBase>.GetById(_acOwner.ConfigData.skills[index].skillId);
                _acOwner.ConfigData.skills[index].icon = sb.szIconName;
                skillList.Add(sb);
            }
            _weaponManager.InitPlayerSkill(skillList, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);
        }
    }

    // each frame
    protected override void Update()
    {
        // The rotation check runs on the first frame where the counter is no longer below the
        // interval. With 0.25 s frames the counter reads 0.25, 0.5, 0.75, 1.0, and the fifth frame
        // checks and resets it to 0.
        UpdateRotation();

        // 主动定期同步旋转
        if (_elapseOfCheckSendRotate < S_MinCheckSendRotateSecs)
        {
            _elapseOfCheckSendRotate += Time.deltaTime;
        }
        else
        {
            OnCheckSendRotateToSrv();
            _elapseOfCheckSendRotate = 0.0f;
        }
    }

    protected override void UpdateRotation()
    {
        // Only the Firing state steers the bot toward its target; every other state leaves the
        // rotation alone.
        AI_STATE state = StateMech.CurrentState;
        switch (state)
        {
            case AI_STATE.Firing:
                UpdateAimValue_FollowTarget();
                break;
        }
    }

    public override void Suicide()
    {
        // Hit points are zeroed before OnDie so that anything checking them during the death
        // handling sees a dead owner.
        _acOwner._hitPoint.Value = 0;
        OnDie(false);
    }

    public void ApplyBunker(Bunker bunker)
    {
        // Snaps the bot onto the bunker, records it as current, and flips the model when the
        // bunker is on the left side.
        transform.position = bunker.transform.position;
        _moveInfo.curBunker = bunker;
        Flip(bunker.sideType == BunkerSideType.Left);
    }

    public void OnMoveStart()
    {
        // Any move already in progress is stopped before the route is replaced.
        moveAgent.StopMove(false);
        if (willMoveToBunker == CurBunker._leftBunker)
        {
            _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
            // The route is read from the bunker the bot is leaving, so it must be copied before
            // curBunker is reassigned on the next line.
            _moveInfo.wayPoints = new List<WayPoint>(CurBunker._leftBunkerRoute.PathWayPoints);
            _moveInfo.curBunker = CurBunker._leftBunker;
            // CurBunker already returns the destination at this point, so the cover position sent
            // is the new bunker's. The first argument is 0 for left and 1 for right.
            _acOwner.gveActionSender.SendPlayerSwitchCover(0, CurBunker.GetCoverPosition());
        }
        else
        {
            _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
            _moveInfo.wayPoints = new List<WayPoint>(CurBunker._rightBunkerRoute.PathWayPoints);
            _moveInfo.curBunker = CurBunker._rightBunker;
            _acOwner.gveActionSender.SendPlayerSwitchCover(1, CurBunker.GetCoverPosition());
        }

        _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_ROUTE;
        // Requesting Move leads OnTaskEnter to pass the prepared _moveInfo to moveAgent.StartMove.
        StateMech.SetNextState(AI_STATE.Move, false);
    }

    #region 生命周期
    protected override void OnBorn()
    {
        base.OnBorn();

        // Config values are installed again at birth, because Enable installs them only when
        // ConfigData already exists.
        InstallData();

        _acOwner.SelfUIAgent.SetName(_acOwner.ConfigData.name, string.Empty);
        _acOwner.SelfUIAgent.ShowPanel();
    }

    private void InstallData()
    {
        // Creates a fresh BotAIConfig each time with fixed timings: crouch for 1 to 3 s and shoot
        // for 5 s. The fire interval is set equal to the shooting time.
        _moveInfo.MoveSpeed = _acOwner.ConfigData.speed;

        _botAIConfig = new BotAIConfig();
        _botAIConfig.fCrouchTimeMin = 1f;
        _botAIConfig.fCrouchTimeMax = 3f;
        _botAIConfig.fShootingTime = 5f;
        _botAIConfig.fFireInterval = _botAIConfig.fShootingTime;
        _botAIConfig.fStopFireInterval = 0f;
    }

    protected override void OnTaskEnter(AI_STATE state)
    {
        if (state != AI_STATE.Std)
        {
            // 执行任务的时候把坐立时候的朝向清除掉
            Quaternion rot = _acOwner.gameObject.transform.rotation;
            // Zeroing the x and z parts of the quaternion leaves only y and w, which is a turn
            // about the vertical axis. This removes the tilt left over from standing before a task
            // starts.
            rot.x = 0.0f;
            rot.z = 0.0f;
            _acOwner.gameObject.transform.rotation = rot;
        }

        switch (state)
        {
            case AI_STATE.Move:
                // While moving or hiding, the animation agent stops updating rotation; Firing
                // turns it back on so the aim can follow the target.
                AniAgent.needUpdateRotation = false;
                AniAgent.CrossFade("Base.Move.MoveBlend", 0.0f);
                moveAgent.StartMove(_moveInfo);
                break;
                
            case AI_STATE.Hiding:
                AniAgent.needUpdateRotation = false;
                Hide();
                break;

            case AI_STATE.Firing:
                // Entering Firing tells the server the bot has stood up, which pairs with the
                // crouch message sent by Hide.
                _acOwner.gveActionSender.SendPlayerStand();
                AniAgent.needUpdateRotation = true;
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);
                break;
        }
    }
    public override void OnDie(bool isSuicide = false)
    {
        // The behavior tree is stopped first. The state is then forced to Dead and locked, and it
        // stays locked until Reborn clears LockState.
        DisableAI();
        _stateMech.SetNextState(AI_STATE.Dead, false);
        _stateMech.LockState = true;

        AniAgent.CrossFade("Base.Death", 0.1f);

        _acOwner.gveActionSender.SendDead();
    }

    public override void DisableAI()
    {
        if (_curBt != null)
        {
            // The tree is disabled and then restarted through BehaviorManager, but only when a
            // manager instance exists; with no tree assigned this does nothing.
            _curBt.DisableBehavior(false);

            if (BehaviorManager.instance)
            {
                BehaviorManager.instance.RestartBehavior(_curBt);
            }
        }
    }

    public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null
        , bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0.0f, bool needLockBlood = false)
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }

        if (_acOwner.IsInvincible)
        {
            return;
        }

        // The guards run in order: dead owners, invincible owners and non-host clients all return
        // without doing anything.
        if(!GVEManager.Instance.IsRoomHost)
        {
            return;
        }

        // 仅房主处理自己的假人的受击掉血逻辑
        damage *= 10000.0f / (10000.0f + _acOwner.ConfigData.armor);
        // Armor scales the damage by 10000 / (10000 + armor); for example, 100 damage against 2500
        // armor becomes 80. The current hit points and the truncated negative delta are sent, and
        // local hit points are left unchanged.
        _acOwner.gveActionSender.SendPlayerHealthSync((int)_acOwner._hitPoint.Value, -(int)damage);
    }

    public override void OnReloadStart(HWeapon weapon)
    {
        _acOwner.gveActionSender.SendPlayerReload();
        AniAgent.CrossFade("Layer1.Reload", 0.1f);
        // A reload sends the bot into cover unless it is currently moving, so a move is not
        // interrupted.
        if (_stateMech.CurrentState != AI_STATE.Move)
        {
            _stateMech.SetNextState(AI_STATE.Hiding, false);
        }
    }
    public override void OnReloadOver(HWeapon weapon)
    {
        _acOwner.gveActionSender.SendPlayerReloadEnd();
        AniAgent.CrossFade("Layer1.None", 0.1f);

        // 换弹完成时若武器仍在开火且当前不是攻击状态，则切换到攻击状态
        if (_weaponManager.MasterWeapon.IsFiring &&
            _stateMech.CurrentState != AI_STATE.Firing)
        {
            _stateMech.SetNextState(AI_STATE.Firing, false);
        }
    }

    public override bool OnMoveEnd()
    {
        // Arriving at a bunker always ends in Hiding. The yaw is recorded so the next periodic
        // check does not resend it.
        StateMech.SetNextState(AI_STATE.Hiding, false);
        _lastSendRotateY = cachedTr.eulerAngles.y;
        return true;
    }
    #endregion

    #region 隐蔽
    protected override void Hide()
    {
        // The crouching bot faces the bunker's configured yaw. The server receives its position
        // with the crouch message.
        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, CurBunker.PlayerYaw, cachedTr.eulerAngles.z);
        _acOwner.gveActionSender.SendPlayerCrouch(transform.position);
        AniAgent.CrossFade("Hide.Crouch", 0.1f);
    }
    #endregion

    #region 随机日志行为
    //选取目标规则，如果有攻击我的近战者，则优先选取近战，否则随机选取一名敌人的HObj
    public override HObject SeekEnemy()
    {
        // Scans the bot list for a melee bot whose target is this owner and returns the first
        // match. Otherwise it picks a uniformly random bot, or returns null when the list is
        // empty.
        ActionController melee = null;
        List<ActionController> bots = GVEBotManager.Instance.botsList;
        for (int i = 0; i < bots.Count; ++i)
        {
            if (bots[i].AIAgent is BotAgent_Melee && bots[i].AIAgent.Target == _acOwner)
            {
                melee = bots[i];
                break;
            }
        }

        if (melee != null)
        {
            return melee;
        }
        if (bots.Count == 0)
        {
            return null;
        }
        // The integer Random.Range excludes its upper bound, so every index from 0 to Count-1 can
        // be chosen.
        int index = Random.Range(0, bots.Count);
        return bots[index];
    }

    public override Bunker SeekBunker()
    {
        // Index 0 stands for left and 1 for right. The integer Random.Range excludes the upper
        // bound, so with both neighbours the range is 0..2 and yields 0 or 1. With only left, 0..1
        // always gives 0; with only right, 1..2 always gives 1; with neither, min equals max and
        // null is returned.
        int minIndex = 1;
        int maxIndex = 1;
        if (CurBunker._leftBunker != null)
        {
            minIndex--;
        }
        if (CurBunker._rightBunker != null)
        {
            maxIndex++;
        }

        if (minIndex == maxIndex)
        {
            return null;
        }

        int index = Random.Range(minIndex, maxIndex);
        if (index == 0)
        {
            return CurBunker._leftBunker;
        }
        else
        {
            return CurBunker._rightBunker;
        }
    }

    public override bool NeedCheckAttackable()
    {
        return false;
    }

    public override bool IsStanded()
    {
        return true;
    }

    #endregion

    public override void Reborn()
    {
        // Respawning puts the bot back on the bunker it last held and refills both weapons. It
        // then resets the ragdoll and animation, unlocks the state machine and restores full hit
        // points. It also syncs the health with a zero delta, grants 5 s of invincibility and
        // restarts the tree.
        ApplyBunker(CurBunker);
        OnMoveEnd();
        _weaponManager.MasterWeapon.FastReload();
        if (_weaponManager.SecondWeapon != null)
        {
            _weaponManager.SecondWeapon.FastReload();
        }
        _acOwner._ragdollAgent.ResetRagdoll();
        _acOwner._aniAgent.Reable();

        _stateMech.LockState = false;
        _stateMech.SetNextState(AI_STATE.Hiding, false);
        _acOwner._hitPoint.Init(0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);
        _acOwner.gveActionSender.SendPlayerHealthSync((int)_acOwner._hitPoint.Value, 0);

        // 设置无敌时间
        _acOwner.SetInvincible(true, 5f);
        Restart();
    }

    private void MoveToBunker()
    {

    }

    /// <summary>
    /// 判断旋转，发送到服务器
    /// </summary>
    private void OnCheckSendRotateToSrv()
    {
        // Rotation is not synced while moving. Once stopped, a turn is sent only when the yaw
        // differs by more than 10 degrees from the last value sent: from 30 to 38 nothing is sent,
        // from 30 to 45 the new yaw is sent.
        if (_moveInfo.IsMoving)
        {
            return;
        }

        float curY = transform.eulerAngles.y;
        float diff = curY - _lastSendRotateY;
        if (diff > S_MinSendRotateOffset || diff < -S_MinSendRotateOffset)
        {
            _acOwner.gveActionSender.SendPlayerRotate(curY, 0);
            _lastSendRotateY = curY;
        }
    }

    // 旋转校正差值量
    private static float S_MinSendRotateOffset = 10.0f;
    // 旋转校正的时间间隔
    private static float S_MinCheckSendRotateSecs = 1.0f;
}
