/*
 * Runs a held gun each frame. LateUpdate calls OnUpdateWeapon, which starts a reload when the clip
 * is empty, advances any reload in progress, and calls TryToShotTheTarget while ammo remains. A
 * shot first passes OnPreFire, which checks the firing flag, ammo, standing and the fire-rate
 * gate. Client players then replay a queued server shot through SimOneFire or SimOneFireGvE,
 * others raycast from their aimer, and OnPostFire spends one round. Raycast hits go by collider
 * layer to OnHitBunker or OnHitPawn, which multiply GetHurtInfo by the WeaponManager property,
 * apply the result and report it through the owner's action senders. Init or SetOwner must create
 * the aimer and layer mask before the shot path runs, and InitWeaponData loads the stats through
 * OnWeaponUpgrade.
 */
using Ixvovik;
using UnityEngine;
using System.Collections.Generic;
using Ixvovik.Protocol;

public class HWeapon : MonoBehaviour
{
    /// <summary>
    /// Muzzle transform: replayed raycasts start at its position, fly trails spawn there, and bot
    /// aim fallbacks extend along its forward axis.
    /// </summary>
    [Tooltip("枪口位置")]
    public Transform _port;

    [Tooltip("")]
    public Transform _clip;

    [Header("*子弹、弹孔击中特效 音效 飞行特效(在此配置)")]
    public WeaponEffect _weaponEffect;

    /// <summary>
    /// Supplies the per-body-part hurt scale and the energy_factor used when a hit collects energy.
    /// </summary>
    [Tooltip("*部位伤害信息(走配置表)")]
    public WeaponAttackInfo _attackInfo;

    [Header("*可配置属性(在此配置)")]
    [Tooltip("子弹嗖的一声的距离")]
    public float _playZipSoundDistance = 1.0f;

    /// <summary>
    /// Reload overwrites this on every call, with 0.9 for sniper guns and 0.3 otherwise, and
    /// refuses to start a reload until this many seconds after the last shot.
    /// </summary>
    [HideInInspector]
    public float _fireStateDuration = 0.3f;

    public float crosshairStroke = 40.0f;

    /// <summary>
    /// Damage per bullet: OnWeaponUpgrade and SetWeaponDamage divide the configured total by the
    /// bullets per shot, so 90 over 3 bullets stores 30.
    /// </summary>
    [Header("*数值配置部分(走配置表)")]
    [Tooltip("伤害")]
    public float _damage = 20;

    /// <summary>
    /// Shots per second; the gate delay is 1 / rate, so 10 allows one shot every 0.1 s, and a rate
    /// of zero makes the delay infinite so OnPreFire never passes.
    /// </summary>
    [Tooltip("射速")]
    public float _fireRate = 10;

    [Tooltip("射击距离")]
    public float _fireRange = 100;

    /// <summary>
    /// Copied into the countdown _currReloadTime when a reload starts; SetReloadSpeedFactor
    /// rescales it from _dftReloadTime.
    /// </summary>
    [Tooltip("当前填弹时间")]
    public float _reloadTime = 0.5f;

    /// <summary>
    /// Base reload time kept apart so that repeated speed factors are each applied to the original
    /// value and do not compound.
    /// </summary>
    [Tooltip("填弹时间")]
    public float _dftReloadTime = 0.5f;

    [Tooltip("暴击概率")]
    public float _critProbablity = 0;

    /// <summary>
    /// Clip capacity; a finished reload, FastReload and SetAmmo all refill _currAmmo to this value.
    /// </summary>
    [Tooltip("弹匣容量")]
    public int _ammoPerCharge = 50;

    /// <summary>
    /// SetSwitchSpeedFactor multiplies this in place and clamps it at 0.35.
    /// </summary>
    [Tooltip("武器拿出时间")]
    public float _equipTime = 0.5f;

    /// <summary>
    /// OnWeaponUpgrade forces this to at least 1 with Mathf.Max, so the damage split never divides
    /// by zero.
    /// </summary>
    [Tooltip("每次射击子弹数")]
    public int _bullPerShot = 1;

    [Tooltip("穿透")]
    public float _pernetrate = 0;

    /// <summary>
    /// Records the last factor passed to SetReloadSpeedFactor.
    /// </summary>
    public float _reloadFactor = 1;

    /// <summary>
    /// Mirrors the value handed to the aimer by SetBotHitPercent, which only happens for owners
    /// that are not the local player.
    /// </summary>
    public int _hitPercent = 0;

    /// <summary>
    /// InitWeaponData overwrites this from the config type; Snipe blocks the automatic restart
    /// after a reload and makes SetAmmo do nothing.
    /// </summary>
    [Tooltip("武器类型")]
    public WeaponType _type = WeaponType.Rifle;
    /// <summary>
    /// Cleared on every accepted shot and set again once the delayed shell sound has played, so
    /// each burst plays at most one shell sound.
    /// </summary>
    protected bool _isPlayShellSound = true;
    protected int _brustNum = 1;
    /// <summary>
    /// FIFO queue of server-reported shots: SimFire and SimFireGvE resolve any leftovers and refill
    /// it, and each replayed shot consumes the head entry.
    /// </summary>
    protected List<FireData> _shotDataList = new List<FireData>();

    /// <summary>
    /// One received shot: its direction, the net or unit ID it hit (-1 for none) and the body part
    /// that was hit.
    /// </summary>
    protected class FireData
    {
        public Vector3 _shotDirection;
        public Vector3 _hitPos;
        public int _hitNetID;
        public BodyPart _hitPart;
    }

    /// <summary>
    /// Set only in the WeaponData branch of OnWeaponUpgrade; WeaponManager returns it instead of
    /// _damage while PvP mode is on.
    /// </summary>
    public float _damagePVP { get; set; }

    /// <summary>
    /// The multiplier that every hit method applies to GetHurtInfo: per-bullet PvP damage in PvP
    /// mode, otherwise _damage.
    /// </summary>
    public float WeaponManager
    {
        get { return PvpManager.IsPvPMode ? _damagePVP : _damage; }
    }

    public WeaponInfo WeaponInfo
    {
        get { return _weaponInfo; }
    }

    public bool IsFiring
    {
        get { return _isFiring; }
    }

    public bool IsReloading
    {
        get { return _isReloading; }
    }

    public float CurrReloadTime
    {
        get { return _currReloadTime; }
    }

    public int CurrAmmo
    {
        get { return _currAmmo; }
    }

    /// <summary>
    /// Separate from _type; a Type of 1 makes LateUpdate skip all per-frame weapon logic.
    /// </summary>
    private int type;

    public int Type
    {
        get { return type; }
        set { type = value; }
    }

