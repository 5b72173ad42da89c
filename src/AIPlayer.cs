/*
 * Drives the locally controlled player in the cover-shooter mode on top of a shared AI base class,
 * turning configuration data, input calls and state-machine transitions into weapon, camera,
 * animation, UI and tutorial updates. OnBorn builds the player from its config: weapon manager,
 * mercenaries, master weapon, decorations, skills, hit points and HUD values, and it ends in Idle.
 * State entry and exit hooks move the player between Move, Hiding and Std, and a timer in Update
 * marks the player as standing once Std has lasted StandUpTime. Firing, reloading, weapon
 * switching and aiming callbacks route through the weapon manager and PVEUIManager, and aiming
 * changes are sent to enemy AI agents.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Ixvovik;

public class AIPlayer : AIPlayerBase
{
    /// <summary>
    /// Optional hook; when set, it is told about stand-up, crouch, fire, grenade lock and bunker
    /// moves so a tutorial step can react.
    /// </summary>
    public TutorialPhaseBase tutorial { get; set; }

    /// <summary>
    /// Set by PlayWin and cleared in OnBorn; while true, the reload callbacks skip their animations
    /// so the win pose is not overridden.
    /// </summary>
    private bool _onPlayWin = false;

    public GameObject playerModel;
    /// <summary>
    /// Filled by initDecoration through its out parameters, so these stay null when the config has
    /// no hat or mask or the pool spawn fails.
    /// </summary>
    public GameObject hatmodel;
    public GameObject maskmodel;

    protected override void Awake()
    {
        // The group id is assigned before base.Awake so the base setup already sees this pawn as
        // the local player.
        _groupId = GROUP_ID.LocalPlayer;
        base.Awake();

        _moveAgent = GetComponent<PVEMoveAgent>();
        _weaponManager = GetComponentInChildren<PVEWeaponManager>();
        _lansquenetMng = GetComponent<LansquenetManager>();
        // The camera controller is looked up by the scene object name "Camera", so the scene must
        // contain an object with that name.
        _cameraController = GameObject.Find("Camera").GetComponent<PVECameraController>();
        _moveAgent.Init(this);
        _playerEffect.Init(this);
    }

    /// <summary>
    /// Runs from OnBorn after _weaponManager.Init has set up the hand and back mounts. The master
    /// weapon and first weapon skill go to the HUD once weapons and skills exist.
    /// </summary>
    private void initWeaponsSystem()
    {
        HWeapon playerMasterWeapon = null;
        InitWeapons(out playerMasterWeapon);
        InitWeaponSkill();
        // The out arguments write straight into the hatmodel and maskmodel fields, which
        // SetVisible later toggles.
        initDecoration(out hatmodel, out maskmodel);
        PVEUIManager.Instance.InitWeapons(playerMasterWeapon, _weaponManager.WeaponSkills[0]);
        _weaponManager.SetPlayerAndLansWeaponParam(_acOwner.ConfigData.reloadSpeedFactor);
    }

    /// <summary>
    /// Only the first config weapon becomes the master weapon; an empty array or a null first entry
    /// leaves master null and enables nothing.
    /// </summary>
    private void InitWeapons(out HWeapon master)
    {
        master = null;
        WeaponData[] weapons = _acOwner.ConfigData.playerWeapons;

        if (weapons.Length >= 1 && weapons[0] != null)
        {
            master = _weaponManager.CreateWeaponByDetail(weapons[0]);
            _weaponManager.EnableMaster();
        }
    }

    /// <summary>
    /// A config value of 0 means no item. Hat and mask share one prefab path pattern, so a hat of 3
    /// spawns "PVE/Decoration/Decoration_3".
    /// </summary>
    private void initDecoration(out GameObject hatG, out GameObject maskG)
    {
        hatG = null;
        maskG = null;

        int hat = _acOwner.ConfigData.hat;
        int mask = _acOwner.ConfigData.mask;

        if (hat != 0)
        {
            string name = string.Format("PVE/Decoration/Decoration_{0}", hat);
            GameObject go = PoolUtils.Spawn(name, EPoolType.Default);
            if (go != null)
            {
                hatG = go;
                // Parenting with worldPositionStays false keeps the prefab's local offset, so the
                // item sits relative to the head bone rather than where it spawned.
                go.transform.SetParent(_acOwner._head, false);
            }
        }

        if (mask != 0)
        {
            string name = string.Format("PVE/Decoration/Decoration_{0}", mask);
            GameObject go = PoolUtils.Spawn(name, EPoolType.Default);
            if (go != null)
            {
                maskG = go;
                go.transform.SetParent(_acOwner._head, false);
            }
        }
    }

    /// <summary>
    /// Looks up each configured weapon skill and writes its icon name back into the config entry.
    /// It then passes the skills and the optional second weapon to the weapon manager, scaled by
    /// the config's strength and cooldown factors.
    /// </summary>
    private void InitWeaponSkill()
    {
        if (_acOwner.ConfigData.weaponSkill != null)
        {
            //设置武器技能
            List<SkillBase> weaponBase = new List<SkillBase>();
            for (int i = 0; i < _acOwner.ConfigData.weaponSkill.Count; ++i)
            {
                SkillBase skillBase = DAO<SkillBase>.GetById(_acOwner.ConfigData.weaponSkill[i].skillId);
                _acOwner.ConfigData.weaponSkill[i].icon = skillBase.szIconName;
                weaponBase.Add(skillBase);
            }

            WeaponData[] weapons = _acOwner.ConfigData.playerWeapons;
            WeaponData secondWeaponD = null;
            // A second weapon is used only if the array has at least two entries and the second is
            // non-null; otherwise null is passed.
            if (weapons.Length >= 2 && weapons[1] != null)
            {
                secondWeaponD = weapons[1];
            }
            _weaponManager.InitWeaponSkill(weaponBase, secondWeaponD, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);

        }
    }

    /// <summary>
    /// Icon names are written into the config skill entries before PVEUIManager.InitItems, so the
    /// item UI gets entries whose icons are already filled in. The UI call and the extra skill with
    /// id 1004 run even when the skill list is null.
    /// </summary>
    private void InitSkills()
    {
        List<SkillBase> skillBase = new List<SkillBase>();
        if (_acOwner.ConfigData.skills != null)
        {
            for (int i = 0; i < _acOwner.ConfigData.skills.Count; ++i)
            {
                SkillBase _skillBase = DAO<SkillBase>.GetById(_acOwner.ConfigData.skills[i].skillId);
                _acOwner.ConfigData.skills[i].icon = _skillBase.szIconName;
                skillBase.Add(_skillBase);
            }

            _weaponManager.InitPlayerSkill(skillBase, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);
        }

        PVEUIManager.Instance.InitItems(_acOwner.ConfigData.skills);

        SkillBase skillBase1004 = DAO<SkillBase>.GetById(1004);
        _weaponManager.AddTutorialSkill(skillBase1004, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);
    }

    protected void Update()
    {
        // _startStandTIme is set on entering Std, so IsStanded stays false during the first
        // StandUpTime seconds of standing. OnTaskQuit clears it again.
        if (_stateMech.CurrentState == AI_STATE.Std && Time.time - _startStandTIme > StandUpTime)
        {
            _isStanded = true;
        }
    }

    /// <summary>
    /// Ends the stage: it stops firing, builds the path from the current bunker's route, and only
    /// then advances curBunker to the next stage's start bunker. The move therefore follows the old
    /// bunker's route toward the new bunker.
    /// </summary>
    public virtual void OnNotifyMove()
    {
        _weaponManager.MasterWeapon.StopFire(false);
        PVEUIManager.Instance.ReleaseFireButton();
        _moveInfo.type = PVEMoveAgent.MoveType.BUNKER_PATH;
        // Each route entry is a GameObject, and its WayPoint component is collected in route
        // order.
        List<WayPoint> wps = new List<WayPoint>();

        foreach (GameObject obj in _moveInfo.curBunker.Route.GetComponent<Route>().wayPoints)
        {
            wps.Add(obj.GetComponent<WayPoint>());
        }

        _moveInfo.wayPoints = wps;
        _moveInfo.curBunker = _moveInfo.curBunker.NextStageStartBunker.GetComponent<Bunker>();
        _moveAgent.StartMove(_moveInfo);

        if (GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
        {
            _sndEffect.PlayWinGo();
        }

        // Battle controls stay hidden until OnMoveEnd shows them again when the player reaches the
        // next bunker.
        PVEUIManager.Instance.HideBattleControl();
        if (_lansquenetMng != null)
        {
            _lansquenetMng.OrderLansquenetLeaveScene();
        }
    }

    /// <summary>
    /// Teleports to the bunker's cover position with no movement and reuses OnMoveEnd, so the
    /// player enters Hiding and the UI updates as after a normal move.
    /// </summary>
    public override void GotoBunker0(Bunker bunker)
    {
        _moveInfo.curBunker = bunker;
        cachedTr.position = bunker.GetCoverPosition();
        OnMoveEnd();
    }

    /// <summary>
    /// Sets up a navmesh move to dest, forces the Move state, which starts the move agent in
    /// OnTaskEnter, and applies the target bunker so the flip check below reads the new bunker.
    /// </summary>
    public override void FindPathToPos(Vector3 dest, Bunker appliedBunker)
    {
        _moveInfo.destPos = dest;
        _moveInfo.type = PVEMoveAgent.MoveType.NAVMESH;
        StateMech.SetNextState(AI_STATE.Move, true);
        ApplyBunker(appliedBunker);

        if (_moveInfo.curBunker.sideType == BunkerSideType.Left)
        {
            Flip(true);
        }
    }

    public void GotoStage()
    {

    }

    /// <summary>
    /// 发送玩家事件给AI
    /// </summary>
    public void SendPlayerEventToAI(PlayerEvent playerEvent)
    {
        if (PVEGameManager.Instance.gameLevel == null)
            return;

        PVEGameManager.Instance.gameLevel.OnPlayerEvent(this, playerEvent);
    }

    /// <summary>
    /// Hat, mask and second weapon are optional and checked for null; the player model and master
    /// weapon are toggled with no check.
    /// </summary>
    public override void SetVisible(bool visible)
    {
        if (hatmodel != null)
            hatmodel.SetActive(visible);
        if (maskmodel != null)
            maskmodel.SetActive(visible);

        playerModel.SetActive(visible);

        _weaponManager.MasterWeapon.gameObject.SetActive(visible);
        if (_weaponManager.SecondWeapon != null)
            _weaponManager.SecondWeapon.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Turns the player to the camera core's yaw minus 35 degrees; a camera yaw of 180 gives 145.
    /// It clears the upper animation layer, plays the win animation and triggers the win sound one
    /// second later through Invoke.
    /// </summary>
    public void PlayWin()
    {
        _onPlayWin = true;
        transform.eulerAngles = new Vector3(0, _cameraController.Core.transform.eulerAngles.y - 35, 0);
        AniAgent.CrossFade("Layer1.None", 0.1f);
        AniAgent.CrossFade("Base.Win", 0.1f);
        Invoke("PlayWinYes", 1f);
    }

    void PlayWinYes()
    {
        _sndEffect.PlayWinYes();
    }

    /// <summary>
    /// Order matters: the weapon manager must be initialised before weapons are created, and skills
    /// come after weapons because InitWeaponSkill feeds the HUD's weapon setup.
    /// </summary>
    protected override void OnBorn()
    {
        _onPlayWin = false;
        _weaponManager.Init(_acOwner, _acOwner._hand, _acOwner._back);

        if (_lansquenetMng != null)
        {
            _lansquenetMng.Init(_acOwner.ConfigData.lansDatas, this);
        }

        initWeaponsSystem();
        InitSkills();

        if (buffManager != null)
        {
            buffManager.Init(_acOwner);
        }

        _acOwner._defaultHitPoint = _acOwner.ConfigData.hp;
        // During an active challenge, a positive carried-over HP is restored, so 350 of 1000
        // starts the stage at 350. Otherwise, or when the carried value is 0, the player starts at
        // full config HP.
        if (GlobalMiscData.Instance.isChallengeGame() && ChallengeManager.Instance.IsOnChallenge &&
            ChallengeManager.Instance.PlayerCurrentHP > 0)
        {
            _acOwner._hitPoint.Init(0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, ChallengeManager.Instance.PlayerCurrentHP);
        }
        else
        {
            _acOwner._hitPoint.Init(0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);
        }
        PVEUIManager.Instance.OnPlayerHpChange(_acOwner._hitPoint.Value, _acOwner.ConfigData.hp, 0);
        PVEUIManager.Instance.OnPlayerSpChange(_acOwner.ConfigData.sp);
        _moveInfo.MoveSpeed = _acOwner.ConfigData.speed;

        PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_weaponManager.MasterWeapon, true);

        StateMech.SetNextState(AI_STATE.Idle, false);

        //旁观模式关卡
        if (TaskLevel.Instance.bossMode != BossMode.None)
        {
            _acOwner._hitPoint.SetMinValue(1);
        }
    }

    /// <summary>
    /// Each state change is reported to the UI first. Every state except Std clears the x and z
    /// parts of the owner's rotation before the state-specific camera and animation setup.
    /// </summary>
    protected override void OnTaskEnter(AI_STATE state)
    {
        PVEUIManager.Instance.OnPlayerStateChange(state);
        if (state != AI_STATE.Std)
        {
            Quaternion rot = _acOwner.gameObject.transform.rotation;
            rot.x = 0;
            rot.z = 0;
            _acOwner.gameObject.transform.rotation = rot;
        }
        switch (state)
        {
            case AI_STATE.Move:
                _cameraController.ChangeFOV(_cameraController.DefaultFOV, false, 1);
                if (_moveInfo.curBunker)
                {
                    _cameraController.SetProperties(_moveInfo.curBunker._cameraProperty);
                }
                // Bunker-to-bunker moves blend straight into the move animation; in Stand boss
                // mode the move-up animation fades in over 1 instead of playing at once.
                if (_moveInfo.type == PVEMoveAgent.MoveType.BUNKER)
                {
                    AniAgent.CrossFade("Base.Move.MoveBlend", 0);

                }
                else if (TaskLevel.Instance.bossMode == BossMode.Stand)
                {
                    AniAgent.CrossFade("Base.Move.MoveUp", 1);
                }
                else
                {
                    AniAgent.CrossFade("Base.Move.MoveUp", 0);
                }
                _moveAgent.StartMove(_moveInfo);
                break;

            case AI_STATE.Hiding:
                _cameraController.ChangeFOV(_cameraController.DefaultFOV, true, 0.3f);
                _cameraController.SetStanddCameraDistanceOffset(false);
                AniAgent.animator.Play("Base.Hide.Crouch");
                SendPlayerEventToAI(PlayerEvent.Crouch);
                // In cover the player faces the bunker's PlayerYaw, keeping the current pitch and
                // roll.
                cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z);
                break;

            case AI_STATE.Std:
                _cameraController.ChangeFOV(_cameraController.StandFOV, true, 0.1f);
                _cameraController.SetStanddCameraDistanceOffset(true);
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);

                PVEUIManager.Instance.crosshairMng.SetDefaultCrossfireEnable(false);

                SendPlayerEventToAI(PlayerEvent.Stand);   //发送站立，而不是站起事件。
                _startStandTIme = Time.time;
                // Standing faces the opposite way from the cover yaw while keeping it within ±180:
                // a PlayerYaw of 90 gives -90 and a PlayerYaw of -30 gives 150.
                if (_moveInfo.curBunker.PlayerYaw > 0)
                {
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, ((float)_moveInfo.curBunker.PlayerYaw - 180f), cachedTr.eulerAngles.z);
                }
                else
                {
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, ((float)_moveInfo.curBunker.PlayerYaw + 180f), cachedTr.eulerAngles.z);
                }
                if (tutorial != null)
                {
                    tutorial.OnStandUp();
                }
                break;

            case AI_STATE.Born:
                AniAgent.CrossFade("Base.Born.Default", 0.1f);
                break;
        }
    }

    /// <summary>
    /// Leaving Std restores the default crosshair, which was disabled on entry, and clears the
    /// stand flag that Update set.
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
    /// The state machine is locked in Dead so later transition requests cannot pull the player out;
    /// Reborn unlocks it.
    /// </summary>
    public override void OnDie(bool isSuicide = false)
    {
        _moveAgent.StopMove();

        _stateMech.SetNextState(AI_STATE.Dead, false);
        _stateMech.LockState = true;

        TaskEventData data = new TaskEventData();
        data.victim = _acOwner;
        TaskManager.Instance.OnKill(data);
        AniAgent.CrossFade("Base.Death", 0.1f);
    }

    /// <summary>
    /// Ignored when already dead or when god is set. Armor scales damage by 10000 / (10000 +
    /// armor): armor 2500 gives a factor of 0.8, so 50 damage becomes 40. The int cast truncates
    /// fractions, and the amount is passed as a negative change.
    /// </summary>
    public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false,  StrikeType strick = default(StrikeType), float addStrike = 0f, bool needLockBlood = false)
    {

        if (!_acOwner.IsAlived)
        {
            return;
        }
        if (god)
        {
            return;
        }

        damage *= 10000f / (10000f + _acOwner.ConfigData.armor);

        _acOwner.TakeDamage(attack, -(int)damage);
        
        PVEUIManager.Instance.OnPlayerBeHit(attack, _acOwner);
        PVEUIManager.Instance.OnPlayerHpChange(_acOwner._hitPoint.Value, _acOwner.ConfigData.hp, -(int)damage);

        // Life is checked again after the damage, so only the hit that ends it calls OnDie.
        if (!_acOwner.IsAlived)
        {
            OnDie();
        }
    }

    /// <summary>
    /// The reload indicator is shown even during the win pose. Outside Move, a reload forces the
    /// player back into Hiding.
    /// </summary>
    public override void OnReloadStart(HWeapon weapon)
    {
        PVEUIManager.Instance.crosshairMng.ShowReloadIndicator(weapon);

        if (_onPlayWin)
        {
            return;
        }

        AniAgent.CrossFade("Layer1.Reload", 0.1f);
        if (_stateMech.CurrentState != AI_STATE.Move)
        {
            _stateMech.SetNextState(AI_STATE.Hiding, false);
        }

      
    }

    public override void OnReloadOver(HWeapon weapon)
    {
        if (_onPlayWin)
        {
            return;
        }
        // Only the master weapon's reload completion reaches the HUD, along with whether the
        // player is out of the Std state.
        if (weapon == _weaponManager.MasterWeapon && PVEUIManager.Instance != null)
        {
            PVEUIManager.Instance.OnCurrentWeaponReloadOver(weapon, (StateMech.CurrentState != AI_STATE.Std));
        }
        AniAgent.CrossFade("Layer1.None", 0.1f);
    }

    /// <summary>
    /// Always returns true; every arrival puts the player in Hiding at the current bunker and shows
    /// the battle controls hidden by OnNotifyMove.
    /// </summary>
    public override bool OnMoveEnd()
    {
        StateMech.SetNextState(AI_STATE.Hiding, false);
        ApplyBunker(_moveInfo.curBunker);
        PVEUIManager.Instance.OnMoveToBunker(_moveInfo.curBunker);
        PVEUIManager.Instance.ShowBattleControl();
        return true;
    }

    public override void OnFireAmmo(int cur, int total)
    {
        PVEUIManager.Instance.OnFireAmmo(cur, total);
        // The ammo count on the HUD updates in every state, but the recoil animation plays only
        // while standing.
        if (_stateMech.CurrentState != AI_STATE.Std)
        {
            return;
        }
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
    /// Restores the standing FOV if upright. Sniper rifles hide the reload indicator and show only
    /// the default crosshair in cover, or no crosshair while standing. Other weapons get their own
    /// crosshair, flagged by whether the player is not standing.
    /// </summary>
    public override void OnSwitchWeapon()
    {
        HWeapon weapon = _weaponManager.MasterWeapon;

        if (IsStanded())
        {
            _cameraController.ChangeFOV(_cameraController.StandFOV, false, 1);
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

    public override void OnSwitchWeaponStart()
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }
        AniAgent.CrossFade("Layer1.ChangeWeapon", 0.1f);
    }

    public override void OnWeaponEnabled()
    {
        HWeapon weapon = _weaponManager.MasterWeapon;
        PVEUIManager.Instance.control.OnEquipWeapon(weapon.GetInstanceID(), weapon.CurrAmmo, weapon._ammoPerCharge);

    }

    public override void OnSwitchWeaponEnd(bool hasAmmo)
    {
        if (!_acOwner.IsAlived)
        {
            return;
        }

        // The sniper zoom is applied only when the player is standing and the weapon manager is
        // not in a skill state.
        if (IsStanded() && _weaponManager.MasterWeapon.IsSnipeGun() && !_weaponManager.IsInSkillState())
        {
            _cameraController.ChangeFOV(_cameraController.SniperFOV, false, 1);

        }

        if (_weaponManager.MasterWeapon.IsSnipeGun())
        {
            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_weaponManager.MasterWeapon, !IsStanded());
        }

    }

    /// <summary>
    /// Only grenade, RPG and lightning skills produce an event for the AI; other skill types send
    /// nothing.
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
            case SkillType.Lightning:
                SendPlayerEventToAI(PlayerEvent.LaunchLightning);
                break;
        }
    }

    public override void OnStartFire()
    {
        if (tutorial != null)
        {
            tutorial.OnStartFire(_weaponManager.MasterWeapon);
        }
    }

    /// <summary>
    /// Keeps _target in sync with what the master weapon aims at, handling three cases: nothing
    /// aimed, the same target, or a new target.
    /// </summary>
    public override Pawn GetCurrentAimed()
    {
        if (_weaponManager.MasterWeapon == null)
        {
            return null;
        }

        Pawn obj = _weaponManager.MasterWeapon.GetCurAimed();

        if (obj == null)
        {
            //如果之前没有目标，则什么都不做，
            //nothing to do
            //如果有目标就让他丢失。
            if (_target != null)
            {
                // AI-driven targets get an AimingEnd event, and other pawns have their HP bar
                // hidden.
                if (_target is ActionController)
                {
                    ActionController ctrl = _target as ActionController;
                    ctrl._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingEnd);
                }
                else
                {
                    _target.HideHPBar();
                }
            }

            _target = null;
        }
        else if (obj != _target)
        {
            //目标变化了，让旧的消失，让新的出现。
            if (_target != null)
            {
                if (_target is ActionController)
                {
                    ActionController ctrl = _target as ActionController;
                    ctrl._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingEnd);
                }
                // Here the HP bar is hidden for every previous target, including AI-driven ones.
                _target.HideHPBar();
            }

            _target = obj;
            // The weapon is told about the new target before the AI or HP bar is notified; an
            // aimed-at vehicle shows its HP bar only while alive.
            _weaponManager.MasterWeapon.SetTarget(_target.gameObject);

            if (_target is ActionController)
            {
                ActionController ctrl = _target as ActionController;
                ctrl._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingStart);

            }
            else if (_target is VehicleController && _target.IsAlived)
            {
                _target.ShowHPBar();
            }
        }

        return obj;
    }

    public override void ReloadAmmo()
    {
        _weaponManager.MasterWeapon.Reload();
    }

    /// <summary>
    /// Firing is refused while reloading or mid weapon switch. From cover it first requests Std: a
    /// sniper rifle stops there, and other weapons fire at once unless WeaponChangeState is 2.
    /// </summary>
    public override void StartFire()
    {
        if (_weaponManager.MasterWeapon.IsReloading)
        {
            return;
        }

        if (_weaponManager.Phase != PVEWeaponManager.SwitchPhase.None)
        {
            return;
        }
        if (!IsStanded())
        {
            if (_weaponManager.MasterWeapon.IsSnipeGun())
            {
                _stateMech.SetNextState(AI_STATE.Std, false);
                return;
            }

            _stateMech.SetNextState(AI_STATE.Std, false);
            if (_weaponManager.WeaponChangeState == 2)
            {
                return;
            }
        }


        // A new shot sequence starts only if the master weapon is not already firing.
        // WeaponChangeState 1 fires the master weapon, and any other value uses the weapon skills.
        if (!_weaponManager.MasterWeapon.IsFiring)
        {
            TaskEventData data = new TaskEventData();
            data.victim = this;
            TaskManager.Instance.OnFire(data);

            if (_weaponManager.WeaponChangeState == 1)
            {
                _weaponManager.MasterWeapon.StartFire();
            }
            else
            {
                _weaponManager.UseWeaponSkills();
            }

            if (_target != null && _target is ActionController)
            {
                (_target as ActionController)._aiAgent.OnPlayerEvent(this, PlayerEvent.StartShootting);
            }
        }

    }

    /// <summary>
    /// The flip follows the bunker's side. Slide_2 plays when the run direction matches that side,
    /// for example running left against a left bunker; otherwise Slide_1 is played flipped.
    /// </summary>
    public override void BeginSlide()
    {
        if (_moveInfo.curBunker.sideType == BunkerSideType.Left)
        {
            Flip(true);
        }
        else
        {
            Flip(false);
        }

        //如果人物跑动方向与背靠的掩体方向不一致，左右翻转播放动作，如果一致，只需要播放掩体左右方向的动作
        string action = "Base.Move.Slide_1";
        if (_moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.LEFT)
        {
            if (_moveInfo.curBunker.sideType == BunkerSideType.Left)
            {
                action = "Base.Move.Slide_2";
            }
        }

        if (_moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.RIGHT)
        {
            if (_moveInfo.curBunker.sideType == BunkerSideType.Right)
            {
                action = "Base.Move.Slide_2";
            }
        }
        AniAgent.CrossFade(action, 0.1f);
    }

    public override void Flip(bool flip)
    {
        _acOwner._aniAgent.Flip(flip);
    }

    /// <summary>
    /// The tutorial is told before the base crouch runs; the grenade and bunker hooks below tell it
    /// after their base calls.
    /// </summary>
    public override void Crouch()
    {
        if (tutorial != null)
        {
            tutorial.OnCrouchDown();
        }
        base.Crouch();
    }

    public override void LockedByGrenade(GameObject projecile)
    {
        base.LockedByGrenade(projecile);
        if (tutorial != null)
        {
            tutorial.OnLockWarning();
        }
    }

    public override void GoRightBunker()
    {
        base.GoRightBunker();
        if (tutorial != null)
        {
            tutorial.OnMoveRight();
        }
    }

    public override void GoLeftBunker()
    {
        base.GoLeftBunker();
        if (tutorial != null)
        {
            tutorial.OnMoveLeft();
        }

    }

    /// <summary>
    /// Respawns at the current bunker: it resets the camera and teleports into cover, refills both
    /// weapons, restores the ragdoll and animator, and unlocks the state machine that OnDie locked
    /// before requesting Hiding. HP is reset to full config HP, and a 3-second invincibility is
    /// applied.
    /// </summary>
    public override void Reborn()
    {
        PVECameraController.Instance.Init();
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

        _acOwner._hitPoint.Init(0f, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp, _acOwner.ConfigData.hp);

        PVEUIManager.Instance.OnPlayerHpChange(_acOwner._hitPoint.Value, _acOwner.ConfigData.hp,0);
        _acOwner.SetInvincible(true, 3);
    }


    public override void DestroySelf()
    {
        _lansquenetMng.DestroyAllLansquenets();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// True only during a Move whose type is BUNKER, not a navmesh or stage path move.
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

    /// <summary>
    /// These mercenary orders do nothing when the player has no LansquenetManager component.
    /// </summary>
    public void OrderLansquenetEnterScene()
    {
        if (_lansquenetMng == null)
        {
            return;
        }
        _lansquenetMng.OrderLansquenetEnterScene(LansquenetManager.LansBorn.directGoIntoScene);
    }

    public void OrderLansquenetGetPosition()
    {
        if (_lansquenetMng == null)
        {
            return;
        }
        _lansquenetMng.OrderLansquenetGetPosition(LansquenetManager.LansBorn.directGoIntoScene);
    }

    public void OrderLansquenetLeaveScene()
    {
        if (_lansquenetMng == null)
        {
            return;
        }
        _lansquenetMng.OrderLansquenetLeaveScene();
    }

    public void OrderLansquenetFocusAttack(float duration)
    {
        if (_lansquenetMng == null)
        {
            return;
        }
        // The focus target is whatever GetCurrentAimed last stored in _target, which may be null.
        _lansquenetMng.OrderLansquenetFocusAttack(_target, duration);
    }
}
