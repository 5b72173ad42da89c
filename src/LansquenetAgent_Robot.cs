/*
 * Runs a robot variant of MercenaryAgent that plays fixed "Base.*" animations per AI state and
 * ignores crits and strikes when hit. On death it disables itself and revives after 10 seconds,
 * freeing every reserved attack position. Its timers are an assault check set to repeat every 11 s
 * but disabled, and a cycle-skill timer whose ticks arm a 10 s repeating Taunt timer aimed at the
 * local player.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Ixvovik;

// Lansquenet机器人的AI
public class LansquenetAgent_Robot : MercenaryAgent
{
    public override void InitBot()
    {
        base.InitBot();
        
        // 初始化AI参数
        BotAIConfig _botAIConfig = new BotAIConfig();
        _botAIConfig.fSeekAttackBunkerInterval = (float)(SeekAttackBunkerInterval);
        _aiHelper = new HAIConfigHelper();
        _aiHelper.aiConfig = _botAIConfig;
    }
    
    protected override void InitWeapons()
    {
        base.InitWeapons();       
    }
    
    /// <summary>
    /// Builds a new array of TotalCount timers here instead of calling the base version.
    /// </summary>
    protected override void InitEventTimers()
    {
        // ai计时器，BotTimer枚举定义了元素个数，ai使用的计时器序号必须小于它
        _evtTimers = new HEventTimer[(int)BotTimer.TotalCount];
        for (int i = 0; i < _evtTimers.Length; ++i)
        {
            _evtTimers[i] = new HEventTimer();
        }

        _evtTimers[(int)BotTimer.CheckForAssault].onTimeOver += OnTimerOver_Assault;
        _evtTimers[(int)BotTimer.CheckForAssault].ScheduleAfterDelay(0, 11f, true);
        _evtTimers[(int)BotTimer.CheckForAssault].Enable(false);
        
        _evtTimers[(int)BotTimer.ForceAttack].Enable(false);
        _evtTimers[(int)BotTimer.CycleUseSkill].Reset();
        // Reads the interval from the _botAIConfig field, not from the local config built in
        // InitBot.
        _evtTimers[(int)BotTimer.CycleUseSkill].ScheduleAfterDelay(0, _botAIConfig.fCycleUseSkillInterval, true);
        _evtTimers[(int)BotTimer.CycleUseSkill].Enable();
        _evtTimers[(int)BotTimer.CycleUseSkill].Restart();
        _evtTimers[(int)BotTimer.CycleUseSkill].onTimeOver += OnCycleUseSkill;
        
    }

    /// <summary>
    /// Each cycle tick resets and restarts the Taunt timer with a 10 s repeat and targets the local
    /// player.
    /// </summary>
    private void OnCycleUseSkill()
    {
        _evtTimers[(int) BotTimer.Taunt].Reset();
        _evtTimers[(int) BotTimer.Taunt].ScheduleAfterDelay(0, 10f, true);
        _evtTimers[(int) BotTimer.Taunt].Enable();
        _evtTimers[(int) BotTimer.Taunt].Restart();
        _evtTimers[(int) BotTimer.Taunt].Target = ActorManager.Instance.LocalPlayer;
    }
    
    protected override void OnTaskEnter(AI_STATE state)
    {
        if (state == AI_STATE.Move)
        {
            AniAgent.CrossFade("Base.Move.Default", 0.1f);
        }
        else if (state == AI_STATE.Firing || state == AI_STATE.Aim)
        {
            AniAgent.needUpdateRotation = true;
            AniAgent.CrossFade("Base.Shot.Default", 0.1f);
        }
        else if (state == AI_STATE.Idle)
        {
            AniAgent.CrossFade("Base.Idle.Default", 0.1f);
        }
        else if (state == AI_STATE.Hiding)
        {
            AniAgent.CrossFade("Base.Hide.None", 0.1f);
        }
        else if (state == AI_STATE.Dead)
        {
            OnDie();
        }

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

    protected override void Update()
    {
        base.Update();

    }
    
    /// <summary>
    /// Forwards the hit with isCrit false, no strike, zero addStrike and no blood lock, whatever
    /// the caller passed.
    /// </summary>
    public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir,
                               Ixvovik.BodyType type, GameObject hitPart,
                               bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0, bool needLockBlood = false)
    {
                    // strick可用来实现快速缓动效果
        base.OnHit(attack, damage, hitPoint, hitDir, type, hitPart, false/*isCrit*/, StrikeType.None, 0, false/*needLockBlood*/);
    }
    
    
    /// <summary>
    /// base.OnDie is not called; nav mesh and AI are turned off, the death animation plays, and
    /// Reborn is invoked by name after 10 seconds.
    /// </summary>
    public override void OnDie(bool isSuicide = false)
    {
        _botMoveAgent.DisableNavMesh();
        DisableAI();        
        AniAgent.CrossFade("Base.Dead.Default", 0.1f);
        Invoke("Reborn", 10f);
    }
    
    /// <summary>
    /// Clears WillBeUsed on every attack position in every spawnPos set, so the revived robot can
    /// claim them again, then turns nav mesh and AI back on. Each position object must carry an
    /// AIAttackPosition.
    /// </summary>
    public override void Reborn()
    {
        base.Reborn();
        // 重置据点的状态
        for (int i = 0; i < spawnPos.attackPositionSets.Length; i++)
        {
            AttackPositionSet pAPS = spawnPos.attackPositionSets[i];
            for(int j=0; j<pAPS.attackPositions.Length; ++j)
            {
                GameObject aGo = pAPS.attackPositions[j];
                AIAttackPosition AIAttackPosition = aGo.GetComponent<AIAttackPosition>();
                _isEnterMoveStart = false;
                if(AIAttackPosition.WillBeUsed == true)
                {
                    AIAttackPosition.WillBeUsed = false;                    
                }
            }
        }

        _botMoveAgent.EnableNavMesh();
        EnableAI();
    }

    public override object[] OnUnitDead(bool hasCallBack, params object[] options)
    {
        return base.OnUnitDead(hasCallBack, options);
    }

    /// <summary>
    /// Every shot replays the rifle animation; the ammo counts are not used.
    /// </summary>
    public override void OnFireAmmo(int cur, int total)
    {
        AniAgent.CrossFade("Base.Shot.Rifle", 0.1f);
    }
}