    /// <summary>
    /// Per-level stats; when non-null, OnWeaponUpgrade reads most values from it instead of from
    /// _weaponInfo.
    /// </summary>
    protected WeaponData _detail;
    /// <summary>
    /// An explicit aim point; GetBotAimPosition returns it in place of any target while its
    /// magnitude exceeds 0.1.
    /// </summary>
    protected Vector3 _botAimPoint;
    protected GameObject _target;
    protected Pawn _targetPawn;
    protected Aimer _aimer;
    protected Laser _laser;
    protected Ixvovik.WeaponInfo _weaponInfo; // 配置信息
    protected bool _isFiring;
    protected bool _isWantFire;
    protected bool _isReloading;
    protected bool _isFireStateChange;
    protected Pawn _owner;
    protected float _currReloadTime;
    protected int _currAmmo;
    /// <summary>
    /// Time of the last accepted shot, read by the fire-rate gate, the shell sound delay and the
    /// reload lockout.
    /// </summary>
    protected float _lastShootTime;
    protected float _fireDelay;
    /// <summary>
    /// Chosen by owner group in Init or SetOwner, and used by the replay raycasts and by
    /// OnRayCastHit.
    /// </summary>
    protected LayerMask _layermask;
    protected MuzzleFlashAnimate _muzzleFlash;
    protected PVEWeaponManager _weaponManager;

    /// <summary>
    /// Set at the end of Init so that OnEnable skips OnEquipWeapon until _weaponManager exists.
    /// </summary>
    protected bool _isInit;

    /// <summary>
    /// Current step of the bot aim sweep; Reload resets it to 0, and totalCount is the number of
    /// steps.
    /// </summary>
    private int sweepCount;
    private int totalCount = 10;

    /// <summary>
    /// Weapons with Type 1 and weapons without an owner do nothing; all others run the full
    /// per-frame logic.
    /// </summary>
    private void LateUpdate()
    {
        if (Type == 1)
        {
            return;
        }
        if (_owner != null)
        {
            OnUpdateWeapon();
        }
    }
    //初始化武器的拥有者
    public void SetOwner(Pawn owner)
    {
        // Only owners whose agent is an offline player get a BotAimer and a mask here; any other
        // owner keeps the aimer and mask that Init chose.
        _owner = owner;
        if (_owner._aiAgent != null)
        {
            if (_owner._aiAgent.IsOfflinePlayer == true)
            {
                _aimer = new BotAimer();
                _aimer.Init(this);
                // Bits for layers 8, 9 and 10, which gives a mask value of 256 + 512 + 1024 =
                // 1792.
                _layermask = (1 << 8) + (1 << 9) + (1 << 10);
            }
        }

    }

    /// <summary>
    /// Called each frame while _isPlayShellSound is false; it waits until bulletShellSoundDelay
    /// seconds after the last shot, plays once, and sets the flag so it stays quiet until the next
    /// shot.
    /// </summary>
    void HandleBulletShellSound()
    {
        // 0.5s后开始闭锁抛(如果正在换弹 不抛)
        if (Time.time <= _lastShootTime + _weaponEffect.bulletShellSoundDelay)
        {
            return;
        }
        
        // 播放枪火后声音
        _weaponEffect.PlayBulletShellSound();
        _isPlayShellSound = true;
    }

    /// <summary>
    /// Returns without an effect when no prefab list is set, the list is empty, or the chosen slot
    /// is null.
    /// </summary>
    protected void GenerateBulletFlyEffect(Vector3 targetPos)
    {
        // 子弹飞行效果
        if (_weaponEffect.bulletFlys == null)
            return;
        if (_weaponEffect.bulletFlys.Length == 0)
            return;

        // The integer overload excludes its upper bound, so idx always falls between 0 and Length
        // - 1.
        int idx = UnityEngine.Random.Range(0, _weaponEffect.bulletFlys.Length);
        if (_weaponEffect.bulletFlys[idx] == null)
            return;

        Vector3 dirction = targetPos - _port.position;
        // The rotation turns the prefab's forward axis from the muzzle toward the target point.
        GameObject fly = PoolUtils.Spawn(_weaponEffect.bulletFlys[idx], _port.position,
           Quaternion.FromToRotation(Vector3.forward, dirction), EPoolType.Effect);

        BulletFlyEffect effect = fly.GetComponent<BulletFlyEffect>();
        effect.SetFlyTrace(_port.position, targetPos);
        // In PvP the pooled effect is kept for twice its _destroyTime before it is returned.
        if (PvpManager.IsPvPMode)
        {
            //N倍速播放粒子
            PoolUtils.Despawn(fly, effect._destroyTime * 2f, EPoolType.Effect);
        }
        else
        {
            PoolUtils.Despawn(fly, effect._destroyTime, EPoolType.Effect);
        }
           
    }

    // 根据某种概率决定当前子弹是否为暴击
    protected bool IsCritShot()
    {
        // The crit chance is the owner's criticalPercent plus the weapon's crit value: a sum of
        // 0.25 crits about one shot in four, and a sum of 0 never crits.
        return UnityEngine.Random.value < _owner.ConfigData.criticalPercent + _critProbablity;
    }

    // 获取hit后得到的输出值
    public virtual float GetHurtInfo(float distance, BodyType bodyType, bool isCrit)
    {
        // The base version yields 0, so every damage value computed in this class is 0 unless a
        // derived weapon overrides this.
        return 0;
    }

    protected float GetHurtScale(BodyType bodyType, bool isCrit)
    {
        return _attackInfo.GetHurtScale(bodyType, isCrit);
    }

    // ====================================== Start ==============================================
    #region Unity callbacks

    protected virtual void Awake()
    {
        // Sets the first gate delay from the inspector rate; OnWeaponUpgrade and SetFireRate
        // recompute it later.
        _fireDelay = 1.0f / _fireRate;
    }

    protected virtual void OnDestroy()
    {
        _weaponEffect.OnDestroy();
    }

    /// <summary>
    /// OnPreFire both gates the shot and stamps _lastShootTime. Clearing _isPlayShellSound
    /// schedules the delayed shell sound. Client players replay the queued server shot, everyone
    /// else raycasts, and OnPostFire then spends one round.
    /// </summary>
    protected virtual void TryToShotTheTarget()
    {
        if (OnPreFire())
        {
            OnFireStateChange();
            _isPlayShellSound = false;
            _weaponEffect.PlayShootSound();
            _weaponEffect.OnFireEffect(true);
            //player
            if (_owner._aiAgent.IsClientPlayer)
            {
                if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                {
                    SimOneFireGvE();
                }
                else
                {
                    SimOneFire();
                }
            }
            else
            {
                OnChecktHit(IsCritShot());
            }

            OnPostFire();
        }
    }
    /// <summary>
    /// Applies a point-blank hit to the collider stored by the last successful OnRayCastHit, at
    /// distance 0; nothing happens if no raycast has hit yet.
    /// </summary>
    private void OnTriggerEnter(Collider rst)
    {
        Vector3 origin = Vector3.zero;
        Vector3 direction = Vector3.zero;
        _aimer.GetShootOriginAndDirection(ref origin, ref direction);
        Debug.DrawLine(origin, direction * 999, Color.blue);
        if (CloseCollider != null)
            OnCloseHit(CloseCollider, origin, direction, true);
    }

