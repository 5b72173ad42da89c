/*
 * Runs an offline bot opponent in a PvP match. It picks a difficulty config, spawns at a bunker,
 * and starts its Behavior Designer tree only after both its own birth and the "PvpStart" event
 * have happened. It then moves one bunker at a time to a neighbouring bunker. Network
 * notifications arrive through OnMessage and are applied locally as shot damage, deaths, medkit
 * use and skill hits. Each frame Update advances a timed rotation, keeps aiming at the current
 * target while firing, and raises health-band events through OnPlayerEvent. Queries such as
 * GetTargetEnemy, SeekBunker and SeekPickupInRange choose targets, cover and pickups. Grenade and
 * rocket use is rate-limited while the target is low on health.
 */
using UnityEngine;
using System;
using BehaviorDesigner.Runtime;
using Ixvovik;
using Ixvovik.Protocol;

public class AIOffline : AIBehaviorAgent
{
    public enum AnimationName
    {
        hero_Idle_loop,
        hero_MovUp_loop,
        hero_MovBend_loop,
        hero_DownIdle_loop,
        hero_Roll,
        hero_Aid_loop,
        hero_RifleShot,
        hero_GrePre,
        hero_GreThrow,
        hero_ReloadDown_loop,
        hero_GunChangeDown,
        hero_Win,
        hero_Dead,
    }
    /// <summary>
    /// Difficulty row loaded in CopyData. Its values feed the behavior config, the health
    /// thresholds, weapon accuracy and the skill cooldowns.
    /// </summary>
    public AiOfflineConfig _aiOfflineConfig;
    /// <summary>
    /// Shared with the PVEMoveAgent through StartMove. During a bunker move, curBunker holds the
    /// neighbouring bunker being moved to, not the one just left.
    /// </summary>
    public PVEMoveAgent.MoveInfo _moveInfo;

    protected PVEMoveAgent _moveAgent;
    /// <summary>
    /// _canUseAI and _needUseAI form a two-way handshake between OnBorn and OnPvpStart. Whichever
    /// runs second restarts the behavior tree, so the order of birth and match start does not
    /// matter.
    /// </summary>
    private bool _canUseAI = false;
    private bool _needUseAI = false;
    public GameObject _rebornEffect;
    private GameObject _particleEffect;

    public GameObject _godEffect;
    private GameObject _particleEffect1;

    /// <summary>
    /// True while the bot sits at its attack position. OnMoveStart clears it; OnMoveEnd and
    /// PlayerReborn set it.
    /// </summary>
    public bool IsInBunker
    {
        get;
        set;
    }

    /// <summary>
    /// Reads the move info, so while moving this reports the destination neighbour rather than the
    /// bunker being left.
    /// </summary>
    public override Bunker CurrentBunker
    {
        get
        {
            return _moveInfo.curBunker;
        }
    }

    /// <summary>
    /// Hit-point thresholds computed in CopyData as fractions of max HP; checkHealthState compares
    /// against _health1 and _health3.
    /// </summary>
    public int _health1
    {
        get;
        set;
    }
    public int _health2
    {
        get;
        set;
    }
    public int _health3
    {
        get;
        set;
    }
    public int AILevel
    {
        get;
        set;
    }
    /// <summary>
    /// Fraction of max HP below which the low-hitpoint screen effect is toggled in OnShootTarget.
    /// </summary>
    float _warningPercents = 0.3f;
    /// <summary>
    /// Last band reported by checkHealthState, cached so each band change fires its event once
    /// rather than every frame.
    /// </summary>
    PlayerEvent _curHealthState = PlayerEvent.InHealth0;

    /// <summary>
    /// Time.time of the last grenade and rocket use. CopyData and PlayerReborn preset them to minus
    /// (interval + 1) so the first use passes the cooldown check.
    /// </summary>
    protected float _preThrowGrenadeTime = 0;
    protected float _preLaunchRocketTime = 0;

    /// <summary>
    /// Rotation lerp state driven by SetPlayerRotation and consumed by UpdateRotating each frame.
    /// </summary>
    protected bool _isRotating = false;
    protected float _rotateTime;
    protected float _rotateTimeMax;
    protected bool _isAming = false;
    protected Quaternion _destRotation;
    protected Quaternion _startRotation;


    protected override void Awake()
    {
        base.Awake();
        _groupId = GROUP_ID.OfflinePlayer;
        _moveAgent = GetComponent<PVEMoveAgent>();
        // Registered here and removed in OnDestroy, so the dispatcher stops calling into this bot
        // once the object is destroyed.
        EventDispatcher.RegEvent("PvpStart", OnPvpStart);

    }

    /// <summary>
    /// Match start. If OnBorn already ran without permission to start the AI, the tree stored under
    /// key 0 is started now; otherwise only the permission flag is set for OnBorn to use.
    /// </summary>
    private object[] OnPvpStart(bool needCallBack, object[] options)
    {
        _canUseAI = true;
        if(_needUseAI)
        {
            _curBt = this._btGroups[0];
            Assert.Be(_curBt != null, "the bot not have one ai behavior tree");
            Restart();

        }
        return null;
    }

    /// <summary>
    /// Unregisters the match-start handler and destroys the pending reborn effect, if any.
    /// </summary>
    protected override void OnDestroy()
    {
        EventDispatcher.UnRegEvent("PvpStart",OnPvpStart);
        if(_particleEffect != null)
        {
            GameObject.Destroy(_particleEffect);
        }   
        _uiManager = null;
    }

    /// <summary>
    /// Looks up the weapon manager on child objects and the bot move agent on this object; other
    /// members use them without null checks.
    /// </summary>
    protected override void InitAgents()
    {
        _weaponManager = GetComponentInChildren<PVEWeaponManager>();
        _botMoveAgent = GetComponent<BotMoveAgent>();
    }
    public Bunker SrcBunker
    {
        get;
        set;
    }
    /// <summary>
    /// Normal targeting; it prefers a barrel next to the chosen enemy.
    /// </summary>
    public override HObject SeekEnemy()
    {
        return GetTargetEnemy(true);
    }
    /// <summary>
    /// Returning false tells the base agent to skip its attackable check for this bot.
    /// </summary>
    public override bool NeedCheckAttackable()
    {
        return false;
    }

