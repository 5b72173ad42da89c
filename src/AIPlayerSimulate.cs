/*
 * Runs a player character whose actions come from simulator callbacks, the OnSim* methods, rather
 * than being decided locally. Awake marks it as a Player and caches its move agent and weapon
 * manager. OnBorn builds weapons, skills, hit points and speed from ConfigData, then enters Idle.
 * Moves go through the shared _moveInfo: bunker routes, navmesh paths and direct placement all end
 * in OnMoveEnd, which snaps the character to the bunker and hides it. Incoming shot and skill
 * messages are turned into damage on the bots they hit, looked up by unit id.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using DG.Tweening;
using Ixvovik;
using Ixvovik.Protocol;
using UnityEngine;

public class AIPlayerSimulate : AIPlayerBase
{
    #region 生命周期
    protected override void Awake()
    {
        // _groupId is assigned before base.Awake, so any use of it inside the base Awake sees
        // Player.
        _groupId = GROUP_ID.Player;
        
        base.Awake();

        _moveAgent = GetComponent<PVEMoveAgent>();
        _weaponManager = GetComponentInChildren<PVEWeaponManager>();

        _moveAgent.Init(this);

        _playerEffect.Init(this);
    }

    private void InitWeapons()
    {
        // The first id becomes the master weapon. A second id is created too, but it is not made
        // master here.
        int[] ids = _acOwner.ConfigData.botWeaponIds;
        if (ids.Length >= 1)
        {
            _weaponManager.CreateWeapon(ids[0]);
            _weaponManager.EnableMaster();

        }
        if (ids.Length >= 2)
        {
            _weaponManager.CreateWeapon(ids[1]);
        }

        _weaponManager.SetWeaponAmmoFactor(2.0f);
    }

    /// <summary>
    /// 启用机器人
    /// </summary>
    /// <param name="isEnable"></param>
    public void Enable(bool isEnable)
    {
        // Init runs for both enable and disable; when enabling, the move agent, player effects and
        // animation agent are bound again.
        Init(GetComponent<ActionController>());
        enabled = isEnable;
        if (isEnable)
        {
            _acOwner._aiAgent = this;
            _moveAgent.Init(this);
            _playerEffect.Init(this);
            this.AniAgent = _acOwner._aniAgent;
        }
    }

    private void InitSkills()
    {
        // Loads each skill by id, writes its icon name back into the config entry and hands the
        // list to the weapon manager. Nothing is sent when skills is null.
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

    protected override void OnBorn()
    {
        // The weapon manager must be bound to the owner and its hand before weapons and skills are
        // created from config.
        _weaponManager.Init(_acOwner, _acOwner._hand);
        InitWeapons();
        InitSkills();
        
        _acOwner._defaultHitPoint = _acOwner.ConfigData.hp;
        // Hit points start from the config hp, which is also stored as the default, so Reborn
        // restores the same value.
        _acOwner._hitPoint.Init(0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);
        _moveInfo.MoveSpeed = _acOwner.ConfigData.speed;
        StateMech.SetNextState(AI_STATE.Idle, false);

        _acOwner.SelfUIAgent.SetName(_acOwner.ConfigData.name, string.Empty);
        _acOwner.SelfUIAgent.ShowPanel();
    }

    protected override void OnTaskEnter(AI_STATE state)
    {
        if (state != AI_STATE.Std)
        {
            // 执行任务的时候把坐立时候的朝向清除掉
            Quaternion rot = _acOwner.gameObject.transform.rotation;
            rot.x = 0.0f;
            rot.z = 0.0f;
            _acOwner.gameObject.transform.rotation = rot;
        }

        switch (state)
        {
            case AI_STATE.Move:
                // Only BUNKER moves use the blend animation; BUNKER_ROUTE and NAVMESH moves use
                // MoveUp. The move starts only after the animation is chosen.
                if (_moveInfo.type == PVEMoveAgent.MoveType.BUNKER)
                {
                    AniAgent.CrossFade("Base.Move.MoveBlend", 0.0f);
                }
                else
                {
                    AniAgent.CrossFade("Base.Move.MoveUp", 0.0f);
                }
                _moveAgent.StartMove(_moveInfo);
                break;
            case AI_STATE.Hiding:
                AniAgent.CrossFade("Hide.Crouch", 0.1f);
                // Hiding faces the bunker's own yaw.
                cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z);
                break;
            case AI_STATE.Std:
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);
                // Standing faces the opposite way to the bunker yaw. A yaw of 90 becomes -90, -90
                // becomes 90, and 0 becomes 180.
                if (_moveInfo.curBunker.PlayerYaw > 0.0f)
                {
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw - 180f, cachedTr.eulerAngles.z);
                }
                else
                {
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw + 180f, cachedTr.eulerAngles.z);
                }
                break;
        }
    }
    public override void OnDie(bool isSuicide = false)
    {
        // Any move is stopped with its callback before the state is set to Dead and locked; Reborn
        // unlocks it again.
        _moveAgent.StopMove(true);
        _stateMech.SetNextState(AI_STATE.Dead, false);
        _stateMech.LockState = true;

        AniAgent.CrossFade("Base.Death", 0.1f);
    }

    public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null
        , bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0.0f, bool needLockBlood = false)
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }
        
        // The god flag works as invincibility; with the dead check and the host check, it drops
        // the hit before any damage is calculated.
        if (god)
        {
            return;
        }

        if (!GVEManager.Instance.IsRoomHost)
        {
            return;
        }

        // 仅房主处理自己的假人的受击掉血逻辑
        damage *= 10000.0f / (10000.0f + _acOwner.ConfigData.armor);
        // The armor reduction is 10000 / (10000 + armor); an armor of 10000 halves 60 damage to
        // 30. Only the sync message is sent, and local hit points are unchanged.
        _acOwner.gveActionSender.SendPlayerHealthSync((int)_acOwner._hitPoint.Value, -(int)damage);
    }

    public void Suicide()
    {
        _acOwner._hitPoint.Value = 0;
        OnDie(false);
    }

    public override bool OnMoveEnd()
    {
        StateMech.SetNextState(AI_STATE.Hiding, false);
        // Arriving faces the bunker yaw and then applies the bunker, which takes the current
        // bunker from _moveInfo.
        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z);
        ApplyBunker(_moveInfo.curBunker);
        return true;
    }
    #endregion

    #region 与AI模拟器交互
    public override void Flip(bool flip)
    {
        _acOwner._aniAgent.Flip(flip);
    }

    // 进入初始的掩体
    public override void GotoBunker0(Bunker bunker)
    {
        // Sets the bunker before teleporting to its cover position, because OnMoveEnd reads
        // _moveInfo.curBunker.
        _moveInfo.curBunker = bunker;
        cachedTr.position = bunker.GetCoverPosition();
        OnMoveEnd();
    }

    public override void FindPathToPos(Vector3 dest, Bunker appliedBunker)
    {
        // The destination is stored before the Move state is requested, because entering Move
        // hands _moveInfo to StartMove. The given bunker is applied after the request.
        _moveInfo.destPos = dest;
        _moveInfo.type = PVEMoveAgent.MoveType.NAVMESH;
        StateMech.SetNextState(AI_STATE.Move, true);
        ApplyBunker(appliedBunker);
    }

    public override void Reborn()
    {
        // Respawning sends the character back into its current bunker and plays the reborn and
        // invisible effects. It then resets the ragdoll and animation, unlocks the state, restores
        // full hit points and grants 5 s of invincibility.
        GotoBunker0(CurrentBunker);
        _playerEffect.PlayReborn();
        _playerEffect.PlayInvisible();

        _acOwner._ragdollAgent.ResetRagdoll();
        _acOwner._aniAgent.Reable();

        _stateMech.LockState = false;
        _stateMech.SetNextState(AI_STATE.Hiding, false);
        _acOwner._hitPoint.Init(0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);
        
        // 设置无敌时间
        _acOwner.SetInvincible(true, 5f);
    }

    public void OnSimCrouch()
    {
        _stateMech.SetNextState(AI_STATE.Hiding, false);
    }

    public void OnSimStand()
    {
        _stateMech.SetNextState(AI_STATE.Std, false);
    }

    public void OnSimReloadStart()
    {
        AniAgent.CrossFade("Layer1.Reload", 0.1f);
        // A simulated reload sends the character into cover unless it is moving.
        if (_stateMech.CurrentState != AI_STATE.Move)
        {
            _stateMech.SetNextState(AI_STATE.Hiding, false);
        }
    }

    public void OnSimReloadOver()
    {
        AniAgent.CrossFade("Layer1.None", 0.1f);
    }
    public void OnSimGoLeftBunker()
    {
        // Ignored when there is no left neighbour. Otherwise the route is copied from the bunker
        // being left before curBunker switches to the neighbour.
        if (_moveInfo.curBunker._leftBunker == null)
        {
            return;
        }
        _moveAgent.StopMove(false);
        _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
        _moveInfo.wayPoints = new List<WayPoint>(_moveInfo.curBunker._leftBunkerRoute.PathWayPoints);
        _moveInfo.curBunker = _moveInfo.curBunker._leftBunker;
        _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_ROUTE;
        StateMech.SetNextState(AI_STATE.Move, true);
    }

    public void OnSimGoRightBunker()
    {
        // Mirrors the left move using the right neighbour and its route; it returns early when no
        // right neighbour exists.
        if (_moveInfo.curBunker._rightBunker == null)
        {
            return;
        }
        _moveAgent.StopMove(false);
        _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
        _moveInfo.wayPoints = new List<WayPoint>(_moveInfo.curBunker._rightBunkerRoute.PathWayPoints);
        _moveInfo.curBunker = _moveInfo.curBunker._rightBunker;
        _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_ROUTE;
        StateMech.SetNextState(AI_STATE.Move, true);
    }

    public void OnSimUseSkillToTarget(int skillId, GameObject target)
    {
        _weaponManager.UseSkillById(skillId, target);
    }

    public void OnSimUseSkillToPos(int skillId, Vector3 pos)
    {
        _weaponManager.UseSkillById(skillId, pos, 0);
    }

    public void OnSimSkillFireDmg(GVEPlayerSkillFire msg)
    {
        MatchSkillData data = null;
        // Only entries with a positive hitNetID are applied. The damage goes to the matching bot
        // when that bot's agent is a NetAIAgent, with a null attacker and the entry's finalValue.
        for (int i = 0; i < msg.skillDatas.Count; i++)
        {
            data = msg.skillDatas[i];
            if (data.hitNetID > 0)
            {
                ActionController bot = GVEBotManager.Instance.GetBotByUnitId(data.hitNetID);
                if (bot != null)
                {
                    NetAIAgent nai = bot.AIAgent as NetAIAgent;
                    if (nai != null)
                    {
                        nai.OnHitFromNet(null, data.finalValue);
                    }
                }
            }
        }
    }

    public void OnSimShootMsg(GVEPlayerSendShoot msg)
    {
        MatchShotData shotData = null;
        // Loops over msg.count entries and forwards each positive hitNetID's finalDamage to that
        // bot. The master weapon's simulated fire starts only after all the damage has been
        // applied.
        for (int i = 0; i < msg.count; i++)
        {
            shotData = msg.shootDatas[i];
            if (shotData.hitNetID > 0)
            {
                ActionController bot = GVEBotManager.Instance.GetBotByUnitId(shotData.hitNetID);
                if (bot != null)
                {
                    NetAIAgent nai = bot.AIAgent as NetAIAgent;
                    if (nai != null)
                    {
                        nai.OnHitFromNet(null, shotData.finalDamage);
                    }
                }
            }
        }
        _weaponManager.MasterWeapon.StartSimFireGvE(msg);
    }

    public void OnSimStopMove(bool needCallback = true)
    {
        _moveAgent.StopMove(needCallback);
    }

    public void OnSimRotate(float angleY, int rotateNow)
    {
        // The yaw in degrees is turned into a forward vector; 90 gives (1, 0, 0). Only a rotateNow
        // value of 1 requests an immediate turn.
        Vector3 forward = Quaternion.AngleAxis(angleY, Vector3.up) * Vector3.forward;
        _moveAgent.RotateTo(forward, rotateNow == 1);
    }
    #endregion

    public override Bunker CurrentBunker
    {
        get
        {
            // Reads the same bunker that _moveInfo holds and that all the bunker moves update.
            return _moveInfo.curBunker;
        }
    }
}