    /// <summary>
    /// Last collider struck by OnRayCastHit, read by OnTriggerEnter.
    /// </summary>
    Collider CloseCollider;
    /// <summary>
    /// Replays the head of the queue. When a net ID is present, the direction is re-aimed at that
    /// pawn's body part, or at its root if the part is missing, or at an obstacle or barrel
    /// position; otherwise the sent direction is used. An empty queue ends firing.
    /// </summary>
    protected virtual void SimOneFire()
    {
        if (_shotDataList.Count != 0 && _shotDataList[0] != null)
        {
            _weaponEffect.PlayMuzzleFlash();
            RaycastHit result;
            
            //发射方向
            Vector3 direction = _shotDataList[0]._shotDirection;
            //自动瞄准 直接覆盖direction
            if (_shotDataList[0]._hitNetID != -1)
            {
                var targetObj = HObjectManager.GetObjByNetID(_shotDataList[0]._hitNetID);
                ActionController hitPawn = targetObj as ActionController;
                if (hitPawn != null)
                {
                    Debug.Log(_shotDataList[0]._hitPart);
                    Transform bodyPart = hitPawn.GetPosByBodyPart(_shotDataList[0]._hitPart);
                    if (bodyPart == null)
                    {
                        bodyPart = hitPawn.transform;
                    }
                    var pos = bodyPart.position;
                    direction = pos - _port.position;
                }
                else if(targetObj is ObstacleChunk || targetObj is PvpBarrel)
                {
                    var pos = targetObj.transform.position;
                    direction = pos - _port.position;
                }
            }
            direction = direction.normalized;
            // Casts a ray of 100 units from the muzzle along the resolved direction, using the
            // weapon's layer mask.
            if (Physics.Raycast(_port.position,
              direction,
              out result,
              100,
              _layermask.value))
            {

                // Replayed shots pass a zero origin and never crit.
                OnHit(result, Vector3.zero, direction, false);
            }
            else
            {
                // OnMiss multiplies its argument by 10 again, so the trail ends 5 × 10 = 50 units
                // from the muzzle along the unit direction.
                OnMiss(result, direction * 5);
            }
            _shotDataList.RemoveAt(0);
        }
        else
            _isFiring = false;

    }
    /// <summary>
    /// When a new server message arrives, shots still queued from the previous message are resolved
    /// at once. The queue is then refilled with the new shots, which later fire ticks replay one at
    /// a time.
    /// </summary>
    protected virtual void SimFire(MatchShotNtf fireData)
    {
        System.Collections.Generic.List<MatchShotData> shotDatas = fireData.shotData;
        if (_shotDataList.Count != 0)
        {
            RaycastHit result;
            for (int i = 0; i < _shotDataList.Count; i++)
            {
                Vector3 direction = _shotDataList[i]._shotDirection;
                //自动瞄准 直接覆盖direction
                if (_shotDataList[i]._hitNetID != -1)
                {
                    var targetObj = HObjectManager.GetObjByNetID(_shotDataList[i]._hitNetID);
                    ActionController hitPawn = targetObj as ActionController;
                    if (hitPawn != null)
                    {
                        Debug.Log(_shotDataList[i]._hitPart);
                        Transform bodyPart = hitPawn.GetPosByBodyPart(_shotDataList[i]._hitPart);
                        if (bodyPart == null)
                        {
                            bodyPart = hitPawn.transform;
                        }
                        var pos = bodyPart.position;
                        direction = pos - _port.position;
                    }
                    else if (targetObj is ObstacleChunk || targetObj is PvpBarrel)
                    {
                        var pos = targetObj.transform.position;
                        direction = pos - _port.position;
                    }
                }
                direction = direction.normalized;
                if (Physics.Raycast(_port.position, direction, out result, 100.0f, _layermask.value))
                {
                    OnHit(result, Vector3.zero, direction, false);
                }
                else
                {
                    OnMiss(result, direction * 5);
                }
            }
            _shotDataList.Clear();
        }
        //收到服务器的其他数据
        for (int i = 0; i < shotDatas.Count; i++)
        {
            FireData shotData = new FireData();
            shotData._hitNetID = shotDatas[i].hitNetID;
            shotData._shotDirection = new Vector3((float)shotDatas[i].direction.x, (float)shotDatas[i].direction.y, (float)shotDatas[i].direction.z);
            // The server's numeric hit part is cast directly to the BodyPart enum.
            shotData._hitPart = (BodyPart)shotDatas[i].hitPart;
            _shotDataList.Add(shotData);
        }
    }

    /// <summary>
    /// Same replay as SimOneFire, except that targets are looked up among team PvE bots by unit ID,
    /// and a missing bot leaves the sent direction unchanged.
    /// </summary>
    protected virtual void SimOneFireGvE()
    {
        if (_shotDataList.Count != 0 && _shotDataList[0] != null)
        {
            _weaponEffect.PlayMuzzleFlash();
            RaycastHit result;

            //发射方向
            Vector3 direction = _shotDataList[0]._shotDirection;
            //自动瞄准 直接覆盖direction
            if (_shotDataList[0]._hitNetID != -1)
            {
                var hitBot = GVEBotManager.Instance.GetBotByUnitId(_shotDataList[0]._hitNetID);
                if (hitBot != null)
                {
                    Debug.Log(_shotDataList[0]._hitPart);
                    Transform bodyPart = hitBot.GetPosByBodyPart(_shotDataList[0]._hitPart);
                    if (bodyPart == null)
                    {
                        bodyPart = hitBot.transform;
                    }
                    var pos = bodyPart.position;
                    direction = pos - _port.position;
                }
                else
                {
                    direction = _shotDataList[0]._shotDirection;
                }
            }
            direction = direction.normalized;
            if (Physics.Raycast(_port.position,
              direction,
              out result,
              100,
              _layermask.value))
            {
                OnHit(result, Vector3.zero, direction, false);
            }
            else
            {
                OnMiss(result, direction * 5);
            }
            _shotDataList.RemoveAt(0);
        }
        else
            _isFiring = false;

    }

