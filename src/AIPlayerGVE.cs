/*
 * Controls the locally played character in a cover-based shooter. Input calls such as StartFire,
 * Crouch, Stand, GoLeftBunker and GoRightBunker request state changes, and OnTaskEnter/OnTaskQuit
 * respond to each state with camera field of view, animation crossfades, crosshair changes and
 * facing. Awake wires up the movement agent, weapon manager, helper manager and camera; OnBorn
 * then builds weapons, skills and hit points from the owner's config data. Many actions are also
 * reported through the owner's gveActionSender, and Update sends the yaw about once a second when
 * it has drifted more than 10 degrees. Incoming damage becomes a health sync only on the room
 * host.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// These attributes make Unity add the components that Awake fetches, so the GetComponent lookups
/// below find an instance on this object.
/// </summary>
[RequireComponent(typeof(PVEMoveAgent))]
[RequireComponent(typeof(PVEWeaponManager))]
[RequireComponent(typeof(LansquenetManager))]
public class AIPlayerGVE : AIPlayerBase
{
    public TutorialPhaseBase tutorial { get; set; }
    #region members
    /// <summary>
    /// Set by PlayWin and cleared in OnBorn; while it is true, the reload callbacks skip their
    /// network messages and reload animations.
    /// </summary>
    protected bool _onPlayWin = false;
    public GameObject playerModel;
    #endregion

    #region methods
    public AIPlayerGVE() {}

    protected override void Awake()
    {
        // Assigned before base.Awake so the value is already in place while base initialization
        // runs.
        _groupId = Ixvovik.GROUP_ID.LocalPlayer;
        base.Awake(); 

        _moveAgent = GetComponent<PVEMoveAgent>();
        _weaponManager = GetComponentInChildren<PVEWeaponManager>();
        _lansquenetMng = GetComponent<LansquenetManager>();
        // Finds a scene object by the exact name "Camera"; if none exists, Find returns null and
        // the GetComponent call throws a NullReferenceException.
        _cameraController = GameObject.Find("Camera").GetComponent<PVECameraController>();

        _moveAgent.Init(this);
        _playerEffect.Init(this);
    }

    /// <summary>
    /// Config slot 0 becomes the main weapon and enables the master; slot 1 is created as the
    /// additional weapon; missing or null slots are skipped. The ammo factor and reload parameters
    /// are applied in every case.
    /// </summary>
    private void InitWeapons()
    {
        HWeapon mainWeapon = null;
        HWeapon addWeapon = null;
        WeaponData[] weaponIds = _acOwner.ConfigData.playerWeapons;
        if (weaponIds.Length >= 1 && weaponIds[0] != null)
        {
            mainWeapon = _weaponManager.CreateWeaponByDetail(weaponIds[0]);
            _weaponManager.EnableMaster();
        }
        if (weaponIds.Length >= 2 && weaponIds[1] != null)
        {
            addWeapon = _weaponManager.CreateWeaponByDetail(weaponIds[1]);
        }
        _weaponManager.SetWeaponAmmoFactor(2f);
        _weaponManager.SetPlayerAndLansWeaponParam(_acOwner.ConfigData.reloadSpeedFactor);
    }

    /// <summary>
    /// Resolves each configured skill id through the DAO and copies its icon name back into the
    /// config entry, so the UI's InitItems sees icons. Then hands the list to the weapon manager
    /// with strength and cooldown factors. InitItems still runs when the skill list is null.
    /// </summary>
    private void InitSkills()
    {
        List<Ixvovik.SkillBase> skills = new List<Ixvovik.SkillBase>();
        if (_acOwner.ConfigData.skills != null)
        {
            for (int i = 0; i < _acOwner.ConfigData.skills.Count; i++)
            {
                Ixvovik.SkillBase skill = Ixvovik.DAO<Ixvovik.SkillBase>.GetById(_acOwner.ConfigData.skills[i].skillId);
                _acOwner.ConfigData.skills[i].icon = skill.szIconName;
                skills.Add(skill);
            }

            _weaponManager.InitPlayerSkill(skills, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);
        }

        PVEUIManager.Instance.InitItems(_acOwner.ConfigData.skills);
    }

    /// <summary>
    /// Does two independent jobs each frame: it finishes a stand-up after StandUpTime, then
    /// throttles the rotation sync. At 60 fps the elapsed time grows about 0.0167 per frame, so
    /// roughly 60 frames pass before the check runs and the counter resets.
    /// </summary>
    protected void Update()
    {
        // _isStanded turns true only once StandUpTime seconds have passed since OnTaskEnter(Std)
        // stored _startStandTIme. Until then, IsStanded is false, so StartFire with a sniper rifle
        // keeps returning without firing.
        if (_stateMech.CurrentState == AI_STATE.Std
            && Time.time - _startStandTIme > StandUpTime)
        {
            _isStanded = true;
        }

        if (_elapseOfCheckSendRotate < S_MinCheckSendRotateSecs)
        {
            _elapseOfCheckSendRotate += Time.deltaTime;
            return;
        }
        else
        {
            OnCheckSendRotateToSrv();
            _elapseOfCheckSendRotate = 0;
        }
    }

    /// <summary>
    /// Advances to the next stage. It stops firing, copies the current bunker's route waypoints,
    /// and only then replaces curBunker with the next stage's start bunker. The route must be read
    /// before that swap. It then starts the path move and hides the battle controls.
    /// </summary>
    public void OnNotifyMove()
    {
        _weaponManager.MasterWeapon.StopFire(false);
        PVEUIManager.Instance.ReleaseFireButton();

        _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_PATH;
        List<WayPoint> wayPoints = new List<WayPoint>();
        
        for (int i = 0; i < _moveInfo.curBunker.Route.GetComponent<Route>().wayPoints.Length; ++i)
        {
            wayPoints.Add(_moveInfo.curBunker.Route.GetComponent<Route>().wayPoints[i].GetComponent<WayPoint>());
        }
        _moveInfo.wayPoints = wayPoints;
        _moveInfo.curBunker = _moveInfo.curBunker.NextStageStartBunker.GetComponent<Bunker>();

        _moveAgent.StartMove(_moveInfo);
        _sndEffect.PlayWinGo();
        PVEUIManager.Instance.HideBattleControl();
        _lansquenetMng.OrderLansquenetLeaveScene();
    }

    /// <summary>
    /// Places the pawn directly at the bunker's cover position and runs OnMoveEnd as though it had
    /// walked there, so Hiding, facing and bunker application all happen the same way.
    /// </summary>
    public override void GotoBunker0(Bunker bunker)
    {
        _moveInfo.curBunker = bunker;
        cachedTr.position = bunker.GetCoverPosition();
        OnMoveEnd();
    }

    /// <summary>
    /// destPos and type are filled in before the Move request, because entering Move passes
    /// _moveInfo to StartMove.
    /// </summary>
    public override void FindPathToPos(Vector3 dest, Bunker appliedBunker)
    {
        _moveInfo.destPos = dest;
        _moveInfo.type = PVEMoveAgent.MoveType.NAVMESH;
        StateMech.SetNextState(AI_STATE.Move, true);
        ApplyBunker(appliedBunker);
    }

    public void SendPlayerEventToAI(PlayerEvent playerEvent)
    {
        if (PVEGameManager.Instance.gameLevel == null)
        {
            return;
        }
    }
    #region life Cycle
    /// <summary>
    /// Toggles only the model and the master weapon's object; the second weapon's object is left as
    /// it is.
    /// </summary>
    public override void SetVisible(bool visible)
    {
        playerModel.SetActive(visible);
        _weaponManager.MasterWeapon.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Turns the pawn to the camera's yaw, clears the Layer1 animation (where reload and weapon
    /// change play) and starts the win clip.
    /// </summary>
    public void PlayWin()
    {
        _onPlayWin = true;
        transform.eulerAngles = new Vector3(0, _cameraController.Core.transform.eulerAngles.y, 0);
        AniAgent.CrossFade("Layer1.None", 0.1f);
        AniAgent.CrossFade("Base.Win", 0.1f);
        // Invoke locates the method by its string name, so renaming PlayWinYes would stop the
        // delayed sound without any compile error.
        this.Invoke("PlayWinYes", 1f);
    }

    /// <summary>
    /// Sets the hit points straight to zero instead of applying damage, then goes through the
    /// normal death path.
    /// </summary>
    public void Suicide()
    {
        _acOwner._hitPoint.Value = 0f;
        OnDie(false);
    }
    
    private void PlayWinYes()
    {
        _sndEffect.PlayWinYes();
    }

    /// <summary>
    /// Order matters: the weapon manager is initialised before InitWeapons creates weapons through
    /// it, and the crosshair is set after InitWeapons has made the master weapon. Hit points get 0
    /// followed by the config hp three times, and the UI is told the new value.
    /// </summary>
    protected override void OnBorn()
    {
        _onPlayWin = false;
        _weaponManager.Init(_acOwner, _acOwner._hand);
        InitWeapons();
        InitSkills();
        if (buffManager != null)
        {
            buffManager.Init(_acOwner);
        }
        _acOwner._defaultHitPoint = _acOwner.ConfigData.hp;
        _acOwner._hitPoint.Init(0.0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);
        PVEUIManager.Instance.OnPlayerHpChange(_acOwner._hitPoint.Value, _acOwner.ConfigData.hp, 0);
        _moveInfo.MoveSpeed = _acOwner.ConfigData.speed;
        PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_weaponManager.MasterWeapon, true);
        StateMech.SetNextState(AI_STATE.Idle, false);
    }

    /// <summary>
    /// Every state change is pushed to the UI first. For every state other than Std, the x and z
    /// components of the rotation quaternion are cleared.
    /// </summary>
    protected override void OnTaskEnter(AI_STATE state)
    {
        PVEUIManager.Instance.OnPlayerStateChange(state);
        if (state != AI_STATE.Std)
        {
            Quaternion angle = _acOwner.gameObject.transform.rotation;
            angle.x = 0;
            angle.z = 0;
            _acOwner.gameObject.transform.rotation = angle;
        }
        switch (state)
        {
            case AI_STATE.Move:
                _cameraController.ChangeFOV(_cameraController.DefaultFOV, false, 1f);
                // The bool cast uses Unity's object test, so it is false for a null or destroyed
                // bunker.
                if ((bool)_moveInfo.curBunker)
                {
                    _cameraController.SetProperties(_moveInfo.curBunker._cameraProperty, false);
                }
                // Only the BUNKER move type uses MoveBlend; NAVMESH, BUNKER_ROUTE and BUNKER_PATH
                // moves all use MoveUp.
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
                _cameraController.ChangeFOV(_cameraController.DefaultFOV, false, 1f);
                AniAgent.CrossFade("Hide.Crouch", 0.1f);
                SendPlayerEventToAI(PlayerEvent.Crouch);
                // Hiding faces the bunker's PlayerYaw; standing, below, faces the opposite way.
                cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z);
                break;
            case AI_STATE.Std:
                _cameraController.ChangeFOV(_weaponManager.MasterWeapon.IsSnipeGun() ? _cameraController.SniperFOV : _cameraController.StandFOV, false, 1f);
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);
                PVEUIManager.Instance.crosshairMng.SetDefaultCrossfireEnable(false);
                SendPlayerEventToAI(PlayerEvent.Stand);
                _startStandTIme = Time.time;
                // Flips the yaw by 180 while keeping it within -180..180 for inputs in that range.
                // For example, PlayerYaw 30 gives -150, PlayerYaw -90 gives 90, and PlayerYaw 0
                // takes the else branch and gives 180.
                if (_moveInfo.curBunker.PlayerYaw > 0f)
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

    /// <summary>
    /// Leaving Std restores the default crosshair and clears _isStanded, so the next stand has to
    /// wait StandUpTime again.
    /// </summary>
    protected override void OnTaskQuit(AI_STATE state)
    {
        if (state == AI_STATE.Std)
        {
            PVEUIManager.Instance.crosshairMng.SetDefaultCrossfireEnable(true);
            _isStanded = false;
        }
    }

    /// <summary>
    /// Locks the state machine after entering Dead; Reborn unlocks it. The isSuicide flag is not
    /// read.
    /// </summary>
    public override void OnDie(bool isSuicide = false)
    {
        _moveAgent.StopMove(true);
        _stateMech.SetNextState( AI_STATE.Dead, false );
        _stateMech.LockState = true;
        AniAgent.CrossFade("Base.Death", 0.1f);
        _acOwner.gveActionSender.SendDead();
    }

    /// <summary>
    /// Dead or invincible pawns ignore hits. Every client shows the hit in the UI, but only the
    /// room host computes damage and sends it. Local hit points are not changed here.
    /// </summary>
    public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, Ixvovik.BodyType type = Ixvovik.BodyType.None
        , GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0, bool needLockBlood = false)
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }
        
        if (_acOwner.IsInvincible)
        {
            return;
        }

        PVEUIManager.Instance.OnPlayerBeHit(attack, _acOwner);

        if (!GVEManager.Instance.IsRoomHost)
        {
            return;
        }

        // Armor scales damage by 10000/(10000+armor). With armor 2500, 100 damage becomes
        // 100*10000/12500 = 80; with armor 0 the damage is unchanged.
        damage *= (10000f / (10000f + _acOwner.ConfigData.armor));

        // Sends the current hit points and the negated damage; the int casts truncate toward zero,
        // so 80.9 damage is sent as -80.
        _acOwner.gveActionSender.SendPlayerHealthSync((int)_acOwner._hitPoint.Value, -(int)damage);
    }

    /// <summary>
    /// The reload indicator appears even during the win pose. Otherwise the reload is reported, the
    /// Layer1 reload clip plays, and the pawn drops into Hiding unless it is moving.
    /// </summary>
    public override void OnReloadStart(HWeapon weapon)
    {
        PVEUIManager.Instance.crosshairMng.ShowReloadIndicator(weapon);
        if (_onPlayWin)
        { return; }
        _acOwner.gveActionSender.SendPlayerReload();
        AniAgent.CrossFade("Layer1.Reload", 0.1f);
        if (_stateMech.CurrentState != AI_STATE.Move)
        {
            _stateMech.SetNextState(AI_STATE.Hiding, false);
        }
    }
    /// <summary>
    /// The UI's reload-over notice is sent only for the master weapon; its flag is true when the
    /// pawn is not in Std.
    /// </summary>
    public override void OnReloadOver(HWeapon weapon)
    {
        if (_onPlayWin)
        { return; }
        _acOwner.gveActionSender.SendPlayerReloadEnd();
        if (weapon == _weaponManager.MasterWeapon)
        {
            PVEUIManager.Instance.OnCurrentWeaponReloadOver(weapon, StateMech.CurrentState != AI_STATE.Std);
        }
        AniAgent.CrossFade("Layer1.None", 0.1f);
    }
    /// <summary>
    /// Records the arrival yaw as last sent, so the next rotation check measures drift from this
    /// facing and does not fire at once. Always returns true.
    /// </summary>
    public override bool OnMoveEnd()
    {
        StateMech.SetNextState(AI_STATE.Hiding, false);
        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z);
        ApplyBunker(_moveInfo.curBunker);
        PVEUIManager.Instance.OnMoveToBunker(_moveInfo.curBunker);
        PVEUIManager.Instance.ShowBattleControl();
        _lastSendRotateY = cachedTr.eulerAngles.y;
        return true;
    }
    /// <summary>
    /// The ammo UI updates on every shot; the shoot animation plays only in Std, with one clip for
    /// shotguns and another for every other type.
    /// </summary>
    public override void OnFireAmmo(int cur, int total)
    {
        PVEUIManager.Instance.OnFireAmmo(cur, total);
        if (StateMech.CurrentState != AI_STATE.Std)
        { return; }
        if (_weaponManager.MasterWeapon._type == WeaponType.Shotgun)
        {
            AniAgent.CrossFade("Shoot.ShortGun", 0.1f);
        }
        else
        {
            AniAgent.CrossFade("Shoot.Rifle", 0.1f);
        }
    }
    /// <summary>
    /// While standing, the FOV returns to StandFOV. For a sniper rifle, a crouching pawn gets the
    /// default crosshair and a standing pawn has all crosshairs hidden; other weapons get their own
    /// crosshair, with the flag set when not standing.
    /// </summary>
    public override void OnSwitchWeapon()
    {
        HWeapon weapon = _weaponManager.MasterWeapon;
        if (IsStanded())
        {
            _cameraController.ChangeFOV(_cameraController.StandFOV, false, 1f);
        }
        if (weapon.IsSnipeGun())
        {
            PVEUIManager.Instance.crosshairMng.HideReloadIndicator();
            if (!IsStanded())
            {
                PVEUIManager.Instance.crosshairMng.SetDefaultCrossfireEnable(true);
            }
            else
            {
                PVEUIManager.Instance.crosshairMng.HideAllCrosshairs();
            }
        }
        else
        {
            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(weapon, !IsStanded());
        }
    }
    /// <summary>
    /// Reports the id of the current second weapon at the moment the switch begins; a dead pawn
    /// sends nothing.
    /// </summary>
    public override void OnSwitchWeaponStart()
    {
        if (!_acOwner.IsAlived)
        { return; }
        _acOwner.gveActionSender.SendPlayerSwitchWeapon(_weaponManager.SecondWeapon.WeaponInfo.id);
        AniAgent.CrossFade("Layer1.ChangeWeapon", 0.1f);
    }

    public override void OnWeaponEnabled()
    {
        HWeapon weapon = _weaponManager.MasterWeapon;
        PVEUIManager.Instance.control.OnEquipWeapon(weapon.GetInstanceID(), weapon.CurrAmmo, weapon._ammoPerCharge);
    }

    /// <summary>
    /// Sniper FOV is restored only when the pawn is standing, the master is a sniper rifle, and no
    /// skill is active.
    /// </summary>
    public override void OnSwitchWeaponEnd(bool hasAmmo)
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }
        if (IsStanded()
             && _weaponManager.MasterWeapon.IsSnipeGun()
             && !_weaponManager.IsInSkillState())
        {
            _cameraController.ChangeFOV(_cameraController.SniperFOV, false, 1f);
        }
        if (_weaponManager.MasterWeapon.IsSnipeGun())
        {
            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_weaponManager.MasterWeapon, !IsStanded());
        }
    }
    
    /// <summary>
    /// Only Grenade and RPG map to player events; every other skill type is ignored.
    /// </summary>
    public override void OnPrepareSkill(SkillType type)
    {
        switch (type)
        {
            case SkillType.Grenade:
                SendPlayerEventToAI(PlayerEvent.ThrowGrenade);
                break;
            case SkillType.RPG:
                SendPlayerEventToAI(PlayerEvent.LaunchRocket);
                break;
        }
    }
    #endregion

    #region action control

    public override void OnStartFire()
    {
        if (tutorial != null)
        {
            tutorial.OnStartFire(_weaponManager.MasterWeapon);
        }
    }

    /// <summary>
    /// Tracks changes in what the master weapon aims at and returns it. A null aim ends the old
    /// target; a new aim ends and hides the old one, then sets the weapon target. ActionController
    /// targets receive AimingStart/AimingEnd through their AI agent. An unchanged aim does nothing.
    /// </summary>
    public override Pawn GetCurrentAimed()
    {
        if (_weaponManager.MasterWeapon == null)
        {
            return null;
        }
        Pawn aimed = _weaponManager.MasterWeapon.GetCurAimed();

        if (aimed == null)
        {
            if (_target != null)
            {
                if (_target is ActionController)
                {
                    ActionController ctr = _target as ActionController;
                    ctr._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingEnd);
                }
                else
                {
                    _target.HideHPBar();
                }
            }
            _target = null;
        }
        else if (aimed != _target)
        {
            if (_target != null)
            {
                if (_target is ActionController)
                {
                    ActionController ctr = _target as ActionController;
                    ctr._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingEnd);
                }
                _target.HideHPBar();
            }
            _target = aimed;
            _weaponManager.MasterWeapon.SetTarget(_target.gameObject);
            if (_target is ActionController)
            {
                ActionController ctr = _target as ActionController;
                ctr._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingStart);
            }
            // [Comment] 在这里调用 ShowHPBar，血量第一次时才会显示满血
            else if (_target is VehicleController && _target.IsAlived)
            {
                _target.ShowHPBar();
            }
        }

        return aimed;
    }

    public override void ReloadAmmo()
    {
        _weaponManager.MasterWeapon.Reload();
    }

    /// <summary>
    /// Firing is blocked during a reload. A sniper rifle that is not standing only requests Stand,
    /// so the player must fire again once standing. Other weapons stand and fire in the same call.
    /// </summary>
    public override void StartFire()
    {
        if (_weaponManager.MasterWeapon.IsReloading)
        { return; }
        if (!IsStanded())
        {
            if (_weaponManager.MasterWeapon.IsSnipeGun())
            {
                Stand();
                return;
            }
            else
            {
                Stand();
            }           
        }
        // Runs only when not already firing. The yaw is synced first so the server has the current
        // facing, then TaskManager is notified with this pawn as the event's victim.
        if ( ! _weaponManager.MasterWeapon.IsFiring)
        {
            OnCheckSendRotateToSrv();
            TaskEventData data = new TaskEventData();
            data.victim = this;
            TaskManager.Instance.OnFire( data );
            _weaponManager.MasterWeapon.StartFire();
        }
    }
    public override void BeginSlide()
    {
        // The int Range excludes its upper bound, so the index is 1 or 2, giving Slide_1 or
        // Slide_2.
        int slideIndex = UnityEngine.Random.Range( 1, 3);

        string slideAction = string.Format("Base.Move.Slide_{0}", slideIndex);
        AniAgent.CrossFade( slideAction, 0.1f);
    }
    
    public override void Flip( bool flip )
    {
        _acOwner._aniAgent.Flip(flip);
    }

    //  下蹲
    public override void Crouch()
    {
        if (tutorial != null)
        {
            tutorial.OnCrouchDown();
        }
        // The tutorial hears every crouch, but a network message goes out only on an actual change
        // into Hiding.
        if (_stateMech.CurrentState != AI_STATE.Hiding)
        {
            _acOwner.gveActionSender.SendPlayerCrouch(transform.position);
            _stateMech.SetNextState( AI_STATE.Hiding, false );
        }
    }
    //  站立
    public override void Stand()
    {
        // Repeated Stand calls, such as those from StartFire while still rising, send nothing once
        // the state is already Std.
        if (_stateMech.CurrentState != AI_STATE.Std)
        {
            _acOwner.gveActionSender.SendPlayerStand();
            _stateMech.SetNextState( AI_STATE.Std , false );
        }
    }

    public override void LockedByGrenade(GameObject projecile)
    {
        base.LockedByGrenade(projecile);
        if (tutorial != null)
        {
            tutorial.OnLockWarning();
        }
    }

    /// <summary>
    /// With no right bunker, nothing moves but the tutorial is still notified. A second press in
    /// the direction already being travelled is ignored. curBunker already names the destination
    /// during a move, so reversing mid-move builds the route from that destination's side route.
    /// The right side sends 1 to SendPlayerSwitchCover, the left side 0.
    /// </summary>
    public override void GoRightBunker()
    {
        if (!CanSwithBunker()) { return; }
        if ( _onSkill )
        {
            _weaponManager.StopAllSkill();
        }
        if (_moveInfo.curBunker._rightBunker)
        {
            if (_moveInfo.IsMoving && _moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.RIGHT ) { return; }
            _moveAgent.StopMove(false);

            _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
            _moveInfo.wayPoints = new List<WayPoint>(_moveInfo.curBunker._rightBunkerRoute.PathWayPoints);
            _moveInfo.curBunker = _moveInfo.curBunker._rightBunker;
            _cameraController.SetFieldSize(_moveInfo.curBunker, false);

            _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_ROUTE;

            _acOwner.gveActionSender.SendPlayerSwitchCover(1, _moveInfo.curBunker.GetCoverPosition());
            StateMech.SetNextState(AI_STATE.Move, true);
        }
        if (tutorial != null)
        {
            tutorial.OnMoveRight();
        }
    }

    /// <summary>
    /// Mirrors GoRightBunker for the left neighbour, using the left route and cover index 0.
    /// </summary>
    public override void GoLeftBunker()
    {
        if (!CanSwithBunker()) { return; }
        if (_onSkill)
        {
            _weaponManager.StopAllSkill();
        }

        if (_moveInfo.curBunker._leftBunker)
        {
            if (_moveInfo.IsMoving && _moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.LEFT ) { return; }
            _moveAgent.StopMove( false );
            _moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
            _moveInfo.wayPoints = new List<WayPoint>(_moveInfo.curBunker._leftBunkerRoute.PathWayPoints);
            _moveInfo.curBunker = _moveInfo.curBunker._leftBunker;
            _cameraController.SetFieldSize(_moveInfo.curBunker, false);

            _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_ROUTE;

            _acOwner.gveActionSender.SendPlayerSwitchCover(0, _moveInfo.curBunker.GetCoverPosition());
            StateMech.SetNextState(AI_STATE.Move, true);
        }
        if (tutorial != null)
        {
            tutorial.OnMoveLeft();
        }
    }

    /// <summary>
    /// GotoBunker0 asks for Hiding while the state is still locked from OnDie, so Hiding is set
    /// again after unlocking. Both weapons are refilled, hit points are reset and synced with a
    /// zero delta, and five seconds of invincibility make OnHit ignore hits.
    /// </summary>
    public override void Reborn()
    {
        PVECameraController.Instance.Init(0f);
        GotoBunker0(CurrentBunker);
        _playerEffect.PlayReborn();
        _playerEffect.PlayInvisible();
        _weaponManager.MasterWeapon.FastReload();
        if (_weaponManager.SecondWeapon != null)
        {
            _weaponManager.SecondWeapon.FastReload();
        }
        _acOwner._ragdollAgent.ResetRagdoll();
        _acOwner._aniAgent.Reable();
        _stateMech.LockState = false;
        _stateMech.SetNextState(AI_STATE.Hiding, false);
        _acOwner._hitPoint.Init(0.0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);
        _acOwner.gveActionSender.SendPlayerHealthSync((int)_acOwner._hitPoint.Value, 0);
        _acOwner.SetInvincible(true, 5f);
    }
    #endregion

    #region inquire

    /// <summary>
    /// True only in Move with type BUNKER; BUNKER_ROUTE, BUNKER_PATH and NAVMESH moves all return
    /// false.
    /// </summary>
    public bool IsInSwitchBunker()
    {
        if (_stateMech.CurrentState == AI_STATE.Move)
        {
            return _moveInfo.type == PVEMoveAgent.MoveType.BUNKER;
        }
        return false;
    }

    public override bool IsStanded()
    {
        return _isStanded;
    }

    public override Bunker CurrentBunker
    {
        get { return _moveInfo.curBunker; }
    }
    #endregion

    #region private methods
    /// <summary>
    /// The yaw last sent to the server; OnMoveEnd also sets it on arrival.
    /// </summary>
    private float _lastSendRotateY;
    /// <summary>
    /// Smallest yaw change, in degrees, that triggers a send.
    /// </summary>
    private static float S_MinSendRotateOffset = 10f;
    /// <summary>
    /// Seconds between rotation checks in Update.
    /// </summary>
    private static float S_MinCheckSendRotateSecs = 1f;
    private float _elapseOfCheckSendRotate;
    /// <summary>
    /// Skipped while moving. Compares the raw yaw difference with no wrap-around: from 100 to 112
    /// sends, from 100 to 108 does not, and from 350 to 5 gives -345 and sends.
    /// </summary>
    private void OnCheckSendRotateToSrv()
    {
        if (_moveInfo.IsMoving)
        {
            return;
        }

        float eulerY = transform.eulerAngles.y;

        float offset = eulerY - _lastSendRotateY;
        if (offset > S_MinSendRotateOffset || offset < -S_MinSendRotateOffset)
        {
            _acOwner.gveActionSender.SendPlayerRotate(eulerY, 0);
            _lastSendRotateY = eulerY;
        }
    }

    #endregion
    #endregion
}