    /// <summary>
    /// Applies a server shot notification fired by this bot's owner. Robots return at once, and
    /// notifications from any other net id are ignored. Each shot entry is resolved by net id to an
    /// actor, obstacle or barrel and damaged. A null entry shows an alert and returns to the main
    /// page, abandoning the remaining entries.
    /// </summary>
    public void OnShootTarget(MatchShotNtf fireData)
    {
        if(IsRobot())
        {
            return;
        }
        var mhu = fireData;
        if (mhu.common.netId != _acOwner.NetID)
        {
            return;
        }
        for (int i = 0; i < mhu.count; ++i) 
        {
            if (mhu.shotData[i] == null)
            {
                HudManager.Instance.PopSimpleAlertView("mrn._matchResult error",false);
                PageManager.Instance.GoScene("UIScene", "GameMainPage"); 
                return;
            }
            int hitId = mhu.shotData[i].hitNetID;
            if (hitId > 0)
            {
                var target = Ixvovik.HObjectManager.GetObjByNetID(hitId);
                var ac = target as ActionController;
                if (ac != null)
                {
                    // Captured before HPChange so the threshold crossing can be detected. Example
                    // with 0.3: old 0.35, new 0.25, target alive, so the low-hitpoint effect is
                    // turned on.
                    var  oldPercents = ac._hitPoint.PercentsValue;
                    ac.HPChange(mhu.shotData[i].finalDamage);
                    if (ac._aiAgent.IsLocalPlayer)
                    {
                        PVEUIManager.Instance.OnPlayerBeHit(_acOwner, ac);  
                        PVEUIManager.Instance.OnPlayerHpChange(ac._hitPoint.Value, ac.ConfigData.hp, mhu.shotData[i].finalDamage); 
                    }
                    // While the hit target stays above the warning fraction, the blend event is
                    // sent with its last argument false on every hit.
                    if (ac._hitPoint.PercentsValue > _warningPercents)
                    {
                        EventDispatcher.SendEvent("ShowBlendEffect", true, "ShowLowHitpoint", false);
                    }
                    if (ac._hitPoint.PercentsValue <= _warningPercents && oldPercents > _warningPercents)
                    {
                        if(ac.IsAlived)
                        {
                            EventDispatcher.SendEvent("ShowBlendEffect", true, "ShowLowHitpoint", true);
                        }
                        else
                        {
                            EventDispatcher.SendEvent("ShowBlendEffect", false, "ShowLowHitpoint");
                        }
                    }
                    // Crossing back upward, for example from 0.2 to 0.4, hides the low-hitpoint
                    // effect.
                    if (ac._hitPoint.PercentsValue >= _warningPercents && oldPercents < _warningPercents)
                    {
                        EventDispatcher.SendEvent("ShowBlendEffect", false, "ShowLowHitpoint");
                    }
                }
                else 
                {
                    var oc = target as ObstacleChunk;
                    if (oc != null)
                    {
                        // Obstacles receive the negated damage value, while actors (through
                        // HPChange) and barrels receive it unchanged.
                        oc.TakeDamage(_acOwner, -mhu.shotData[i].finalDamage, Vector3.zero);
                    }
                    else if((Ixvovik.PvpBarrel)target != null)
                    {
                        ((Ixvovik.PvpBarrel)target).TakeDamage(_acOwner, mhu.shotData[i].finalDamage);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Time of the last successful pickup search; SeekPickupInRange uses it for a 6 second
    /// throttle.
    /// </summary>
    private float _preSeekPickupTime = 0;
    /// <summary>
    /// Returns null once the match has ended or while the main weapon is reloading. The enemy side
    /// is the opposite of this bot's side: 0 if Side is nonzero, otherwise 1.
    /// </summary>
    public HObject GetTargetEnemy(bool isFindBarrel)
    {
        if (PvpManager.IsPvPEnd)
        {
            return null;
        }
        else if (_weaponManager.MasterWeapon.IsReloading)
        {
            return null;
        }
        int enemySide = (Side != 0) ? 0 : 1;
        ActionController[] enemies = Ixvovik.ActorManager.Instance.GetEnemyBysID(GROUP_ID.AllPlayers).ToArray();
        if (enemies == null || enemies.Length == 0)
        {
            return null;
        }

        ActionController nearest = null;
        ActionController secondNearest = null;
        // Starts at 1000, so enemies farther than 1000 units are never chosen. The <= comparison
        // lets a later enemy at equal distance replace the earlier one.
        float minDistance = 1000f;
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].gameObject.activeSelf && enemies[i].IsAlived && enemies[i]._aiAgent.Side == enemySide)
            {
                float distance = Vector3.Distance(enemies[i].transform.position, _acOwner.transform.position);
                if (distance <= minDistance)
                {
                    minDistance = distance;
                    // secondNearest becomes the enemy that was nearest just before each
                    // replacement. It is not a full ranking of the two closest enemies.
                    secondNearest = nearest;
                    nearest = enemies[i];
                }
            }
        }
        if (nearest == null)
        {
            return null;
        }
        // When barrels are allowed, a barrel whose blast radius covers the chosen enemy is
        // returned in place of the enemy.
        if (isFindBarrel)
        {
            HObject objactorFind = FindBarrelPawnNearEnemy(nearest);
            if(objactorFind != null)
            {
                return objactorFind;
            }
        }
        // A standing nearest enemy is preferred. Otherwise the fallback enemy is used when it is
        // standing, and the nearest enemy is returned as the last resort.
        if (nearest.IsAlived && nearest._aiAgent.IsStand())
        {
            return nearest;
        }
        if (null != secondNearest && nearest.IsAlived && secondNearest._aiAgent.IsStand())
        {
            if (isFindBarrel)
            {
                HObject objactorFind = FindBarrelPawnNearEnemy(secondNearest);
                if (objactorFind != null)
                {
                    return objactorFind;
                }
            }
            return secondNearest;
        }
        return nearest;
    }

    /// <summary>
    /// Scans barrels in list order and returns the first active one whose blast radius reaches the
    /// given actor. That barrel is the first match, not necessarily the closest.
    /// </summary>
    HObject FindBarrelPawnNearEnemy(ActionController actorFind)
    {
        for (int i = 0; i < PvpItemsManager.Instance.BarrelItems.Count; i++)
        {
            var barrel = (PvpBarrel)PvpItemsManager.Instance.BarrelItems[i];
            if(barrel.BeActive)
            {
                if(Vector3.Distance(barrel.transform.position,actorFind.transform.position) <= barrel._boomRadius)
                {
                    return barrel;
                } 
            }
        }
        return null;
    }

    /// <summary>
    /// Snaps position and yaw to the bunker and takes the bunker's own attack position without any
    /// movement or network message.
    /// </summary>
    public override void Teleport(Bunker bunker)
    {
        _moveInfo.curBunker = bunker;
        cachedTr.position = bunker.transform.position;
        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, bunker.PlayerYaw, cachedTr.eulerAngles.z);
        _curAtkBunker = bunker._atkPos;
    }


    /// <summary>
    /// Targeting used for skills; barrels are never substituted here.
    /// </summary>
    public HObject SkillSeekEnemy()
    {
        return GetTargetEnemy(false);
    }
    /// <summary>
    /// Dispatches network notifications by data id. After the match ends it returns false;
    /// otherwise it returns true, even for ids it does not handle.
    /// </summary>
    public override bool OnMessage(NTCommonData ntd)
    {
        if (PvpManager.IsPvPEnd)
        {
            return false;
        }
        if (ntd._dataID == (int)DataMapping.CMatchShotNtf)
        {
            this.OnShootTarget(ntd._data as Ixvovik.Protocol.MatchShotNtf);
        }
        else if (ntd._dataID == (int)DataMapping.CMatchDieNtf)
        {
            Ixvovik.Protocol.MatchDieNtf mdnt = (Ixvovik.Protocol.MatchDieNtf)ntd._data;
            // When the local player is the killer, a hit event is sent with 1000 damage and the
            // reported body part, then this bot dies.
            if (mdnt.killer == PvpManager.SelfNetID)
            {
                EventDispatcher.SendEvent("OnEnemyHit", Ixvovik.ActorManager.Instance.LocalPlayer, (BodyPart)mdnt.hitpart, 1000f, false);
            }
            _acOwner._aiAgent.OnDie(false);
        }
        else if (ntd._dataID == (int)DataMapping.CMatchItemsUseNtf)
        {
            // Medkit use applies the notified value through HPChange and plays the medkit effect
            // on this bot.
            _acOwner.HPChange(((MatchItemsUseNtf)ntd._data).value);
            _weaponManager.ShowMedkitEffect(_acOwner);
        }
        else if (ntd._dataID == (int)DataMapping.CMatchSkillFireNtf)
        {
            this.OnSkillUse(ntd._data as Ixvovik.Protocol.MatchSkillFireNtf);
        }
        return true;
    }

    /// <summary>
    /// Applies each skill hit. Entries with hitNetID -1 mean no target and are skipped. Actors also
    /// have their HP bar refreshed to Value / Max, and the HUD is updated when the actor is the
    /// local player.
    /// </summary>
    public void OnSkillUse(Ixvovik.Protocol.MatchSkillFireNtf mpu)
    {
        for (int i = 0; i < mpu.skillDatas.Count; ++i)
        {
            var mskd = mpu.skillDatas[i];

            if (mskd.hitNetID == -1)
            {
                continue;
            }
            var target = HObjectManager.GetObjByNetID(mskd.hitNetID);
            if (target != null)
            {
                Pawn pawn = target as Pawn;
                pawn.TakeDamage(_acOwner, mskd.finalValue);

                if (pawn is ActionController)
                {
                    ActionController ac = (ActionController)pawn;
                    if (ac.SelfUIAgent != null)
                    {
                        ac.SelfUIAgent.UpdateHPProgress((ac._hitPoint.Value * 1.0f) / ac._hitPoint.Max);
                    }
                    
                    if (ac._aiAgent.IsLocalPlayer)
                    {
                        PVEUIManager.Instance.OnPlayerHpChange(ac._hitPoint.Value, ac.ConfigData.hp, mskd.finalValue); 
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only shows armor-reduced damage text here; hit points are not changed in this method.
    /// Example: damage 100 with armor 2500 gives 100 * 10000 / 12500 = 80.
    /// </summary>
    public override void OnHit(Pawn targ, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit=false, StrikeType strick = 0, float addStrike = 0f, bool needLockBlood = false)
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }
        int dmg = (int)(damage * 10000 / (10000 + _acOwner.ConfigData.armor));
        PVEUIManager.Instance.ShowDamageText(dmg, hitPoint, BodyType.Chest);
    }

    /// <summary>
    /// Shuts the bot down: nav mesh, AI and firing stop, bunker reservations are cleared, and HP is
    /// forced to 0. The state is then locked at Dead so no other state can replace it until Reborn
    /// unlocks it.
    /// </summary>
    public override void OnDie(bool isSuicide= false)
    {
        _botMoveAgent.DisableNavMesh();
        this.DisableAI();
        if (_weaponManager.MasterWeapon != null)
        {
            _weaponManager.MasterWeapon.StopFire(false);
        }

        if (_curAtkBunker != null)
            _curAtkBunker.Clear();

        if (_curMovBunker != null)
            _curMovBunker.Clear();

        // The floor set to 1 in Born and Reborn is lowered first, so the value can actually reach
        // 0.
        _acOwner._hitPoint.SetMinValue(0);
        _acOwner._hitPoint.Value = 0;
        if (_acOwner.SelfUIAgent != null)
        {
            _acOwner.SelfUIAgent.UpdateHPProgress(0);
            _acOwner.SelfUIAgent.HidePanel(true);
        }
        _moveAgent.StopMove(true);
        _stateMech.SetNextState(AI_STATE.Dead);
        _stateMech.LockState = true;
        EventDispatcher.SendEvent(EventKeys.OnUnitDead.ToString(), _acOwner);

    }
    /// <summary>
    /// Reserves a destination attack position as the move target; a null argument is rejected and
    /// nothing changes.
    /// </summary>
    public bool OnWillOccupyBunker(AIAttackPosition willMoveToBunker)
    {
        if (willMoveToBunker == null)
        {
            return false;
        }
        _curMovBunker = willMoveToBunker;

        return  true;
    }

    public override void OnCancleWillOccupyBunker()
    {
        _curMovBunker = null;
    }

    /// <summary>
    /// Starts a move toward a new attack position, leaving the current bunker one step toward it.
    /// It fails on a null target, when a previous move is still open, or when there is no current
    /// bunker.
    /// </summary>
    public override bool OnMoveStart(AIAttackPosition newMoveToBunker)
    {
        if (null == newMoveToBunker)
        {
            return false;
        }

        if (_isEnterMoveStart)
        {
            Log.D("OnMoveStart Not call OnMoveEnd!!!!" + gameObject.name);
            return false; 
        }

        Bunker oldBunker = null;
        if (_curAtkBunker != null)
        {
            oldBunker = _curAtkBunker.bunker;
            SrcBunker = oldBunker;
            // The bunker being left is claimed as owned by this bot and remembered as SrcBunker.
            if (oldBunker != null)
                oldBunker.Owner = this;

        }
        if (oldBunker == null)
        {
            return false;
        }
        _curAtkBunker = newMoveToBunker;
        _curMovBunker = newMoveToBunker;

        // The facing is chosen from the side of the bunker being left, not the destination.
        if (oldBunker.sideType == BunkerSideType.Left)
        {
            Flip(true);
        }
        else
        {
            Flip(false);
        }

        // When the target is the bunker already held, the bot steps to the left neighbour if one
        // exists and otherwise to the right one. When the target is elsewhere, it goes left only
        // if the left neighbour is exactly the target bunker.
        if ((_curAtkBunker != null && oldBunker == _curAtkBunker.bunker) || _curAtkBunker == null)
        {
            if (GetBunker(oldBunker, PVEMoveAgent.MoveDirectionType.LEFT) == null)
            {
                _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
                _moveInfo.curBunker = oldBunker._rightBunker;
            }
            else
            {
                _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
                _moveInfo.curBunker = oldBunker._leftBunker;
            }
        }
        else
        {
            if (GetBunker(oldBunker, PVEMoveAgent.MoveDirectionType.LEFT) == _curAtkBunker.bunker)
            {
                _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
                _moveInfo.curBunker = oldBunker._leftBunker;
            }
            else
            {
                _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
                _moveInfo.curBunker = oldBunker._rightBunker;
            }
        }

        // When the chosen direction has no neighbour, the same left-first fallback is applied
        // again.
        if (_moveInfo.curBunker == null)
        {
            if (GetBunker(oldBunker, PVEMoveAgent.MoveDirectionType.LEFT) == null)
            {
                _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
                _moveInfo.curBunker = oldBunker._rightBunker;
            }
            else
            {
                _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
                _moveInfo.curBunker = oldBunker._leftBunker;
            }
        }

        // The server is told the net id of the adjacent bunker, which is the immediate step rather
        // than the final target.
        _acOwner.ActionSender.SendMoveToBunker(_moveInfo.curBunker.NetID);

        _moveInfo.type = PVEMoveAgent.MoveType.BUNKER;

        StateMech.SetNextState(AI_STATE.Move, true);
        IsInBunker = false;

        return true;
    }

    /// <summary>
    /// Completes a move: the bunker of the attack position is claimed, the move target is cleared
    /// and the bot counts as in cover.
    /// </summary>
    public override bool OnMoveEnd()
    {
        // Uses Unity's object truth test, which is also false for a destroyed component.
        if (_curAtkBunker)
        {
            var bunker = _curAtkBunker.bunker;
            if (bunker != null)
            {
                bunker.Owner = this;
            }
        }
        _curMovBunker = null;
        IsInBunker = true;
        return true;
    }

    public override void BeginSlide()
    {
        // The integer overload excludes the upper bound, so the slide clip is Slide_1 or Slide_2.
        int num = UnityEngine.Random.Range(1, 3);
        string anim = string.Format("Move.Slide_{0}", num);

        _acOwner._aniAgent.CrossFade(anim, 0.1f);
    }

    /// <summary>
    /// Spawns the bot at a bunker. CopyData must run first because it needs max HP and sets the
    /// config used for weapon accuracy. Side and the owner's agent link are set before InitBot and
    /// OnBorn. Born repeats the UI setup done in OnBorn, then calls SetMinValue(1), which OnDie
    /// lowers to 0.
    /// </summary>
    public void Born(Bunker bunker, int side)
    {
        CopyData();
        _uiManager = PVEUIManager.Instance;
        _curAtkBunker = bunker._atkPos;
        _moveAgent.Init(this);
        _moveInfo.MoveSpeed = _acOwner.ConfigData.speed;
        _moveInfo.curBunker = bunker;
        this.Side = side;
        _acOwner._aiAgent = this;
        this.AniAgent = _acOwner._aniAgent;

        _weaponManager.ResetWeaponOwner(AcOwner, _aiOfflineConfig.fShootingAccuracy);
        PvpManager.IsOfflineMode = true;
        InitBot();
        _weaponManager.ResetSkill(this);
        OnBorn();
        _acOwner.SelfUIAgent.CanvasTransfrom = _uiManager.GetComponent<RectTransform>();
        _acOwner.SelfUIAgent.Init(_acOwner);
        _acOwner._hitPoint.SetMinValue(1);
    }
    /// <summary>
    /// Sets up weapons, timers and the master weapon, and caches the local player's agent. The tree
    /// under key 0 starts now if the match has already started; otherwise the start is left to
    /// OnPvpStart.
    /// </summary>
    protected override void OnBorn()
    {
        _weaponManager.Init(_acOwner, _acOwner._hand);
        _acOwner.SelfUIAgent.CanvasTransfrom = _uiManager.GetComponent<RectTransform>();
        _acOwner.SelfUIAgent.Init(_acOwner);
        InitWeapons();
        InitEventTimers();
        _weaponManager.EnableMaster();
        this._localPlayer = Ixvovik.ActorManager.Instance.LocalPlayer.AIAgent as AIPlayerBase;
        if (this._btGroups.ContainsKey(0))
        {
            if(_canUseAI)
            {
                _curBt = this._btGroups[0];
                Assert.Be(_curBt != null, "the bot not have one ai behavior tree");
                Restart();
            }
            else
            {
                _needUseAI = true;
            }
        }
    }
    /// <summary>
    /// Selects the difficulty row and copies its tuning into a fresh BotAIConfig and helper. In
    /// editor debug mode the level comes from LevelManager; otherwise an unset AILevel of 0 is
    /// replaced with a random level.
    /// </summary>
    void CopyData()
    {
        if (Ixvovik.LevelManager.Instance.isDebug && Application.isEditor)
        {
            _aiOfflineConfig = DAO<AiOfflineConfig>.GetById(Ixvovik.LevelManager.Instance._aiLevel);
        }
        else
        {
            if(AILevel == 0)
            {
                // The integer overload excludes the maximum, giving levels 1 to 10.
                AILevel = UnityEngine.Random.Range(1,11);
            }
            _aiOfflineConfig = DAO<AiOfflineConfig>.GetById(AILevel);
        }

        _botAIConfig = new BotAIConfig();
        _botAIConfig.fAvoidAimingReactionTime = _aiOfflineConfig.fAvoidAimingReactionTime;
        _botAIConfig.fAvoidAimingProbability = _aiOfflineConfig.fAvoidAimingProbability;
        _botAIConfig.fSeekEnemyTime = _aiOfflineConfig.fSeekEnemyTime;
        _botAIConfig.fAvoidShootReactionTime = _aiOfflineConfig.fAvoidShootReactionTime;
        _botAIConfig.fAvoidShootProbability = _aiOfflineConfig.fAvoidShootProbability;
        _botAIConfig.fAvoidGrenadeReactionTime = _aiOfflineConfig.fAvoidGrenadeReactionTime;
        _botAIConfig.fAvoidGrenadeProbability = _aiOfflineConfig.fAvoidGrenadeProbability;
        _botAIConfig.fAvoidRocketReactionTime = _aiOfflineConfig.fAvoidRocketReactionTime;
        _botAIConfig.fAvoidRocketProbability = _aiOfflineConfig.fAvoidRocketProbability;
        _botAIConfig.fAimmingTime = _aiOfflineConfig.fAimmingTime;
        _botAIConfig.fCrouchTimeMin  = _aiOfflineConfig.fCrouchTimeMin;
        _botAIConfig.fCrouchTimeMax  = _aiOfflineConfig.fCrouchTimeMax;
        // Example: max HP 1000 with fHealth1Pre 0.6 gives a threshold of 600.
        _health1 = (int)(_acOwner._hitPoint.Max * _aiOfflineConfig.fHealth1Pre);
        _health2 = (int)(_acOwner._hitPoint.Max * _aiOfflineConfig.fHealth2Pre);
        _health3 = (int)(_acOwner._hitPoint.Max * _aiOfflineConfig.fHealth3Pre);
        // Example: an interval of 5 gives -6, so at Time.time 0 the elapsed 6 already exceeds the
        // interval.
        _preThrowGrenadeTime = (float)(-_aiOfflineConfig.fThrowGrenadeInterval - 1.0);
        _preLaunchRocketTime = (float)(-_aiOfflineConfig.fLaunchRocketInterval - 1.0);
        _aiHelper = new HAIConfigHelper();
        _aiHelper.aiConfig = _botAIConfig;
    }

    /// <summary>
    /// Restores a dead bot. The state lock set by OnDie is released before the Hiding transition is
    /// requested. HP is reset with the floor back at 1, weapons are refilled instantly, and the
    /// health band returns to full. The bot is then placed back at its attack-position bunker and
    /// two temporary effects are attached.
    /// </summary>
    public override void Reborn()
    {
        _stateMech.LockState = false;
        _acOwner._ragdollAgent.ResetRagdoll();
        _acOwner._aniAgent.Reable();
        _stateMech.SetNextState(AI_STATE.Hiding);
        _acOwner._hitPoint.Reset(true);
        _acOwner._hitPoint.SetMinValue(1);
        if (_acOwner.SelfUIAgent != null)
        {
            _acOwner.SelfUIAgent.UpdateHPProgress(1);
        }
        _weaponManager.MasterWeapon.FastReload();
        if(_weaponManager.SecondWeapon!=null)
        {
            _weaponManager.SecondWeapon.FastReload();
        }
        _curHealthState = PlayerEvent.InHealth0;
        PlayerReborn(_curAtkBunker.bunker, 2f);
        GameObject particleGo = GameObject.Instantiate(_rebornEffect);
        particleGo.transform.position = _acOwner.transform.position;
        particleGo.transform.SetParent(_acOwner.transform);

        // An effect still alive from an earlier respawn is destroyed before being replaced, so at
        // most one of each kind stays attached.
        if(_particleEffect != null)
        {
            GameObject.Destroy(_particleEffect);
        }
        _particleEffect = particleGo;

        // Invoke calls the method by its string name after 2 seconds, so renaming DespawnEffect or
        // DespawnEffect1 breaks the cleanup.
        Invoke("DespawnEffect",(2.0f));

        GameObject particleGo1 = GameObject.Instantiate(_godEffect);
        particleGo1.transform.position = _acOwner.transform.position;
        particleGo1.transform.SetParent(_acOwner.transform);
        if(_particleEffect1 != null)
        {
            GameObject.Destroy(_particleEffect1);
        }
        _particleEffect1 = particleGo1;
        Invoke("DespawnEffect1",(2.0f));

    }
    void DespawnEffect()
    {
        if(_particleEffect != null)
        {
             GameObject.Destroy(_particleEffect);
        }
        _particleEffect = null;
    }

    void DespawnEffect1()
    {
        if(_particleEffect1 != null)
        {
             GameObject.Destroy(_particleEffect1);
        }
        _particleEffect1 = null;
    }
    /// <summary>
    /// True only while in the Move state with a reserved move target.
    /// </summary>
    public bool OnMoveUpdate()
    {
        if (_stateMech.CurrentState != AI_STATE.Move || _curMovBunker == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the left or right neighbour of the given bunker. It returns null for a null bunker
    /// or any other direction value.
    /// </summary>
    Bunker GetBunker(Bunker bunker, PVEMoveAgent.MoveDirectionType moveDir)
    {
        if (bunker != null)
        {
            if (moveDir == PVEMoveAgent.MoveDirectionType.LEFT)
            {
                return bunker._leftBunker;
            }
            else if(moveDir == PVEMoveAgent.MoveDirectionType.RIGHT)
            {
                return bunker._rightBunker;
            }
        }

        return null;
    }

    /// <summary>
    /// Same lookup, starting from the bunker of the current attack position.
    /// </summary>
    Bunker GetBunker(PVEMoveAgent.MoveDirectionType moveDir)
    {
        Bunker curBunker = null;
        if (_curAtkBunker != null)
        {
            curBunker = _curAtkBunker.bunker;
        }

        return GetBunker(curBunker, moveDir);
    }

    /// <summary>
    /// While the bot is out of cover it keeps returning its current attack bunker. Otherwise a coin
    /// flip picks which neighbour to try first, falling back to the other side, and null is
    /// returned if both are missing.
    /// </summary>
    public override Bunker SeekBunker()
    {
        if (_curAtkBunker != null && !IsInBunker)
        {
            return _curAtkBunker.bunker;
        }

        Bunker movebunker = null;
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            movebunker = GetBunker(PVEMoveAgent.MoveDirectionType.LEFT);

            if (movebunker == null)
            {
                movebunker = GetBunker(PVEMoveAgent.MoveDirectionType.RIGHT);
            }
        }
        else
        {
            movebunker = GetBunker(PVEMoveAgent.MoveDirectionType.RIGHT);

            if (movebunker == null)
            {
                movebunker = GetBunker(PVEMoveAgent.MoveDirectionType.LEFT);
            }
        }
        return movebunker;
    }
    /// <summary>
    /// Occupies a bunker immediately. The move target is cleared, the attack position comes from a
    /// component on the bunker's object, and position, yaw and facing follow the bunker.
    /// </summary>
    public void ApplyBunker(Bunker bunker)
    {
        _curMovBunker = null;

        _curAtkBunker = bunker.gameObject.GetComponent<AIAttackPosition>();
        cachedTr.position = bunker.transform.position;
        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, bunker.PlayerYaw, cachedTr.eulerAngles.z);
        if (bunker.sideType == BunkerSideType.Left)
        {
            Flip(true);
        }
        else
        {
            Flip(false);
        }

    }
    /// <summary>
    /// Maps HP to bands while active. At or above _health1 is band 0, below _health3 is band 3, and
    /// in between is band 1. Example with thresholds 600 and 200: HP 350 gives InHealth1. An event
    /// is sent only when the band changes.
    /// </summary>
    void checkHealthState()
    {
        if (!_isActive)
        {
            return;
        }
        if (_acOwner._hitPoint.Value >= _health1)
        {
            if (_curHealthState != PlayerEvent.InHealth0)
            {
                _curHealthState = PlayerEvent.InHealth0;
                OnPlayerEvent(null, PlayerEvent.InHealth0);
            }
        }
        else if (_acOwner._hitPoint.Value < _health3)
        {
            if (_curHealthState != PlayerEvent.InHealth3)
            {
                _curHealthState = PlayerEvent.InHealth3;
                OnPlayerEvent(null, PlayerEvent.InHealth3);
            }
        }
        else if(_acOwner._hitPoint.Value < _health1)
        {
            if (_curHealthState != PlayerEvent.InHealth1)
            {
                _curHealthState = PlayerEvent.InHealth1;
                OnPlayerEvent(null, PlayerEvent.InHealth1);
            }
        }
    }


    /// <summary>
    /// Order per frame: base update, pending rotation, aiming while firing with a target, then the
    /// health check.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (_isRotating)
            UpdateRotating();

        if (IsFiring && _target != null)
        {
            OnStartAim();
            _moveAgent.RotateTo(_target.transform.position - cachedTr.position, true);
        }
        checkHealthState();
    }

    /// <summary>
    /// Aims at the target's head transform, or 1 unit above its root when there is none. Both the
    /// bot aim point and the laser point are set, and a 0.5 second turn toward the target begins.
    /// </summary>
    public override void OnStartAim()
    {
        Transform t = null;
        if (_target != null)
        {
            t = _target.GetPosByBodyPart(BodyPart.HEAD);
            Vector3 pos;
            if(t == null)
            {
                pos = _target.transform.position + new Vector3(0, 1.0f, 0);
            }
            else
            {
                pos = t.position;
            }
            _weaponManager.MasterWeapon.SetBotAimPoint(pos);
            _weaponManager.MasterWeapon.SetLaserRayAimPoint(pos);

            SetPlayerRotation(_target.transform.position - cachedTr.position, 0.5f); 
        }
    }

    public void SetPlayerRotation(Vector3 direction, float lerpDuration = 0f)
    {
        SetPlayerRotation(Quaternion.LookRotation(direction), lerpDuration);
    }

    /// <summary>
    /// Durations under 0.01 snap immediately and clear the rotation flags. Longer ones store start,
    /// destination and countdown for UpdateRotating.
    /// </summary>
    public void SetPlayerRotation(Quaternion newRotation, float lerpDuration = 0f)
    {
        if(lerpDuration < 0.01f)
        {
            cachedTr.rotation = newRotation;
            _isAming = false;
            _isRotating = false;
            return;
        }
        _isAming = true;
        _isRotating = true;

        _rotateTime = lerpDuration;
        _rotateTimeMax = lerpDuration;
        _destRotation = newRotation;
        _startRotation = cachedTr.rotation;
    }

    /// <summary>
    /// Slerps from the current rotation by the elapsed fraction. Example: total 0.5 with 0.2 left
    /// gives 0.6. When the countdown reaches 0.01, it snaps to the destination; while still aiming
    /// at a live target it re-aims instantly, otherwise the flags are cleared.
    /// </summary>
    private void UpdateRotating()
    {
        if (_rotateTime <= 0.01f)
        {
            cachedTr.rotation = _destRotation;
            if (_stateMech.CurrentState == AI_STATE.Aim && _target != null && _target.IsAlived)
            {
                SetPlayerRotation(_target.transform.position - cachedTr.position, 0);
            }
            else
            {
                _isRotating = false;
                _isAming = false;
            }
        }
        else
        {
            base.transform.rotation = Quaternion.Slerp(cachedTr.rotation, _destRotation, (_rotateTimeMax - _rotateTime) / _rotateTimeMax);
            _rotateTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Facing is mirrored through the animation agent rather than the transform.
    /// </summary>
    public override void Flip(bool flip)
    {
        _acOwner._aniAgent.Flip(flip);
    }

    /// <summary>
    /// Returns the hide pose of the current attack position when there is one, otherwise None.
    /// </summary>
    public override EHiddenPoseType GetCurAttackPosPose()
    {
        if (_curAtkBunker != null)
            return _curAtkBunker.hidePoseType;

        if (_curAtkBunker == null || _curAtkBunker.bunker == null)
        {
            return EHiddenPoseType.None;
        }

        if (_curAtkBunker.bunker.sideType == BunkerSideType.Left)
        {
            return EHiddenPoseType.Stand_L;
        }
        else
        {
            return EHiddenPoseType.Stand_R;
        }
    }

    /// <summary>
    /// Respawns at a random bunker chosen from this bot's side and the side position stored for its
    /// net id. It does nothing if no bunker is found.
    /// </summary>
    public void PlayerReborn()
    {
        Bunker bunker = LevelManager.Instance.GetRandomBunker(Side, PvpManager._pvpCharDic[_acOwner.NetID].sidePos);

        if(bunker == null)
        {
            return; 
        }

        PlayerReborn(bunker);
    }

    /// <summary>
    /// Plays the clip for each entered state. Move also starts the move agent, with a different
    /// clip for bunker moves. Dead disables animation, stops movement and switches to ragdoll.
    /// </summary>
    protected override void OnTaskEnter(AI_STATE state)
    {
        switch (state)
        {
            case AI_STATE.Move:
                if (_moveInfo.type == PVEMoveAgent.MoveType.BUNKER)
                {
                    _acOwner._aniAgent.CrossFade("Base.Move.MoveBlend", 0.1f);
                }
                else
                {
                    _acOwner._aniAgent.CrossFade("Base.Move.MoveUp", 0.1f);
                }
                _moveAgent.StartMove(_moveInfo);
                break;

            case AI_STATE.Idle:
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);
                break;
            case AI_STATE.Hiding:
                // Hiding is reported to the server only when it does not follow a move.
                if (_stateMech.StatePre != AI_STATE.Move)
                    _acOwner.ActionSender.SendState(AI_STATE.Hiding);
                AniAgent.CrossFade("Base.Hide.Crouch", 0.1f);
                break;
            case AI_STATE.Std:
            case AI_STATE.Firing:
            case AI_STATE.Aim:
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);
                break;
            case AI_STATE.Dead:
                _acOwner._aniAgent.Disabled();
                _moveAgent.StopMove(false);
                _acOwner._ragdollAgent.ShowDeadWithoutHit();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clears the move target, activates the bot and occupies the bunker, then moves it to the
    /// bunker's cover position, overriding the position set by ApplyBunker. Skill cooldowns are
    /// reset and, when a tree exists, it is re-enabled and restarted.
    /// </summary>
    public void PlayerReborn(Bunker bunker, float invincibleDuration = 1.5f)
    {
        if (bunker == null)
        {
            return;
        }
        Clear();

        _isActive = true;
        ApplyBunker(bunker);
        IsInBunker = true;

        transform.position = bunker.GetCoverPosition();
        this.transform.eulerAngles = new Vector3(base.gameObject.transform.eulerAngles.x, bunker.PlayerYaw, base.gameObject.transform.eulerAngles.z);

        _preThrowGrenadeTime = (float)(-_aiOfflineConfig.fThrowGrenadeInterval - 1.0);
        _preLaunchRocketTime = (float)(-_aiOfflineConfig.fLaunchRocketInterval - 1.0);

        if (_curBt == null)
        {
            return;
        }

        _curBt.enabled = true;
        BehaviorManager.instance.RestartBehavior(_curBt);
        _curBt.EnableBehavior();

    }

    bool Clear()
    {
        _curMovBunker = null;
        return true;
    }
    /// <summary>
    /// True when the target is an ActionController whose HP fraction is below the config's
    /// fEnemyLowHealthPre.
    /// </summary>
    public bool IsTargetLowHealth()
    {
        if (_target == null || !(_target is ActionController))
        {
            return false;
        }

        return _target.HpPercent < this._aiOfflineConfig.fEnemyLowHealthPre;
    }

    /// <summary>
    /// Returns 0 when the bot is dead or a cooldown blocks the skill. Skill ids 1001 and 1002 are
    /// rate-limited by their intervals only while the target is low on health; every other case
    /// goes straight to the weapon manager, whose returned time is passed through.
    /// </summary>
    public override float UseSkillByIndex(int skillIndex, GameObject target)
    {
        if (!_acOwner.IsAlived)
        {
            return  0;
        }

        if (IsTargetLowHealth())
        {
            if (skillIndex == 1001)
            {
                if ((Time.time - _preThrowGrenadeTime) < _aiOfflineConfig.fThrowGrenadeInterval)
                {
                    return 0;
                }
                _preThrowGrenadeTime = Time.time;
            }
            else if (skillIndex == 1002)
            {
                if ((Time.time - _preLaunchRocketTime) < _aiOfflineConfig.fLaunchRocketInterval)
                {
                    return 0;
                }
                _preLaunchRocketTime = Time.time;
            }
        }
        
        float time = _weaponManager.UseSkillByIndex(skillIndex, target.gameObject);
        return time; 
    }

    /// <summary>
    /// Runs at most once per 6 seconds of successful searches; failed searches do not reset the
    /// timer. It returns the neighbouring bunker closest to an active own-side pickup that
    /// TryGetACTarget accepts for this bot, or null.
    /// </summary>
    public Bunker SeekPickupInRange()
    {
        if(Time.time - _preSeekPickupTime < 6.0)
        {
            return null;
        }

        int movePreRand = UnityEngine.Random.Range(0, 2);
        var moveCurFirst = (movePreRand == 0) ? PVEMoveAgent.MoveDirectionType.LEFT : PVEMoveAgent.MoveDirectionType.RIGHT;
        var moveCurSecond = (movePreRand == 0) ? PVEMoveAgent.MoveDirectionType.RIGHT : PVEMoveAgent.MoveDirectionType.LEFT;
        Bunker bunkerFirst = GetBunker(moveCurFirst);
        Bunker bunkerSecond = GetBunker(moveCurSecond);

        for (int i = 0; i < PvpItemsManager.Instance.ItemPointsUsed.Count; i++)
        {
            var pickup = (PvpPickup)PvpItemsManager.Instance.ItemPointsUsed[i];
            if (pickup.BeActive && pickup.Side == Side)
            {
                if(PvpItemsManager.Instance.TryGetACTarget(pickup.NetID,_acOwner.NetID))
                {
                    float distSelf = (cachedTr.position - pickup.transform.position).sqrMagnitude;
                    // Being within 0.1 units of the pickup, a squared distance under 0.01, ends
                    // the search with null.
                    if(distSelf < 0.01f)
                    {
                        return null;
                    }
                    float distFirst = (bunkerFirst != null) ? (bunkerFirst.transform.position - pickup.transform.position).sqrMagnitude : 100000000f;
                    float distSecond = (bunkerSecond != null) ? (bunkerSecond.transform.position - pickup.transform.position).sqrMagnitude : 100000000f;
                    // The nearer neighbour wins, and a tie goes to the first one. The pickup is
                    // skipped if it is farther from the bot than that neighbour is from the
                    // current attack position plus 0.64. Example: neighbour 4 units away gives 16,
                    // so a pickup within about 4.08 units is accepted.
                    if (distFirst > distSecond && bunkerSecond != null)
                    {
                        if (_curAtkBunker != null)
                        {
                            float disToSelfAtkPos = (_curAtkBunker.transform.position - bunkerSecond.transform.position).sqrMagnitude;
                            if(distSelf > ( disToSelfAtkPos + 0.8f * 0.8f))
                            {
                                continue;
                            }
                        }
                        _preSeekPickupTime = Time.time;
                        return bunkerSecond;
                    }
                    else if (distSecond >= distFirst && bunkerFirst != null)
                    {
                        if (_curAtkBunker != null)
                        {
                            float disToSelfAtkPos = (_curAtkBunker.transform.position - bunkerFirst.transform.position).sqrMagnitude;
                            if(distSelf > ( disToSelfAtkPos + 0.8f * 0.8f))
                            {
                                continue;
                            }
                        }
                        _preSeekPickupTime = Time.time;
                        return bunkerFirst;
                    }                                        
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Casts from 0.5 above this bot's head toward 0.5 above the target's head, starting 1.2 units
    /// along the ray. It returns false only when something other than the target's root object is
    /// hit short of the target point. A null target or no hit counts as visible.
    /// </summary>
    public bool IsTargetVisible(ActionController target)
    {
        Vector3 FromPosition = _acOwner.GetHeadPostion() + cachedTr.up * 0.5f;

        if(target != null)
        {
            Vector3 ToPosition = target.GetHeadPostion() + target.transform.up * 0.5f;
            Vector3 dirPosition = ToPosition - FromPosition;
            Ray ray;
            ray = new Ray();
            ray.direction = Vector3.Normalize(dirPosition);

            Vector3 FromPosition2 = FromPosition + ray.direction* 1.2f;
            ray.origin = FromPosition2;
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.root.gameObject != target.gameObject )
                {
                    float totaldis = Vector3.SqrMagnitude( (ToPosition- FromPosition2));
                    float totaldis2 = Vector3.SqrMagnitude(hit.point - FromPosition2);
                    if(totaldis2 < totaldis)
                        return false;   
                }
            }
        }
        
        return true;
    }

    /// <summary>
    /// Returns the current bunker if it heals. Otherwise it checks the two neighbours in random
    /// order, and then the bunkers one step beyond them. In that last case it returns the nearer
    /// neighbour, not the healing bunker itself.
    /// </summary>
    public Bunker SeekHealBunker()
    {
        if(_curAtkBunker!=null && _curAtkBunker.bunker.IsHealBunker)
        {
            return _curAtkBunker.bunker;
        }
        int movePreRand = UnityEngine.Random.Range(0, 2);
        var moveCurFirst = (movePreRand == 0) ? PVEMoveAgent.MoveDirectionType.LEFT : PVEMoveAgent.MoveDirectionType.RIGHT;
        var moveCurSecond = (movePreRand == 0) ? PVEMoveAgent.MoveDirectionType.RIGHT : PVEMoveAgent.MoveDirectionType.LEFT;
        Bunker bunkerFirst = GetBunker(moveCurFirst);
        Bunker bunkerSecond = GetBunker(moveCurSecond);
        if(bunkerFirst != null && bunkerFirst.IsHealBunker)
        {
            return bunkerFirst;
        }
        if(bunkerSecond != null && bunkerSecond.IsHealBunker)
        {
            return bunkerSecond;
        }
        if(bunkerFirst != null)
        {
            Bunker bunkerLeft = GetBunker(bunkerFirst,moveCurFirst);
            if(bunkerLeft != null && bunkerLeft.IsHealBunker)
            {
                return bunkerFirst;
            }
        }
        if(bunkerSecond != null)
        {
            Bunker bunkerLeft = GetBunker(bunkerSecond,moveCurSecond);
            if(bunkerLeft != null && bunkerLeft.IsHealBunker)
            {
                return bunkerSecond;
            }
        }
        return null;
    }

    /// <summary>
    /// Reload plays on layer 1. Unless the bot is moving, it switches to Hiding and reports that
    /// state.
    /// </summary>
    public override void OnReloadStart(HWeapon weapon)
    {
        AniAgent.CrossFade("Layer1.Reload", 0.1f);
        if (_stateMech.CurrentState != AI_STATE.Move)
        {
            _stateMech.SetNextState(AI_STATE.Hiding);
            _acOwner.ActionSender.SendState(AI_STATE.Hiding);
        }
    }

    /// <summary>
    /// After a reload, a bot that is still firing returns to Aim and reports it, unless it is
    /// already in Aim.
    /// </summary>
    public override void OnReloadOver(HWeapon weapon)
    {
        AniAgent.CrossFade("Layer1.None", 0.1f);
        if (IsFiring && _stateMech.CurrentState != AI_STATE.Aim)
        {
            _stateMech.SetNextState(AI_STATE.Aim);
            _acOwner.ActionSender.SendState(AI_STATE.Aim);
        }
    }

    /// <summary>
    /// Sends position, yaw and the Std state so remote views line up before firing.
    /// </summary>
    public override void OnStartFire()
    {
        _acOwner.ActionSender.SendSyncPosition(_acOwner.transform.position);
        _acOwner.ActionSender.SendAimRotate(_acOwner.transform.eulerAngles.y, true);
        _acOwner.ActionSender.SendState(AI_STATE.Std);
    }

    public bool HasSkill(int resID)
    {
        return true;
    }

    public bool UseSkillEnd(int resID)
    {
        return true;
    }

}