    /// <summary>
    /// Same flush-and-refill as SimFire for team PvE messages; the muzzle flashes once for the
    /// whole flushed batch.
    /// </summary>
    protected virtual void SimFireGvE(GVEPlayerSendShoot fireData)
    {
        System.Collections.Generic.List<MatchShotData> shotDatas = fireData.shootDatas;

        if (_shotDataList.Count != 0)
        {
            _weaponEffect.PlayMuzzleFlash();
            RaycastHit result;
            for (int i = 0; i < _shotDataList.Count; i++)
            {
                Vector3 direction = _shotDataList[i]._shotDirection;
                //自动瞄准 直接覆盖direction
                if (_shotDataList[i]._hitNetID != -1)
                {
                    var hitBot = GVEBotManager.Instance.GetBotByUnitId(_shotDataList[i]._hitNetID);
                    if (hitBot != null)
                    {
                        Debug.Log(_shotDataList[i]._hitPart);
                        Transform bodyPart = hitBot.GetPosByBodyPart(_shotDataList[i]._hitPart);
                        if (bodyPart == null)
                        {
                            bodyPart = hitBot.transform;
                        }
                        var pos = bodyPart.position;
                        direction = pos - _port.position;
                    }
                    else
                    {
                        direction = _shotDataList[i]._shotDirection;
                    }
                }
                direction = direction.normalized;
                if (Physics.Raycast(_port.position, direction, out result, 100.0f, _layermask.value))
                {
                    OnHit(result, Vector3.zero, direction, false);
                }
                else
                {
                    OnMiss(result, direction * 5);
                }
            }
            _shotDataList.Clear();
        }
        for (int i = 0; i < shotDatas.Count; i++)
        {
            FireData shotData = new FireData();
            shotData._hitNetID = shotDatas[i].hitNetID;
            shotData._shotDirection = new Vector3((float)shotDatas[i].direction.x, (float)shotDatas[i].direction.y, (float)shotDatas[i].direction.z);
            shotData._hitPart = (BodyPart)shotDatas[i].hitPart;
            _shotDataList.Add(shotData);
        }
    }
    #endregion

    // ======================================= Public API ===============================================

    //是否是AI控制
    public bool IsBotHandle()
    {
        // True for exactly three owner groups: Lansquenet, Enemy and OfflinePlayer.
        return _owner._aiAgent._groupId == GROUP_ID.Lansquenet || _owner._aiAgent._groupId == GROUP_ID.Enemy || _owner._aiAgent._groupId == GROUP_ID.OfflinePlayer;
    }

    /// <summary>
    /// Chooses the aimer class and raycast mask from the owner's group, then initializes the aimer;
    /// groups not listed here leave whatever aimer and mask were set before.
    /// </summary>
    public virtual void Init(Pawn owner, PVEWeaponManager manager)
    {
        _weaponManager = manager;
        _owner = owner;
        switch (owner._aiAgent._groupId)
        {
            // A local player uses layers 8, 9 and 10 in PvP and layers 9, 10, 14 and 16 otherwise;
            // 14 and 16 are layers that OnHit treats as pawns.
            case GROUP_ID.LocalPlayer: 
                _aimer = new PlayerAimer(); 
                if (_owner._aiAgent is AIPlayerPVP)
                    _layermask = (1 << 8) + (1 << 9) + (1 << 10);
                else
                    _layermask = (1 << 9) + (1 << 10) + (1 << 14) + (1 << 16);
                break;
            case GROUP_ID.Player:
                _aimer = new PlayerAimer();
                _layermask = (1 << 8) + (1 << 9) + (1 << 10);
                break;
            case GROUP_ID.OfflineTeamPlayer:
                _aimer = new BotAimer();
                _layermask = (1 << 9) + (1 << 10) + (1 << 14);
                break;
            case GROUP_ID.Lansquenet:
                _aimer = new BotAimer(); 
                _layermask = (1 << 9) + (1 << 10) + (1 << 14);
                break;
            case GROUP_ID.Enemy:
                _aimer = new BotAimer();
                _layermask = (1 << 8) + (1 << 9) + (1 << 10);
                break;
            case GROUP_ID.OfflinePlayer:
                _aimer = new BotAimer();
                _layermask = (1 << 8) + (1 << 9) + (1 << 10);
                break;
            case GROUP_ID.Executioner:
                _aimer = new ExecutionerAimer();
                _layermask = (1 << 8) + (1 << 9) + (1 << 10);
                break;
        }

        // The aimer is initialized only after the mask is chosen, and _isInit then lets OnEnable
        // run the equip logic.
        _aimer.Init(this);
        _isInit = true;
    }


    /// <summary>
    /// Stores the config and per-level data, then loads the stats, which also refills the clip. The
    /// effect is initialized last so that it receives the final _fireRate.
    /// </summary>
    public virtual void InitWeaponData(WeaponInfo info, int level = 0, WeaponData detail = null)
    {
        _weaponInfo = info;
        _detail = detail;
        _type = (WeaponType)info.type;
        OnWeaponUpgrade();
        _weaponEffect.Init(this, GetComponent<AudioSource>(), _fireRate);
    }

    /// <summary>
    /// Setting _isFireStateChange makes the first accepted shot call OnFireStateChange, which sends
    /// OnStartFire once. The firing flag is mirrored to the agent, and a start event is sent only
    /// when the target has a Pawn; the result is always true.
    /// </summary>
    public bool StartFire()
    {
        _isFireStateChange = true;
        _isFiring = true;
        _isWantFire = true;
        _owner._aiAgent.IsFiring = true;
        if (_targetPawn != null)
        {
            EventDispatcher.SendEvent(EventKeys.OnAttackStart.ToString(), _owner, _targetPawn);
        }
        return _isFiring;
    }

    /// <summary>
    /// wantFire = true lets OnReload restart fire once the clip refills. OnFireStateChange runs at
    /// once, so the agent receives OnStopFire on this call.
    /// </summary>
    public void StopFire(bool wantFire = false)
    {
        _isFiring = false;
        _isWantFire = wantFire;
        _weaponEffect.OnFireEffect(false);
        _owner._aiAgent.IsFiring = false; 
        _isFireStateChange = true;
        OnFireStateChange();
        if (_targetPawn != null)
        {
            EventDispatcher.SendEvent(EventKeys.OnAttackStop.ToString(), _owner, _targetPawn);
        }
    }

    /// <summary>
    /// Processes the message first, then marks the weapon as firing so that later frames replay the
    /// queued shots through TryToShotTheTarget.
    /// </summary>
    public void StartSimFire(MatchShotNtf fireData)
    {
        SimFire(fireData);
        _isFiring = true;
    }

    public void StartSimFireGvE(GVEPlayerSendShoot shootData)
    {
        SimFireGvE(shootData);
        _isFiring = true;
    }

    public void ResetReloadTime()
    {
        _currReloadTime = _reloadTime;
    }

    /// <summary>
    /// Stops firing and refills the clip at once, without going through the reload countdown.
    /// </summary>
    public void FastReload()
    {
        StopFire();
        _currAmmo = _ammoPerCharge;
        _owner._aiAgent.OnReloadOver(this);
    }

