/*
 * Runs one squad member's AI on top of AIBehaviorAgent. Setup reads the owner's ConfigData to set
 * hurt and crouch limits, the master weapon, an optional pooled squad skill and the weapon skills.
 * After birth it listens on the EventDispatcher for attack start, attack stop and unit death, so
 * it can track which pawns attack the local player and which pawn the player is shooting. Update
 * publishes that count and drops a dead player target. Outside commands (move, teleport, attack,
 * idle, weapon or skill switch) either write the behavior tree's "MoveToAttackPos" variable or
 * schedule event timers. OnBorn attaches the handlers and OnDie detaches them, so the two must
 * stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using Ixvovik;

public class LansquenetAgent : AIBehaviorAgent
{
   /// <summary>
   /// Values are used as keys into _btGroups; Restart looks up the Default tree by this value in
   /// award stages.
   /// </summary>
   public enum LansBehaviorType
   {
       Default = 0,        
       Award,
   }
   
    /// <summary>
    /// Narrows the in-range pawns in SeekEnemy; it is not created here and is dereferenced there,
    /// so it must be assigned before the first search.
    /// </summary>
    [HideInInspector]
    public SearchUnitFilter searchFilter;
    
    // 用于读表查询AI配置信息
    public int aiParamKey;
    
    /// <summary>
    /// A snapshot of attackPlayerBots.Count, refreshed in Update only while the current behavior
    /// tree is enabled.
    /// </summary>
    [HideInInspector]
    public int attackPlayerCount;
    
    [HideInInspector]
    public bool isInFocusAttackState;
        
    #region  private/protected field
    
    public float defaultTauntValue = 15.0f;   // 嘲讽值
    
    /// <summary>
    /// InitBot overwrites this from ConfigData, so the inspector value only holds until then.
    /// </summary>
    public float crouchWhenMaxHurt = 40.0f;   // 超过此掉血量就躲藏
    
    // 搜敌范围
    public float searchRange = 10.0f;
    
    // 锁定目标的时间间隔
    public float lockTarget = 3.0f;
    
    // 存储buff, npc的所有可以占领的工事点
    private List<GameObject> attackPositionArray = new List<GameObject>();
  
    // 受到的当前总伤害
    protected float curTotalHurt = 0f;
    
    // 攻击玩家的bots.
    protected List<Pawn> attackPlayerBots = new List<Pawn>();

    /// <summary>
    /// Set when the local player starts attacking any pawn other than this agent's owner; cleared
    /// in Update when that pawn dies and in OnUnitDead.
    /// </summary>
    protected Pawn playerAttackPawn;
    /// <summary>
    /// Assigned only by InitLansSkills when the configured skill has can_cast == 1; otherwise it
    /// stays null.
    /// </summary>
    protected LansSkill mainSkill;
    /// <summary>
    /// Carries the destination from TransferToAttackPos to the delayed DoTransfer call.
    /// </summary>
    private LansquenetPoint transferAp = null;
    #endregion
   
    private float avoidSkill = 0;    // lansquenet行为树中必有项
    
    private int useMedicineTimes = 0;   // lans己方使用回血药剂的次数
    /// <summary>
    /// Time.time of the last accepted switch. Because it starts at 0, OnWeaponChange refuses every
    /// call until Time.time reaches 45.
    /// </summary>
    private float lastUseWeaponSkillTime = 0;

    public int lansIdInGame;
    public int isFriend = 0;

    public Pawn PlayerAttackPawn
    {
        set { playerAttackPawn = value; }
        get { return playerAttackPawn; }
    }
    
    /// <summary>
    /// The group id is set before base.Awake so any base setup that reads _groupId already sees
    /// Lansquenet.
    /// </summary>
    protected override void Awake()
    {
        _groupId = GROUP_ID.Lansquenet;
        base.Awake();
                   
    }
    
    #region 属性
    public LansquenetManager manager { get; set; }
   
    // 在切换据点的状态
    public bool IsInSwitchBunker()
    {
        // The agent counts as switching bunker exactly while its state machine is in Move.
        if (_stateMech.CurrentState == AI_STATE.Move)
        {
            return true;
        }
        
        return false;
    }

    public List<GameObject> AttackPositionArray
    {
        get { return attackPositionArray; }
        set { attackPositionArray = value; }
    }

    public float AvoidSkill
    {
        get
        {
            return avoidSkill;
        }
        set
        {
            avoidSkill = value;
        }
    }

    public int UseMedicineTimes
    {
        get
        {
            return useMedicineTimes;
        }
        set
        {
            useMedicineTimes = value;
        }
    }

    public int LansIdInGame
    {
        get
        {
            return lansIdInGame;
        }
        set
        {
            lansIdInGame = value;
        }
    }
    #endregion

    /// <summary>
    /// Runs the base setup first and then overwrites values from the owner's ConfigData. Min and
    /// max crouch time both get aiCrouchDuration, so every crouch lasts the same time, and the
    /// accumulated hurt restarts at zero.
    /// </summary>
    public override void InitBot()
    {
        base.InitBot();
        curTotalHurt = 0;
        crouchWhenMaxHurt = _acOwner.ConfigData.crouchWhenMaxHurt;
        _botAIConfig.fCrouchTimeMax = _acOwner.ConfigData.aiCrouchDuration;
        _botAIConfig.fCrouchTimeMin = _acOwner.ConfigData.aiCrouchDuration;
        AvoidSkill = _acOwner.ConfigData.skillAvoid;
    }

    /// <summary>
    /// Setup order is master weapon, buff manager, squad skill, weapon skills. If the first
    /// playerWeapons entry is null or the array is empty, there is no master weapon, but the later
    /// steps still run.
    /// </summary>
    protected override void InitWeapons()
    {
        //Lans should has the first weapon data (if not, may has error)
        WeaponData[] plWpData = _acOwner.ConfigData.playerWeapons;
				
        if (plWpData.Length >= 1 && plWpData[0] != null)
        {
            _weaponManager.CreateWeaponByDetail(plWpData[0]);
            _weaponManager.EnableMaster();
            // aiHitPercent is a float truncated toward zero, e.g. 72.9 becomes 72.
            _weaponManager.MasterWeapon.SetBotHitPercent((int)(_acOwner.ConfigData.aiHitPercent));
            _weaponManager.MasterWeapon.SetReloadSpeedFactor(_acOwner.ConfigData.reloadSpeedFactor);
        }
        
        if (buffManager != null)
        {
            buffManager.Init(_acOwner);
        }
		
		InitLansSkills();
        
        InitWeaponSkill(_acOwner.ConfigData, this);
    }
    
    /// <summary>
    /// Collects the skillbase of every entry and passes them to the weapon manager, together with
    /// the first entry as skin data and the config's propStrength and propCdFactor. Only the first
    /// entry is checked for null, so later entries must be non-null.
    /// </summary>
    private void InitWeaponSkill(ActorData actorData, LansquenetAgent agent)
    {
        WeaponSkillData[] skillDatas = actorData.weaponSkillData;

        if (skillDatas == null || skillDatas.Length == 0 || skillDatas[0] == null)
        {
            return;
        }
        
        if (skillDatas[0].skillbase == null) 
            return;
        
        // 2 weapons
        List<SkillBase> skillbases = new List<SkillBase>();

        for (int i = 0; i < skillDatas.Length; i++ )
        {
            skillbases.Add(skillDatas[i].skillbase);
        }
        
        // 皮肤相关的数据
        WeaponData skinData = null;
        // A WeaponSkillData is assigned to a WeaponData variable, so the first skill entry doubles
        // as the skin source.
        skinData = skillDatas[0];
        agent._weaponManager.InitWeaponSkill(skillbases, skinData, agent.AcOwner.ConfigData.propStrength, agent.AcOwner.ConfigData.propCdFactor);
    }
	
	/// <summary>
	/// Spawns the pooled prefab "Prefabs/Skill/LansSkill_{skill_id}" (skill_id 5 gives LansSkill_5)
	/// and parents it under the weapon manager. The prefab must carry a LansSkill component, which
	/// is initialised with this agent.
	/// </summary>
	protected virtual void InitLansSkills()
	{        
        // 只有一个主小队技能
        LansquenetSkill lansSkillInfo = _acOwner.ConfigData.lansSkill;
        
        if (lansSkillInfo != null && lansSkillInfo.can_cast == 1)
        {
            GameObject lansSkillObj = PoolUtils.Spawn(string.Format("Prefabs/Skill/LansSkill_{0}", lansSkillInfo.skill_id), EPoolType.Unit);
            lansSkillObj.transform.SetParent(_weaponManager.gameObject.transform);
            mainSkill = lansSkillObj.GetComponent<LansSkill>();
            mainSkill.Init(this, lansSkillInfo);
        }
	}
   
    /// <summary>
    /// Runs after the base timer setup, so these three timers stay switched off for this agent.
    /// </summary>
    protected override void InitEventTimers() 
    {
        base.InitEventTimers();
        _evtTimers[(int)BotTimer.ForceAttack].Enable(false);
        _evtTimers[(int)BotTimer.CycleUseSkill].Enable(false);
        _evtTimers[(int)BotTimer.CheckForAssault].Enable(false);
    }
    
    /// <summary>
    /// Called from OnBorn; DetachEvent removes the same keys and delegates in OnDie.
    /// </summary>
    protected override void AttachEvent()
    {
        EventDispatcher.RegEvent(EventKeys.OnAttackStart.ToString(), OnAttackStartEvent);
        EventDispatcher.RegEvent(EventKeys.OnAttackStop.ToString(), OnAttackStopEvent);
        EventDispatcher.RegEvent(EventKeys.OnUnitDead.ToString(), OnUnitDead);
    }

    protected override void DetachEvent()
    {
        EventDispatcher.UnRegEvent(EventKeys.OnAttackStart.ToString(), OnAttackStartEvent);
        EventDispatcher.UnRegEvent(EventKeys.OnAttackStop.ToString(), OnAttackStopEvent);
        EventDispatcher.UnRegEvent(EventKeys.OnUnitDead.ToString(), OnUnitDead);
    }
    
    /// <summary>
    /// Dead agents are skipped. In a challenge award stage the Default tree is made current before
    /// base.Restart; if no Default tree exists, nothing restarts. Every other case restarts the
    /// current tree.
    /// </summary>
    public override void Restart()
    {
        if(!AcOwner.IsAlived) 
            return;

        if (GlobalMiscData.Instance.isChallengeGame() && ChallengeManager.Instance.CurrentStageType == StageType.Award)
        {
            if (_btGroups.ContainsKey((int)LansBehaviorType.Default))
            {
                _curBt = _btGroups[(int)LansBehaviorType.Default];
                Assert.Be(_curBt != null, "the bot not have one ai behavior tree");            
                base.Restart(); //先执行基类的restart, BehaviorTree需初始化
            }
        }
        else
        {
            base.Restart();
        }
    }
    
    protected override void Update()
    {
        base.Update();

        // When the tree is missing or disabled, attackPlayerCount and playerAttackPawn are not
        // refreshed.
        if (_curBt == null || !_curBt.enabled)
        {
            return;
        }

        // 统计下面这个人员的数量
        attackPlayerCount = attackPlayerBots.Count;

        // 处理主角攻击的怪物被主角杀死了
        if (playerAttackPawn != null && playerAttackPawn.IsAlived == false)
        {
            playerAttackPawn = null;
        }
    }

    /// <summary>
    /// Picks animation or pose per state. Firing enables rotation updates, which OnTaskQuit
    /// disables, and chooses a shooting pose from the bunker's hide pose and the target's side. The
    /// last argument is true only in SingleTeamPVE.
    /// </summary>
    protected override void OnTaskEnter(AI_STATE state)
    {
        if (state == AI_STATE.Move)
        {
            AniAgent.CrossFade("Move.Default", 0.1f);
        }
        else if (state == AI_STATE.Firing)
        {
            AniAgent.needUpdateRotation = true;
            
            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.SingleTeamPVE)
            {
                // Returning here also skips the sniper laser update below.
                if (_curAtkBunker == null || Target == null)
                {
                    return;
                }

                ChooseShootingPose(_curAtkBunker.hidePoseType, IsTargetInRight(Target.gameObject, _curAtkBunker), true);
            }
            else
            {
                if (_curAtkBunker == null || Target == null)
                {
                    return;
                }

                ChooseShootingPose(_curAtkBunker.hidePoseType, IsTargetInRight(Target.gameObject, _curAtkBunker), false);
            }
        }
        else if (state == AI_STATE.Idle)
        {
        }
        else if (state == AI_STATE.Hiding)
        {
            Hide();
        }
        else if (state == AI_STATE.Dead)
        {
            OnDie();
        }
        
        // Only Aim and Firing show the sniper laser; every other state hides it.
        if(_weaponManager.MasterWeapon && _weaponManager.MasterWeapon.IsSnipeGun())
        {
            Weapon_Snipe snipe = _weaponManager.MasterWeapon as Weapon_Snipe;
            if(state == AI_STATE.Aim || state == AI_STATE.Firing)
            {
                snipe.setLaserRayVisible(true);
            }
            else
            {
                snipe.setLaserRayVisible(false);
            }

        }
    }

    protected override void OnTaskQuit(AI_STATE state)
    {
        if (state == AI_STATE.Firing || state == AI_STATE.Aim)
        {
            AniAgent.needUpdateRotation = false;
        }
    }

    /// <summary>
    /// Reads the forced-crouch flag from the current level when one exists, then starts listening
    /// to attack and death events.
    /// </summary>
    protected override void OnBorn()
    {
        base.OnBorn();
        TaskLevel task = PVEGameManager.Instance.gameLevel;

        if (task != null)
        {
            isForceCrouch = task._forceLansquenetCrouch;
        }

        AttachEvent();
    }

    /// <summary>
    /// Detaches events before base.OnDie, so the dead agent stops tracking attackers. On the two
    /// listed levels the member is rebuilt through the local player's squad manager, except ids
    /// 1227 and 1229. Its ActorData is reset in lansDatas, then reborn, entered into the scene and
    /// given a position, all with RebornInBattle.
    /// </summary>
    public override void OnDie(bool isSuicide = false)
    {
        // 取消绑定所有事件
        DetachEvent();
        
        base.OnDie(isSuicide);

        // 秘密情报2配置论队重生逻辑
        if (Application.loadedLevelName == "Bra05" || Application.loadedLevelName == GameRoot.TUTORIAL_03)
        {
            AIPlayer aiPlayer = Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent as AIPlayer;

            // Virginia source与Virginia edge不配置重生逻辑
            if(lansIdInGame==1227 || lansIdInGame == 1229)
            {
                return;
            }

            LansquenetCaculator.resetRebornData(aiPlayer.AcOwner.ConfigData.lansDatas, lansIdInGame);
            aiPlayer._lansquenetMng.rebornLans(aiPlayer.AcOwner.ConfigData.lansDatas, lansIdInGame);
            aiPlayer._lansquenetMng.OrderLansquenetEnterScene(LansquenetManager.LansBorn.RebornInBattle,lansIdInGame);
            aiPlayer._lansquenetMng.OrderLansquenetGetPosition(LansquenetManager.LansBorn.RebornInBattle,lansIdInGame);
        }
    }
    
    /// <summary>
    /// Reports this component's instance id and the squad skill's cooldown to the UI indicator, so
    /// mainSkill must have been created.
    /// </summary>
    public virtual void OnSkillUse()
    {
        PVEUIManager.Instance.indicator.OnTeamMemUseSkill(GetInstanceID(), mainSkill.CD);
    }
   
    #region 事件处理函数

    /// <summary>
    /// options[0] is the attacker and options[1] is the target. An attacker of the local player is
    /// added once to attackPlayerBots. An attack by the local player on any pawn but this owner
    /// records that pawn. Fewer than two options are ignored, and the result is always null.
    /// </summary>
    public object[] OnAttackStartEvent(bool hasCallBack, params object[] options)
    {
        if (options.Length < 2)
        {
            return null;
        }

        Pawn attacker = options[0] as Pawn;
        Pawn attackTarget = options[1] as Pawn;

        if (attacker != null && attackTarget != null)
        {
            if (_localPlayer.AcOwner == attackTarget)
            {
                if (!attackPlayerBots.Contains(attacker))
                {
                    attackPlayerBots.Add(attacker);
                }
            }
            
            if(attacker == _localPlayer.AcOwner  && attackTarget != _acOwner)
            {
                playerAttackPawn = attackTarget;
            }
        }

        return null;
    }

    // 留给子类LansquenetBOTAgent使用
    public virtual object[] OnUnitDead(bool hasCallBack, params object[] options)
    {
        // 移除可攻击玩家Bot的死亡者
        if (options != null && options.Length > 0)
        {
            // Remove is a no-op for a pawn not in the list; the target field is cleared only if
            // that pawn was the player's target.
            Pawn deadBot = options[0] as Pawn;
            attackPlayerBots.Remove(deadBot);
            if(deadBot == playerAttackPawn)
            {
                playerAttackPawn = null;
            }
        }

        return null;
    }

    /// <summary>
    /// An attacker leaves attackPlayerBots whatever it was shooting; stop events from the local
    /// player are ignored.
    /// </summary>
    public object[] OnAttackStopEvent(bool hasCallBack, params object[] options)
    {
        if (options.Length < 2)
        {
            return null;
        }

        Pawn attacker = options[0] as Pawn;
        Pawn attackTarget = options[1] as Pawn;

        if (attacker != null && attackTarget != null && attacker != _localPlayer.AcOwner)
        {
                attackPlayerBots.Remove(attacker);
        }

        return null;
    }
    #endregion
    
    #region Service
    
    /// <summary>
    /// One pass over Pawn.AlivedPawns records the nearest living pawn and collects those within
    /// searchRange by squared distance. With range 10 the limit is 100, so a pawn 8 away (64)
    /// qualifies and one 12 away (144) can only win as nearest. searchFilter then picks candidates
    /// and one is chosen at random. With no candidates the nearest pawn is returned at any
    /// distance, and null only when no pawn is alive.
    /// </summary>
    public override HObject SeekEnemy()
    {
        // 先盲搜敌人
        float sqrAlertRange = searchRange * searchRange;
        // The start value is 99999, so a pawn farther than about 316 units (√99999) is never
        // recorded as nearest.
        float sqrNearestDistance = 99999f;
        int nearestIndex = -1;
 
        List<Pawn> potentialTargets = new List<Pawn>(); // 第一次筛选范围的玩家
        
        for (int i = 0; i < Pawn.AlivedPawns.Count; ++i )
        {
            if (Pawn.AlivedPawns[i] != null && Pawn.AlivedPawns[i].IsAlived)
            {
                float dist = (transform.position - Pawn.AlivedPawns[i].cachedTr.position).sqrMagnitude;
                
                if (dist < sqrNearestDistance)
                {
                    sqrNearestDistance = dist;
                    nearestIndex = i;
                }

                if (dist < sqrAlertRange)
                {
                    potentialTargets.Add(Pawn.AlivedPawns[i]);
                }
            }
        }
        
        // 然后根据优先级判断
        List<Pawn> TargetCandidates = searchFilter.FilterUnits(potentialTargets);

        if (TargetCandidates.Count > 0)
        {
            // The integer Random.Range excludes its upper bound, so the index always falls in
            // 0..Count-1.
            return TargetCandidates[UnityEngine.Random.Range(0, TargetCandidates.Count)];
        }

        // 如果三个AI可以选择区域没有敌人，则选择最近的敌人
        if (nearestIndex != -1)
        {
            return Pawn.AlivedPawns[nearestIndex];
        }
        
        return null;
    }
    
    #endregion
	
    /// <summary>移动到攻击的士兵来移动到的位置</summary>
    public void MoveToAttackPos(GameObject ap)
    {
        // Writes only when the tree declares "MoveToAttackPos" as a SharedGameObject, and sets it
        // both through the variable and through SetVariableValue.
        SharedGameObject sgo = _curBt.GetVariable("MoveToAttackPos") as SharedGameObject;
        if (sgo != null)
        {
            sgo.Value = ap;
            _curBt.SetVariableValue("MoveToAttackPos", ap);
        }
    }

    /// <summary>
    /// Uses the same tree variable name as MoveToAttackPos and GetSharedVariable.
    /// </summary>
    public void SetSharedVariable(SharedGameObject position)
    {
        _curBt.SetVariableValue("MoveToAttackPos", position.Value);
    }
    
    public SharedGameObject GetSharedVariable()
    {
        return _curBt.GetVariable("MoveToAttackPos") as SharedGameObject;
    }

    /// <summary>小队瞬移</summary>
    public void TransferToAttackPos(LansquenetPoint ap)
    {
        // Writes the destination, disables the tree, marks the bunker as about to be occupied and
        // stores the point. It then schedules DoTransfer by name one second later, so the string
        // must match that method's name.
        if(ap == null || !AcOwner.IsAlived)
        {
            return;
        }

        _curBt.SetVariableValue("MoveToAttackPos", ap.gameObject);
        _curBt.DisableBehavior(false);        
        OnWillOccupyBunker(ap);
        
        transferAp = ap;
        
        Invoke("DoTransfer", 1.0f);
    }

    // 下达攻击某个敌人的指令
    public void IssuseAttackTarget(Pawn attackTarget)
    {
        // A null target is ignored; otherwise the target goes to the AssignAttackTask timer as its
        // payload instead of being acted on at once.
        if (attackTarget == null)
        {
            return;
        }

        // 把当前目标设定为那个攻击玩家的敌人
        _evtTimers[(int) BotTimer.AssignAttackTask].ScheduleAfterDelay(0, 10, false, attackTarget);
    }
    
    
    /// <summary> 下达命令原地坚守 </summary>
    public void IssueIdle()
    {
        // Same scheduling as IssuseAttackTarget, but on the ReturnIdle timer and with no payload.
        _evtTimers[(int) BotTimer.ReturnIdle].ScheduleAfterDelay(0, 10, false, null);       
    }

    // 固定行为瞬移，缓解部分警卫初始化时找不到据点问题
    private void DoTransfer()
    {
        // Reads the point stored by TransferToAttackPos, copies its position and rotation, and
        // finishes the move. It then re-enables the tree that TransferToAttackPos disabled.
        cachedTr.position = transferAp.transform.position;
        cachedTr.rotation = transferAp.transform.rotation;

        OnMoveEnd(transferAp);
		
        _curBt.EnableBehavior();        
    }
	
    /// <summary>切换武器</summary>
    public virtual bool SwichWeapon()
    {
        // Refuses while dead, mid-switch or in skill state; otherwise returns the weapon manager's
        // result.
        if (!_acOwner.IsAlived || _weaponManager.IsSwitchingWeapon() || _weaponManager.IsInSkillState())
        {
            return false;
        }
        
        return _weaponManager.SwitchWeapon();
    }
    
    public override void OnSwitchWeaponStart()
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }

        // The reload animation on the arm layer is the visible part of a weapon switch.
        AniAgent.CrossFade("Layer_Arm.Reload", 0.1f);
        
    }
   
    /// <summary>lans切技能，切换武器</summary>
    public void OnWeaponChange()
    {
        // 如果lans身上集气不足，不会变身
        if(!BattleUtil.checkEnergy(this))
        {
            return;
        }

        //45秒内不能切换武器或使用技能
        if((Time.time - lastUseWeaponSkillTime) < 45.0f)
        {
            return;
        }

        //切换技能时间
        lastUseWeaponSkillTime = Time.time;

        
        // A current state of exactly 1 becomes ToSkill and any other value becomes ToWeapon. The
        // timestamp is already set even if SwichWeapon then refuses; e.g. after an attempt at 100
        // s, the next is refused until 145 s.
        int checkitem = _weaponManager.WeaponChangeState;

        if (checkitem == 1)
        {
            _weaponManager.WeaponChangeState = ((int)WeaponChangeType.ToSkill);
        }
        else
        {
            _weaponManager.WeaponChangeState =  ((int)WeaponChangeType.ToWeapon);
        }
        
        SwichWeapon();
    }
    
    
        /// <summary>lans切技能，切换武器</summary>
    public void OrderSwitchSkillWeapon()
    {
        
        // 如果lans身上集气不足，不会变身
        if (!BattleUtil.checkEnergy(this))
        {
            return;
        }
        
        // There is no 45-second gate here, but the timestamp still delays the next OnWeaponChange.
        // A state already at ToSkill returns without switching.
        lastUseWeaponSkillTime = Time.time;
        int checkitem = _weaponManager.WeaponChangeState;

        if (checkitem == ((int)WeaponChangeType.ToSkill))
        {
            return;

        }
        else
        {
            _weaponManager.WeaponChangeState = ((int)WeaponChangeType.ToSkill);
        }   
        SwichWeapon();
    }
    
    /// <summary>
    /// In ToWeapon state the master weapon stops. Otherwise, if the last item was one of the three
    /// lightning types, the first weapon skill is cancelled and the matching skill weapon is
    /// stopped. Any other state does nothing.
    /// </summary>
    public override void StopFire()
    {
        
        if (_weaponManager.WeaponChangeState == ((int)WeaponChangeType.ToWeapon))
        {
            _weaponManager.MasterWeapon.StopFire(false);
            
        }else if(_weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.LightLightning ||
            _weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.FireLightning||
            _weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.IceLightning)
        {
            // Only index 0 is checked; if it is not a Lightning, nothing is stopped.
            Lightning lightning = _weaponManager.WeaponSkills[0] as Lightning;
            if (lightning != null)
            {
                lightning.Cancel();
                if (_weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.LightLightning)
                {
                    _weaponManager.StopWeaponSkill((int)(SKILLWEAPONS.ELECTRICITYLASER));
                }else if(_weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.FireLightning)
                {
                    _weaponManager.StopWeaponSkill((int)(SKILLWEAPONS.FLAMELASER));
                }else if(_weaponManager.LastItemType == PVEWeaponManager.ItemWeaponType.IceLightning)
                {
                    _weaponManager.StopWeaponSkill((int)(SKILLWEAPONS.ICELASER));
                }
            }
            
        }
        
         
    }
}