    /// <summary>
    /// Refuses in a skill state, while already reloading, with a full clip, or too soon after a
    /// shot; after a sniper shot at t = 10, no reload starts before 10.9. OnUpdateWeapon retries
    /// every frame with an empty clip, so the lockout only delays the reload.
    /// </summary>
    public virtual bool Reload()
    {
        sweepCount = 0;
        if (IsSnipeGun())
        {
            _fireStateDuration = 0.9f;
        }
        else
        {
            _fireStateDuration = 0.3f;
        }
        if (_weaponManager.IsInSkillState() || _isReloading || _currAmmo >= _ammoPerCharge || Time.time < _lastShootTime + _fireStateDuration)
        {
            return false;
        }

        _weaponEffect.PlayReloadSound();
        _isFiring = false;
        OnFireStateChange();
        // Firing is cleared and reported before the countdown starts, so the agent sees the stop
        // before OnReloadStart.
        _isReloading = true;
        _currReloadTime = _reloadTime;
        _owner._aiAgent.OnReloadStart(this);
        return true;
    }

    // 获取当前瞄准的物体
    public Pawn GetCurAimed(int layerMask)
    {
        Vector3 origin = Vector3.zero;
        Vector3 direction = Vector3.zero;

        _aimer.GetShootOriginAndDirection(ref origin, ref direction);
        RaycastHit hitInfo;
        if (Physics.Raycast(origin, direction, out hitInfo, 100, layerMask))
        {
            HitTriggerAgent part = hitInfo.collider.gameObject.GetComponent<HitTriggerAgent>();
            if (part != null)
            {
                if (part != null)
                {
                    Pawn pawn = part.GetOwnerPawn();
                    if (pawn != null && pawn.IsAlived)
                    {
                        return pawn;
                    }
                }
            }
            else
            {
                Pawn pawn = hitInfo.collider.gameObject.GetComponent<Pawn>();
                if (pawn != null && pawn.IsAlived)
                {
                    return pawn;
                }
            }
        }

        return null;
    }

    public Pawn GetCurAimed()
    {
        return GetCurAimed(_layermask);
    }

    /// <summary>
    /// The damage is split per bullet by SetWeaponDamage, and the hit percent only takes effect for
    /// owners that are not the local player.
    /// </summary>
    public void SetBotWeaponParam(int damage, int hitPercent)
    {
        SetWeaponDamage(damage);
        SetBotHitPercent(hitPercent);
    }

    // ================================================= Private API ======================================
    protected virtual void OnFireStateChange()
    {
        // Acts only when StartFire, StopFire or Reload flagged a change, then clears the flag, so
        // the agent hears each start and each stop once.
        if (_isFireStateChange)
        {
            if (_isFiring)
            {
                _owner.AIAgent.OnStartFire();
            }
            else
            {
                _owner.AIAgent.OnStopFire();
            }
            _isFireStateChange = false;
        }
    }

    protected virtual void OnEnable()
    {
        // Before Init, _weaponManager is not set, so equipping waits until the weapon has been
        // initialized.
        if (_isInit)
        {
            OnEquipWeapon();
        }
    }

    /// <summary>
    /// Putting the weapon down abandons any reload, reports it as over, and zeroes the countdown;
    /// ammo is unchanged, so an empty clip starts a fresh reload on the next update.
    /// </summary>
    protected virtual void OnDisable()
    {
        OnPutdownWeapon();
    }

    /// <summary>
    /// The path used by shooters that are not client players: it takes the aimer's origin and
    /// direction, flashes the muzzle and raycasts.
    /// </summary>
    protected virtual void OnChecktHit(bool isCrit)
    {
        Vector3 origin = Vector3.zero;
        Vector3 direction = Vector3.zero;
        _aimer.GetShootOriginAndDirection(ref origin, ref direction);
        Debug.DrawLine(origin, direction * 999, Color.blue);
        _weaponEffect.PlayMuzzleFlash();
        OnRayCastHit(origin, direction, isCrit);
    }

    protected virtual void OnRayCastHit(Vector3 origin, Vector3 direction, bool isCrit)
    {
        RaycastHit result;
        // The ray starts half a unit along the direction (direction.normalized / 2), so colliders
        // within the first 0.5 units are skipped; the range is 100 units.
        if (Physics.Raycast(origin + direction.normalized / 2, direction, out result, 100, (int)_layermask))
        {
            OnHit(result, origin, direction, isCrit);
            // Remembered for OnTriggerEnter's point-blank hit.
            CloseCollider = result.collider;
        }
        else
        {
            // On a miss, local and offline players report net ID -1 with zero damage, and in team
            // PvE the miss also goes to the PvE sender.
            var player = _owner as ActionController;
            //客户端向服务器发送射击的信息
            if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                player.ActionSender.SendShootData(direction, -1, BodyType.Chest, Vector3.zero, 0, _owner.transform.eulerAngles.y);
            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                player.gveActionSender.SendPlayerShoot(direction, -1, BodyType.Chest, Vector3.zero, 0, _owner.transform.eulerAngles.y);
            OnMiss(result, direction * 5);
        }

    }

    protected virtual void OnEquipWeapon()
    {
        _weaponEffect.OnFireEffect(false);
        _weaponManager.OnWeaponEnabled();
    }

    protected virtual void OnPutdownWeapon()
    {
        _weaponEffect.OnFireEffect(false);
        _isFiring = false;
        if (_isReloading)
        {
            _isReloading = false;
            _owner._aiAgent.OnReloadOver(this);
        }
        _currReloadTime = 0;
    }

    /// <summary>
    /// When the owner is dead, firing stops once and nothing else runs. On the frame a reload
    /// finishes, OnReload may restart fire, so TryToShotTheTarget can shoot in that same frame.
    /// </summary>
    protected virtual void OnUpdateWeapon()
    {
        if (!_owner.IsAlived)
        {
            if (_isWantFire == false && IsFiring == false)
                return;

            StopFire();
            return;
        }

        // 自己枪械的逻辑
        if (_currAmmo <= 0)
        {
            Reload();
        }

        if (_isReloading)
        {
            OnReload();
        }
        if (_currAmmo > 0)
        {
            TryToShotTheTarget();
        }
        //摔子弹壳声音
        if (_isPlayShellSound == false)
        {
            HandleBulletShellSound();
        }
    }


    /// <summary>
    /// A local player who is not standing asks the agent to start firing and gets no shot this
    /// frame.
    /// </summary>
    protected virtual bool OnPreFire()
    {
        if (!_isFiring || _isReloading) 
            return false;

        if (_currAmmo <= 0)
        {
            _weaponEffect.OnFireEffect(false);
            return false;
        }

        // should stand 
        if (_owner._aiAgent.IsLocalPlayer && !_owner._aiAgent.IsStanded())
        {
            _owner._aiAgent.StartFire();
            _weaponEffect.OnFireEffect(false);
            return false;
        }

        // The gap must strictly exceed the delay: at rate 10, after a shot at 1.00 the next can
        // pass only after 1.10, and since this runs once per frame at most one shot happens per
        // frame.
        if (Time.time - _lastShootTime > _fireDelay)
        {
            _lastShootTime = Time.time;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decrements first, so the agent receives the remaining count, for example 49 of 50 after the
    /// first shot.
    /// </summary>
    protected virtual void OnPostFire()
    {
        --_currAmmo;
        // 通知武器这里的事件
        _owner._aiAgent.OnFireAmmo(_currAmmo, _ammoPerCharge);
    }


    /// <summary>
    /// Layer 9 goes to OnHitBunker, and layers 8, 14 and 16 go to OnHitPawn and count as a target
    /// hit for the aimer. Any other layer is treated as a miss, which local and offline shooters
    /// report; hit effects and the trail play in every case.
    /// </summary>
    protected virtual void OnHit(RaycastHit rst, Vector3 origin, Vector3 direction, bool isCrit)
    {
        bool hitCrosshair = false;
        // hit trigger
        int layer = rst.collider.gameObject.layer;
        bool isHit = false;
        if (layer == 9)
        {
            OnHitBunker(rst, isCrit);
            isHit = true;
        }
        else if(layer == 8 || layer == 14 || layer == 16)
        {
            OnHitPawn(rst, direction, isCrit);
            hitCrosshair = true;
            isHit = true;
        }
        else
        {
            // Random.Range(0, 5) returns 0 to 4, so a shooter that is not the local player and has
            // a target plays the zip sound on the local player about one miss in five.
            if (!_owner._aiAgent.IsLocalPlayer && _targetPawn && UnityEngine.Random.Range(0, 5) == 0 && ActorManager.Instance.LocalPlayer != null)
            {
                (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase)._playerEffect.PlayZipSound();
            }
            var player = _owner as ActionController;
            //客户端向服务器发送射击的信息
            if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                player.ActionSender.SendShootData(direction, -1, BodyType.Chest, Vector3.zero, 0, _owner.transform.eulerAngles.y);
            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                player.gveActionSender.SendPlayerShoot(direction, -1, BodyType.Chest, Vector3.zero, 0, _owner.transform.eulerAngles.y);
        }

        _weaponEffect.PlayEffectWhenHit(rst);
        // The crosshair hit feedback fires for bunker hits as well, but only when the owner is the
        // local player.
        if (_owner.AIAgent.IsLocalPlayer && isHit)
        {
            PVEUIManager.Instance.crosshairMng.OnHitTarget();
        }

        if (hitCrosshair)
        {
            _aimer.OnHitTarget();
        }
        else
        {
            _aimer.OnMissTarget();
        }
            
        GenerateBulletFlyEffect(rst.point);
    }

    /// <summary>
    /// Works from a bare collider without raycast data, and plays no hit effect or trail. Layer 9
    /// counts as a hit without damage, and layer 8 counts only when it differs from the owner's own
    /// layer.
    /// </summary>
    protected virtual void OnCloseHit(Collider rst, Vector3 origin, Vector3 direction, bool isCrit)
    {
        bool hitCrosshair = false;
        // hit trigger
        int layer = rst.GetComponent<Collider>().gameObject.layer;
        bool isHit= false;
        if (layer == 9)
        {
            isHit = true;
        }
        else if (layer == 14 || layer == 16 || (layer != _owner.gameObject.layer && layer == 8))
        {
            OnHitClosePawn(rst, direction, isCrit);
            hitCrosshair = true;
            isHit = true;
        }
        else
        {
            if (!_owner._aiAgent.IsLocalPlayer && _targetPawn && UnityEngine.Random.Range(0, 5) == 0 && ActorManager.Instance.LocalPlayer != null)
            {
                (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase)._playerEffect.PlayZipSound();
            }
            var player = _owner as ActionController;
            //客户端向服务器发送射击的信息
            if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                player.ActionSender.SendShootData(direction, -1, BodyType.Chest, Vector3.zero, 0, _owner.transform.eulerAngles.y);
            if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                player.gveActionSender.SendPlayerShoot(direction, -1, BodyType.Chest, Vector3.zero, 0, _owner.transform.eulerAngles.y);
        }

        if (_owner.AIAgent.IsLocalPlayer && isHit)
        {
            PVEUIManager.Instance.crosshairMng.OnHitTarget();
        }

        if (hitCrosshair)
        {
            _aimer.OnHitTarget();
        }
        else
        {
            _aimer.OnMissTarget();
        }
    }

    /// <summary>
    /// Applies a pawn hit found by raycast. Hits on a body-part collider go through damage
    /// reductions, network reports and energy collection. A plain Pawn collider only takes
    /// unreduced damage tagged as Bunker, with no report.
    /// </summary>
    public virtual void OnHitPawn(RaycastHit hit, Vector3 direction, bool isCrit)
    {
        // 这三个参数对射击的效果有影响  距离 身体部位 是否暴击 
        HitTriggerAgent triggerInfo = hit.collider.gameObject.GetComponent<HitTriggerAgent>();
        Pawn defender = null;
        //目前只有ActionController会有身体部位 有需求再改
        if (triggerInfo != null)
        {
            defender = triggerInfo.GetOwnerPawn();
            // Defenders that are not ActionController take nothing from a body-part hit.
            if (defender is ActionController)
            {
                // 友伤
                if (GlobalMiscData.Instance.isPVPGame() && defender.AIAgent.Side == _owner.AIAgent.Side)
                    return;

                // The cast truncates: 1.5 × 13 = 19.5 becomes 19, which then passes through
                // immunity and limb reduction in that order.
                int damage = (int)(GetHurtInfo(hit.distance, triggerInfo.bodyType, isCrit) * WeaponManager);
                damage = defender.GetImmunedDamage(damage);
                damage = triggerInfo.TakeLimbDamage(damage, hit.point);

                if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                {
                    var player = _owner as ActionController;
                    player.ActionSender.SendShootData(Vector3.forward, defender.NetID, triggerInfo.bodyType, Vector3.zero, damage, _owner.transform.eulerAngles.y);
                }
                if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                {
                    var player = _owner as ActionController;
                    player.gveActionSender.SendPlayerShoot(Vector3.forward, defender.ConfigData.unitId, triggerInfo.bodyType, Vector3.zero, damage, _owner.transform.eulerAngles.y);
                }
                // Damage is applied locally after the reports are sent, with the original collider
                // and the crit flag.
                defender.OnHit(_owner, damage, hit.point, direction, triggerInfo.bodyType, hit.collider.gameObject ,isCrit);

                // Energy is collected only when the defender is neither a LansquenetAgent nor an
                // AIPlayerBase.
                if (!(defender._aiAgent is LansquenetAgent) && !(defender._aiAgent is AIPlayerBase))
                {
                    // Energy is the body-part hurt scale times energy_factor, adjusted by the limb
                    // before the defender's agent collects it.
                    float energy = GetHurtScale(triggerInfo.bodyType, isCrit) * _attackInfo.energy_factor;
                    energy = triggerInfo.GetLimbEnergy(energy);
                    defender._aiAgent.collectEnergy(_owner, energy);
                }
                
            }
        }
        else
        {
            //障碍物击中人的情况
            defender = hit.collider.gameObject.GetComponent<Pawn>();
            if (defender != null)
            {
                int damage = (int)(GetHurtInfo(hit.distance, defender.DefaultBodyType, isCrit) * WeaponManager);
                //不处理当前武器的掉血效果 直接吧base武器的掉血送到服务器
                defender.OnHit(_owner, damage, hit.point, direction ,BodyType.Bunker, hit.collider.gameObject, isCrit);
            }
        }
    }

    /// <summary>
    /// Same flow as OnHitPawn, but with a distance of 0 and the collider's transform position as
    /// the hit point.
    /// </summary>
    public virtual void OnHitClosePawn(Collider hit, Vector3 direction, bool isCrit)
    {
        // 这三个参数对射击的效果有影响  距离 身体部位 是否暴击 
        HitTriggerAgent triggerInfo = hit.GetComponent<Collider>().gameObject.GetComponent<HitTriggerAgent>();
        Pawn defender = null;
        //目前只有ActionController会有身体部位 有需求再改
        if (triggerInfo != null)
        {
            defender = triggerInfo.GetOwnerPawn();
            if (defender is ActionController)
            {
                // 友伤
                if (GlobalMiscData.Instance.isPVPGame() && defender.AIAgent.Side == _owner.AIAgent.Side)
                    return;

                int damage = (int)(GetHurtInfo(0, triggerInfo.bodyType, isCrit) * WeaponManager);
                damage = defender.GetImmunedDamage(damage);
                damage = triggerInfo.TakeLimbDamage(damage, hit.transform.position);

                if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                {
                    var player = _owner as ActionController;
                    player.ActionSender.SendShootData(Vector3.forward, defender.NetID, triggerInfo.bodyType, Vector3.zero, damage, _owner.transform.eulerAngles.y);
                }
                if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.TeamPVE)
                {
                    var player = _owner as ActionController;
                    player.gveActionSender.SendPlayerShoot(Vector3.forward, defender.ConfigData.unitId, triggerInfo.bodyType, Vector3.zero, damage, _owner.transform.eulerAngles.y);
                }
                defender.OnHit(_owner, damage, hit.transform.position, direction, triggerInfo.bodyType, hit.GetComponent<Collider>().gameObject, isCrit);

                if (!(defender._aiAgent is LansquenetAgent) && !(defender._aiAgent is AIPlayerBase))
                {
                    float energy = GetHurtScale(triggerInfo.bodyType, isCrit) * _attackInfo.energy_factor;
                    energy = triggerInfo.GetLimbEnergy(energy);
                    defender._aiAgent.collectEnergy(_owner, energy);
                }
            }
        }
        else
        {
            //障碍物击中人的情况
            defender = hit.GetComponent<Collider>().gameObject.GetComponent<Pawn>();
            if (defender != null)
            {
                int damage = (int)(GetHurtInfo(0, defender.DefaultBodyType, isCrit) * WeaponManager);
                //不处理当前武器的掉血效果 直接吧base武器的掉血送到服务器
                defender.OnHit(_owner, damage, hit.transform.position, direction, BodyType.Bunker, hit.GetComponent<Collider>().gameObject, isCrit);
            }
        }
    }

    /// <summary>
    /// Uses the HObject on the hit transform; objects on layer 9 that are neither an obstacle chunk
    /// nor a barrel take nothing.
    /// </summary>
    public virtual void OnHitBunker(RaycastHit hit, bool isCrit)
    {
        HObject hObject = (hit.transform).GetComponent<HObject>();
        ObstacleChunk chunk = hObject as ObstacleChunk;
        if (chunk != null)
        {
            //distance 参数 应该是当前武器和被击中物的距离
            float distance = hit.distance;
            int damage = (int)(GetHurtInfo(distance, BodyType.Bunker, isCrit) * WeaponManager);
            //不处理当前武器的掉血效果 直接吧base武器的掉血送到服务器

            if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
            {
                var player = _owner as ActionController;
                player.ActionSender.SendShootData(Vector3.forward, chunk.NetID, BodyType.Bunker, Vector3.zero, damage, _owner.transform.eulerAngles.y);
            }
            // Obstacle damage is applied locally only outside PvP; in PvP, only the report from
            // local or offline shooters carries it.
            if (PvpManager.IsPvPMode == false)
            {
                chunk.TakeDamage(_owner, damage, hit.point);
            }
        }
        else if ((hObject as PvpBarrel) != null)
        {
            PvpBarrel barrel = hObject as PvpBarrel;
            if (barrel != null)
            {
                float distance = hit.distance;
                int damage = (int)(GetHurtInfo(distance, BodyType.Barrel, isCrit) * WeaponManager);
                // Client players that are not robots apply zero barrel damage, and in PvP that
                // zero is also what they report.
                if (_owner._aiAgent.IsClientPlayer && !_owner._aiAgent.IsRobot())
                {
                    damage = 0;
                }
                //不处理当前武器的掉血效果 直接吧base武器的掉血送到服务器
                barrel.OnHit(_owner, damage, hit.point, Vector3.zero, BodyType.Barrel, null, false);
                if (PvpManager.IsPvPMode)
                {
                    if (_owner._aiAgent.IsLocalPlayer || _owner._aiAgent.IsOfflinePlayer)
                    {
                        var player = _owner as ActionController;
                        player.ActionSender.SendShootData(Vector3.forward, barrel.NetID, BodyType.Barrel, barrel.transform.position, damage, _owner.transform.eulerAngles.y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The raycast result is ignored; the trail ends 10 times the given vector from the muzzle, and
    /// the aimer records a miss.
    /// </summary>
    protected virtual void OnMiss(RaycastHit rst, Vector3 direction)
    {
        GenerateBulletFlyEffect(_port.position + direction * 10);
        _aimer.OnMissTarget();
    }

    /// <summary>
    /// Counts down by frame time, so a 0.5 s reload at 60 frames per second ends after about 30
    /// frames; firing flags are held false throughout.
    /// </summary>
    protected virtual void OnReload()
    {
        _currReloadTime -= Time.deltaTime;

        _isFiring = false;
        _owner._aiAgent.IsFiring = false;

        if (_currReloadTime <= 0)
        {
            _currAmmo = _ammoPerCharge;
            _isReloading = false;
            // Firing restarts on its own only if it was still wanted and the weapon is not a
            // sniper gun.
            if (_isWantFire && _type != WeaponType.Snipe)
            {
                StartFire();
            }
            _owner._aiAgent.OnReloadOver(this);
        }
    }

    /// <summary>
    /// Without WeaponData, all stats come from the config; with it, the per-level values apply,
    /// including PvP damage. The bullet count always comes from the config, and both branches
    /// recompute the delay and refill the clip.
    /// </summary>
    protected virtual void OnWeaponUpgrade()
    {
        if (_detail == null)
        {
            _bullPerShot = Mathf.Max(1, _weaponInfo.buts_per_fire);
            _damage = _weaponInfo.hurt / _bullPerShot;
            _fireRate = _weaponInfo.fire_speed;
            _fireDelay = 1.0f / _fireRate;
            _fireRange = _weaponInfo.fire_range;
            _reloadTime = _weaponInfo.reload_time;
            _dftReloadTime = _reloadTime;
            _critProbablity = _weaponInfo.crit;
            _ammoPerCharge = (int)_weaponInfo.clip;
            _pernetrate = _weaponInfo.penetrate;
            _currAmmo = _ammoPerCharge;
        }
        else
        {
            _bullPerShot = Mathf.Max(1, _weaponInfo.buts_per_fire);
            _damage = _detail.damage.Value / _bullPerShot;
            _damagePVP = _detail.damagePVP.Value / _bullPerShot;
            _fireRate = _detail.shotsPerSec.Value;
            _fireDelay = 1.0f / _fireRate;
            _fireRange = _detail.range.Value;
            _reloadTime = _detail.reload.Value;
            _dftReloadTime = _reloadTime;
            _critProbablity = _detail.crit.Value;
            _ammoPerCharge = _detail.ammo.Value;
            _pernetrate = _detail.penetrate.Value;
            _currAmmo = _ammoPerCharge;
        }
    }

    // 外界API调用
    public virtual void SetAmmo(int value)
    {
        if (_type == WeaponType.Snipe)
            return;
        _ammoPerCharge = value;
        _currAmmo = _ammoPerCharge;
        if (_owner._aiAgent is AIPlayerBase)
        {
            (_owner._aiAgent as AIPlayerBase).OnReloadOver(this);
        }
    }
    public virtual void SetFireRate(float value)
    {
        _fireRate = value;
        _fireDelay = 1.0f / _fireRate;
    }
    /// <summary>
    /// Needs _weaponInfo from InitWeaponData; integer division stores 16 for 50 split over 3
    /// bullets.
    /// </summary>
    public virtual void SetWeaponDamage(int value)
    {
        _damage = value / Mathf.Max(1, _weaponInfo.buts_per_fire);
    }

    /// <summary>
    /// Scales from the base time, so a factor of 0.8 on 0.5 always gives 0.4 whatever earlier calls
    /// did; a countdown already running keeps its old value.
    /// </summary>
    public virtual void SetReloadSpeedFactor(float reloadSpeedFactor)
    {
        _reloadTime = _dftReloadTime * reloadSpeedFactor;
        _reloadFactor = reloadSpeedFactor;
    }

    /// <summary>
    /// Compounds across calls: 0.5 × 0.8 = 0.4, then 0.4 × 0.8 = 0.32, which is clamped up to 0.35.
    /// </summary>
    public virtual void SetSwitchSpeedFactor(float switchWeaponFactor)
    {
        _equipTime = _equipTime * switchWeaponFactor;
        // 0.35为最小的可能值
        if (_equipTime < 0.35f)
        {
            _equipTime = 0.35f;
        }
    }

    /// <summary>
    /// Ignored for the local player, so both the aimer and _hitPercent keep their old values in
    /// that case.
    /// </summary>
    public virtual void SetBotHitPercent(int newHitPercent)
    {
        if (!_owner._aiAgent.IsLocalPlayer)
        {
            _aimer.SetHitPercent(newHitPercent);
            _hitPercent = newHitPercent;
        }
    }

    /// <summary>
    /// _targetPawn is null when the target has no Pawn component, which turns off the attack events
    /// and the zip sound chance that depend on it.
    /// </summary>
    public virtual void SetTarget(GameObject target)
    {
        _target = target;
        if (target != null)
        {
            Pawn targetPawn = target.GetComponent<Pawn>();
            _targetPawn = targetPawn;
        }
        else
        {
            _targetPawn = null;
        }
    }

    public virtual void SetLaserRayAimPoint(Vector3 aimPoint)
    {
    }

    public virtual void SetBotAimPoint(Vector3 aimPoint)
    {
        _botAimPoint = aimPoint;
    }

    public virtual Vector3 GetBotAimPoint()
    {
        return _botAimPoint;
    }

    /// <summary>
    /// Priority order: the explicit aim point, the target's head bone, the target's root raised 1
    /// unit, a plain target object, then the point _fireRange ahead of the muzzle.
    /// </summary>
    public virtual Vector3 GetBotAimPosition()
    {
        if (_botAimPoint.magnitude > 0.1f)
        {
            return _botAimPoint;
        }

        Vector3 realPos = Vector3.zero;
        if (_targetPawn != null)
        {
            Transform headBone = _targetPawn.GetPosByBodyPart(BodyPart.HEAD);
            if (headBone != null)
            {
                realPos = headBone.position;
            }
            else
            {
                realPos = _targetPawn.transform.position;
                realPos.y += 1.0f;
            }
        }
        else
        {
            realPos = _target != null ? _target.transform.position : _port.position + _fireRange * _port.forward;
        }
        return realPos;
    }

    ///// 增加瞄准误差
    public virtual bool GetBotSweepPosition( out Vector3 realPos)
    {
        if (_botAimPoint.magnitude > 0.1f) //目标点 攻北后为_botAimPoint == Vector3.zero
        {
            realPos = _botAimPoint;
        }

        // Each call aims at a point 6 to 19 units short of the target along the muzzle's forward
        // axis, re-rolled every call, and moves toward the target by sweepCount / 10. With an
        // offset of 10 at step 3, the aim lands 7 units short.
        Vector3 targetPos = Vector3.zero; 
        if (_targetPawn != null)
        {
            targetPos = _targetPawn.transform.position;
        }
        else
        {
            targetPos = _target != null ? _target.transform.position : _port.position + _fireRange * _port.forward;
        }
        //先不改y轴 到目标点之后有机率向下偏移
        if (sweepCount <= totalCount)
        {
            targetPos.y = 0;
        }
        //这个多打一个点，是为了让枪口随机一秒、
        Vector3 raymanPos = targetPos - (float)UnityEngine.Random.Range(6,20) * _port.forward; //这个决定是从枪口刺出去远一点好还是近一点好（近一点好，如果不是近，是不是起始点超过目标会穿透		
        if (sweepCount <= totalCount)
        {
            raymanPos.y = 0;
        }
        // Lerp clamps t at 1, so from step 10 onward the aim is the target position itself.
        realPos = Vector3.Lerp(raymanPos, targetPos, sweepCount * 1.0f / totalCount);
        if (sweepCount <= totalCount)
        {
            realPos.y = 0;
        }
        sweepCount++;

        // The count is compared after the increment, so the first 9 calls after a reset return
        // true and later ones return false until Reload resets the sweep.
        if (sweepCount < totalCount)
        {
            return true;
        }
        return false;
    }
    public virtual bool IsSnipeGun()
    {
        return _type == WeaponType.Snipe;
    }
}
