/*
 * Drives the locally controlled player in PVP matches. It sits on top of the base AI agent's state
 * machine: input calls such as StartFire, Crouch and GoLeftBunker/GoRightBunker request states,
 * and OnTaskEnter/OnTaskQuit play animations, set camera FOV and send state changes. The move
 * agent reports arrival through OnMoveEnd, and weapon callbacks update the crosshair and the UI.
 * OnMessage applies damage, healing and death sent from the match. The lifecycle runs from OnBorn
 * through OnDie to Reborn, and the hit-point minimum is raised and lowered across these three
 * methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ixvovik;
using Ixvovik.Protocol;

public class AIPlayerPVP : AIPlayerBase
{
    /// <summary>
    /// Bunker picked by the last left/right hop during the current move. OnMoveEnd and Reborn clear
    /// both targets.
    /// </summary>
    protected Bunker _leftTargetBunker;
    protected Bunker _rightTargetBunker;
    
    /// <summary>
    /// Set true by OnMoveEnd and Reborn, and cleared on entering Move. Hiding uses it to tell a
    /// hide that comes from arriving at a bunker from one that comes from a request.
    /// </summary>
    private bool _isMoveEnd;

	public GameObject _rebornEffect;

	public GameObject _godEffect;

	/// <summary>
	/// Destroyed by DespawnEffect and OnDestroy.
	/// </summary>
	private GameObject _particleEffect;

	/// <summary>
	/// Holds the god-effect instance made in Reborn. It is destroyed by the next Reborn or by
	/// DespawnEffect1 two seconds later.
	/// </summary>
	private GameObject _particleEffect1;

    public override Bunker CurrentBunker
    {
        get
        {
            return _moveInfo.curBunker;
        }
    }


	protected override void Awake()
	{
        // The group id is set before base.Awake runs, so the base setup already sees this pawn as
        // the local player.
        base._groupId = Ixvovik.GROUP_ID.LocalPlayer;
		base.Awake();
		this._moveAgent = base.GetComponent<PVEMoveAgent>();
		this._weaponManager = base.GetComponentInChildren<PVEWeaponManager>();
		// Looks the camera up by object name. If no "CameraPVP" object exists, Find returns null
		// and this line throws.
		this._cameraController = GameObject.Find("CameraPVP").GetComponent<PVECameraController>();
		this._weaponManager.EnableMaster();
		Ixvovik.Log.D("Player Awaked", new object[0]);
		this._moveAgent.Init(this);
		this._playerEffect.Init(this);
	}

    protected void Update()
    {
        // Becomes "standed" only after staying in Std longer than StandUpTime. For example, with
        // 0.5 and Std entered at t=10, the flag turns true once Time.time passes 10.5. OnTaskQuit
        // resets it when Std is left.
        if (_stateMech.CurrentState == AI_STATE.Std 
            && Time.time - _startStandTIme > StandUpTime)
        {
            _isStanded = true;
        }
    }

	protected void CreateSkillWithData(int id, string prefabPath, GameObject parentObj, SkillType sType)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(prefabPath)) as GameObject;
		gameObject.transform.SetParent(parentObj.transform);
	}

    public void InitItems(int grenadeCount, int bazookaCount, int medkitCount, int gankCount)
	{
        GameObject gameObject = new GameObject("skills");
        gameObject.transform.SetParent(this.transform);
	}

    public override void StartFire()
    {
        if (_weaponManager.MasterWeapon.IsReloading)     // 换弹中
        {
            return;
        }

        // From cover, the first press only stands up. It syncs position and aim, sends Std, and
        // requests Std. A sniper rifle stops here without firing.
        if (_stateMech._state == AI_STATE.Hiding)
        {
            _acOwner.ActionSender.SendSyncPosition(_acOwner.transform.position);

            //端弓瘤盔捞 捞悼 吝俊 藕讹惑琶啊 登骨肺 static栏肺 眉农 
            _acOwner.ActionSender.SendAimRotate(_acOwner.transform.eulerAngles.y, true);
            
            _acOwner.ActionSender.SendState(AI_STATE.Std);
            _stateMech.SetNextState(AI_STATE.Std);
            if (_weaponManager.MasterWeapon.IsSnipeGun())
            {
                return;
            }
        }
        // While sliding between bunkers, a press stops the move where the player is and stands up,
        // if switching is allowed. A sniper again returns without firing.
        if (_stateMech._state == AI_STATE.Move && CanSwithBunker())
        {
            _moveAgent.StopMove();
            _acOwner.ActionSender.SendSyncPosition(_acOwner.transform.position);

            //端弓瘤盔捞 捞悼 吝俊 藕讹惑琶啊 登骨肺 static栏肺 眉农 
            _acOwner.ActionSender.SendAimRotate(_acOwner.transform.eulerAngles.y, true);
            
            _acOwner.ActionSender.SendState(AI_STATE.Std);
            _stateMech.SetNextState(AI_STATE.Std);
            if (_weaponManager.MasterWeapon.IsSnipeGun())
            {
                return;
            }
        }

        // Fires only when already in Std and not already firing. Position, aim and state are sent
        // before the weapon starts. The aimed ActionController's agent is told so it can react.
        if (_stateMech._state == AI_STATE.Std && !_weaponManager.MasterWeapon.IsFiring)
        {
            _acOwner.ActionSender.SendSyncPosition(_acOwner.transform.position);
            //端弓瘤盔捞 吝瘤瞒篮 pitch = 0
            _acOwner.ActionSender.SendAimRotate(_acOwner.transform.eulerAngles.y, true);
             
            _acOwner.ActionSender.SendState(AI_STATE.Std);
            _weaponManager.MasterWeapon.StartFire();
            if (null != _target && _target is ActionController)
            {
                (_target as ActionController)._aiAgent.OnPlayerEvent(this, PlayerEvent.StartShootting);
            }
        }
    }

	protected override void OnBorn()
	{
		// Weapon manager Init must run before InitWeapons creates the weapons. The crosshair call
		// reads MasterWeapon, so it comes after both.
		PVEUIManager.Instance.OnPlayerHpChange(this._acOwner._hitPoint.Value, this._acOwner.ConfigData.hp, 0);
		this._moveInfo.MoveSpeed = this._acOwner.ConfigData.speed;
		this._weaponManager.Init(this._acOwner, this._acOwner._hand);
		this.InitWeapons();
		this.InitSkills();
		PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(this._weaponManager.MasterWeapon, true);
		this.StateMech.SetNextState(AI_STATE.Idle);
        // Sets the hit-point floor to 1 while alive. OnDie lowers it to 0 before writing 0, and
        // Reborn restores it.
        this._acOwner._hitPoint.SetMinValue(1f);
    }
    
	public override void OnDie(bool isSuicide = false)
	{
		this._weaponManager.MasterWeapon.StopFire(true);
        // The floor is lowered first, because otherwise the 0 written next would be held at the
        // floor of 1.
        this._acOwner._hitPoint.SetMinValue(0f);
		this._acOwner._hitPoint.Value = 0f;
		PVEUIManager.Instance.OnPlayerHpChange(0f, this._acOwner.ConfigData.hp, 0);
        this._stateMech.SetNextState(AI_STATE.Dead);
        // Locks the state machine on Dead. Reborn unlocks it before asking for Hiding.
        this._stateMech.LockState = true;
	}

	protected override void OnDestroy()
	{
		if (this._particleEffect != null)
		{
			UnityEngine.Object.Destroy(this._particleEffect);
		}
	}

    protected override void OnTaskEnter(AI_STATE state)
    {
        PVEUIManager.Instance.OnPlayerStateChange(state);

        // On entering any state except Std, the x and z parts of the owner's rotation quaternion
        // are zeroed before the state-specific work.
        if (state != AI_STATE.Std)
        {
            Quaternion curQuaternion = this._acOwner.gameObject.transform.rotation;
            curQuaternion.x = 0f;
            curQuaternion.z = 0f;
            this._acOwner.gameObject.transform.rotation = curQuaternion;
        }

        switch (state)
        {
            case AI_STATE.Move:
                _sndEffect.PlayFootStep();
                _isMoveEnd = false;
                _cameraController.ChangeFOV(_cameraController.DefaultFOV);
                // The bunker's camera settings apply only when a current bunker is set. NAVMESH
                // moves may have none.
                if(_moveInfo.curBunker)
                {
                    _cameraController.SetProperties(_moveInfo.curBunker._cameraProperty);
                }
                if (_moveInfo.type == PVEMoveAgent.MoveType.BUNKER)
                {
                    AniAgent.CrossFade("Base.Move.MoveBlend", 0.1f);
                }
                else
                {
                    AniAgent.CrossFade("Base.Move.MoveUp", 0.1f);
                }
                // StartMove reads _moveInfo as it is now. Callers such as FindPathToPos and
                // GoLeftBunker fill in its type, destination and bunker before they request Move.
                _moveAgent.StartMove(_moveInfo);
                break;
            case AI_STATE.Idle:
                AniAgent.CrossFade("Base.Idle", 0.1f);
                break;
            case AI_STATE.Hiding:
                _cameraController.ChangeFOV(_cameraController.DefaultFOV);
                // Turns the body to the bunker's cover yaw.
                cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, this._moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z); 
                // The Hiding state is not sent again when this hide follows the end of a move. It
                // is sent for every other hide, such as Crouch or a reload.
                if (!_isMoveEnd || _stateMech.StatePre != AI_STATE.Move)
                {
                    _acOwner.ActionSender.SendState(AI_STATE.Hiding);
                }
                _moveAgent.StopMove( _isMoveEnd );
                AniAgent.CrossFade("Base.Hide.Crouch", 0.1f);
                break;
            // Mirrors the animation for left-side bunkers.
            case AI_STATE.Std:
                if(_moveInfo.curBunker.sideType == BunkerSideType.Left)
                {
                    Flip(true);
                }
                else
                {
                    Flip(false);
                }
                _moveAgent.StopMove(false);
               _cameraController.ChangeFOV(this._weaponManager.MasterWeapon.IsSnipeGun() ? _cameraController.SniperFOV :_cameraController.StandFOV);
                AniAgent.CrossFade("Base.Shoot.Aim", 0.1f);

               PVEUIManager.Instance.crosshairMng.SetDefaultCrossfireEnable(false);
                _startStandTIme = Time.time;

                //IDLE 惑怕老锭绰 角青仍啊 old 惑怕胶甫 蜡瘤 
                if (_moveInfo.curBunker.PlayerYaw > 0.0f)
                {
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw - 180f, cachedTr.eulerAngles.z);
                }
                else
                {
                    cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw + 180f, cachedTr.eulerAngles.z);
                }

                break;
            case AI_STATE.Dead:
                _acOwner._aniAgent.Disabled();
                _moveAgent.StopMove(true);
                // The dead effect is shown and action input is locked. Reborn sends both events
                // again with false.
                EventDispatcher.SendEvent("ShowDeadEffect"	, true);
                EventDispatcher.SendEvent("SetLockAction"	, true);

                _acOwner._ragdollAgent.ShowDeadWithoutHit();
                break;
            default:
                break;
        }
    }
    public override void Crouch()
    {
        // Crouch requests are ignored during a slide.
        if (_moveAgent.IsSliding)
        {
            return;
        }
        _stateMech.SetNextState(AI_STATE.Hiding);
    }

    protected override void OnTaskQuit(AI_STATE state)
    {
        if (state == AI_STATE.Std)
        {
            // The default crosshair, hidden on entering Std, is restored here.
            PVEUIManager.Instance.crosshairMng.SetDefaultCrossfireEnable(true);
            _isStanded = false;
        }
        else if(state == AI_STATE.Move )
        {
            _sndEffect.StopFootStep();
        }

    }

    public override void OnHit(Pawn attack, float damage, Vector3 hitPoint, Vector3 hitDir, BodyType type = BodyType.None, GameObject hitPart = null, bool isCrit = false, StrikeType strick = StrikeType.None, float addStrike = 0, bool needLockBlood = false)
    {
        // Dead or god-mode players ignore hits. Otherwise the UI is only notified, and hit points
        // change through OnMessage instead.
        if(!_acOwner.IsAlived)
        {
            return;
        }
        if (god)
        {
            return;
        }
        PVEUIManager.Instance.OnPlayerBeHit(attack, this._acOwner);
    }


	public override void OnReloadStart(HWeapon weapon)
	{
		PVEUIManager.Instance.crosshairMng.ShowReloadIndicator(weapon);
		this.AniAgent.CrossFade("Layer1.Reload", 0.1f);
		// Reloading outside a move drops the player into cover, both locally and on the network. A
		// reload that starts mid-move leaves the move running.
		if (this._stateMech.CurrentState != AI_STATE.Move)
		{
			this._stateMech.SetNextState(AI_STATE.Hiding);
			this._acOwner.ActionSender.SendState(AI_STATE.Hiding);
		}
	}

	public override void OnReloadOver(HWeapon weapon)
	{
		if (PVEUIManager.Instance != null && weapon == this._weaponManager.MasterWeapon)
		{
			// Only the master weapon's reload updates the UI. The flag passed is true whenever the
			// player is not in Std.
			PVEUIManager.Instance.OnCurrentWeaponReloadOver(weapon, !(this.StateMech.CurrentState == AI_STATE.Std));
		}
		this.AniAgent.CrossFade("Layer1.None", 0.1f);
	}

    public override bool OnMoveEnd()
    {
        // Arriving ends any queued left/right hop, so the next hop starts from the new bunker's
        // neighbours.
        _leftTargetBunker = null;
        _rightTargetBunker = null;
        _isMoveEnd = true;
        if (_moveInfo != null && _moveInfo.curBunker != null)
        {
            // A dead player is not put into cover or turned, but the UI is still told which bunker
            // was reached.
            if (_stateMech.CurrentState != AI_STATE.Dead)
            {
                StateMech.SetNextState(AI_STATE.Hiding);

                cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, _moveInfo.curBunker.PlayerYaw, cachedTr.eulerAngles.z);
                
                ApplyBunker(_moveInfo.curBunker);
            }
            PVEUIManager.Instance.OnMoveToBunker(_moveInfo.curBunker);
        }
        
        return true;
    }

    public  override void OnFireAmmo(int cur, int total)
    {
        PVEUIManager.Instance.OnFireAmmo(cur,total);
        // Shotguns play their own shot clip, and every other weapon type uses the rifle clip.
        if(_weaponManager.MasterWeapon._type == WeaponType.Shotgun)
        {
            AniAgent.CrossFade("Base.Shoot.ShortGun", 0.1f);
        }
        else
        {
            AniAgent.CrossFade("Base.Shoot.Rifle", 0.1f);
        }
     }

	public void OnNotifyMove()
	{
		// The waypoints are read from the current bunker's Route before curBunker is moved on to
		// the next stage's start bunker. Reversing these steps would read the wrong route.
		this._moveInfo.type = PVEMoveAgent.MoveType.BUNKER_PATH;
		List<WayPoint> list = new List<WayPoint>();
		GameObject[] wayPoints = this._moveInfo.curBunker.Route.GetComponent<Route>().wayPoints;
		for (int i = 0; i < wayPoints.Length; i++)
		{
			list.Add(wayPoints[i].GetComponent<WayPoint>());
		}
		this._moveInfo.wayPoints = list;
		this._moveInfo.curBunker = this._moveInfo.curBunker.NextStageStartBunker.GetComponent<Bunker>();
		this._moveAgent.StartMove(this._moveInfo);
		PVEUIManager.Instance.Hide();
	}

	public override void OnPrepareSkill(SkillType type)
	{
		// Only Grenade and RPG are announced to enemies. Other skill types send nothing.
		switch (type)
		{
		case SkillType.Grenade:
			PvpManager.SendPlayerEventToEnemys(this, PlayerEvent.ThrowGrenade);
			break;
		case SkillType.RPG:
			PvpManager.SendPlayerEventToEnemys(this, PlayerEvent.LaunchRocket);
			break;
		}
	}

	public override Pawn GetCurrentAimed()
	{
		// Two layer masks are probed separately. A hit on the first mask wins over the second.
		int layerMask = 256;
		int layerMask2 = 512;
		Pawn curAimed = this._weaponManager.MasterWeapon.GetCurAimed(layerMask);
		Pawn curAimed2 = this._weaponManager.MasterWeapon.GetCurAimed(layerMask2);
		if (curAimed == null)
		{
			curAimed = curAimed2;
		}
		// When nothing is aimed at, the previous target gets AimingEnd and is cleared. When the
		// aimed pawn changes, the old target gets AimingEnd and the new one gets AimingStart. An
		// unchanged target triggers no event.
		if (curAimed == null)
		{
			if (this._target != null && this._target is ActionController)
			{
				ActionController actionController = this._target as ActionController;
				actionController._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingEnd);
			}
			this._target = null;
		}
		else if (curAimed != this._target)
		{
			if (this._target != null && this._target is ActionController)
			{
				ActionController actionController2 = this._target as ActionController;
				actionController2._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingEnd);
			}
			this._target = curAimed;
			if (this._target is ActionController)
			{
				ActionController actionController3 = this._target as ActionController;
				actionController3._aiAgent.OnPlayerEvent(this, PlayerEvent.AimingStart);
			}
		}
		return curAimed;
	}

	public override void GotoBunker0(Bunker bunker)
    {
        // Places the player on the bunker's cover position and yaw at once, with no Move state.
        cachedTr.position = bunker.GetCoverPosition();
        cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, bunker.PlayerYaw, cachedTr.eulerAngles.z);

        ApplyBunker(bunker);
    }

	public override void FindPathToPos(Vector3 dest, Bunker appliedBunker)
	{
		// Destination and NAVMESH type are set before Move is requested, because entering Move
		// hands _moveInfo to StartMove.
		this._moveInfo.destPos = dest;
		this._moveInfo.type = PVEMoveAgent.MoveType.NAVMESH;
		this.StateMech.SetNextState(AI_STATE.Move);
		this.ApplyBunker(appliedBunker);
	}

	public override void GoLeftBunker()
	{
		// Moves one bunker to the left. A running skill is stopped first.
		if (!this.CanSwithBunker())
		{
			return;
		}
		if (this._onSkill)
		{
			this._weaponManager.StopAllSkill();
		}
		// A target stored by an earlier hop is used again, so reversing mid-move heads back to it.
		// Pressing again while already moving left returns without queuing a second hop.
		if (this._leftTargetBunker != null)
		{
			if (this._moveInfo.IsMoving && this._moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.LEFT)
			{
				return;
			}
			this._moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
			this._moveInfo.curBunker = this._leftTargetBunker;
			this._cameraController.SetFieldSize(this._moveInfo.curBunker, false);
			this._moveInfo.type = PVEMoveAgent.MoveType.BUNKER;
			this._acOwner.ActionSender.SendMoveToBunker(this._leftTargetBunker.NetID);
			this.StateMech.SetNextState(AI_STATE.Move, true);
		}
		// Takes the current bunker's left neighbour, which is the stored target if the block above
		// ran. It moves there and stores it as the new target. The IsMoving check returns early if
		// a leftward move is already running.
		if (this._moveInfo.curBunker._leftBunker)
		{
			if (this._moveInfo.IsMoving && this._moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.LEFT)
			{
				return;
			}
			this._moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.LEFT;
			this._moveInfo.curBunker = this._moveInfo.curBunker._leftBunker;
			this._cameraController.SetFieldSize(this._moveInfo.curBunker, false);
			this._moveInfo.type = PVEMoveAgent.MoveType.BUNKER;
			this._acOwner.ActionSender.SendMoveToBunker(this._moveInfo.curBunker.NetID);
			this.StateMech.SetNextState(AI_STATE.Move, true);
			this._leftTargetBunker = this._moveInfo.curBunker;
		}
	}

	/// <summary>
	/// Mirror image of GoLeftBunker, using the right neighbour, RIGHT direction and
	/// _rightTargetBunker.
	/// </summary>
	public override void GoRightBunker()
	{
		if (!this.CanSwithBunker())
		{
			return;
		}
		if (this._onSkill)
		{
			this._weaponManager.StopAllSkill();
		}
		if (this._rightTargetBunker != null)
		{
			if (this._moveInfo.IsMoving && this._moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.RIGHT)
			{
				return;
			}
			this._moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
			this._moveInfo.curBunker = this._rightTargetBunker;
			this._cameraController.SetFieldSize(this._moveInfo.curBunker, false);
			this._moveInfo.type = PVEMoveAgent.MoveType.BUNKER;
			this._acOwner.ActionSender.SendMoveToBunker(this._rightTargetBunker.NetID);
			this.StateMech.SetNextState(AI_STATE.Move, true);
		}
		if (this._moveInfo.curBunker._rightBunker)
		{
			if (this._moveInfo.IsMoving && this._moveInfo.MoveDirection == PVEMoveAgent.MoveDirectionType.RIGHT)
			{
				return;
			}
			this._moveInfo.MoveDirection = PVEMoveAgent.MoveDirectionType.RIGHT;
			this._moveInfo.curBunker = this._moveInfo.curBunker._rightBunker;
			this._cameraController.SetFieldSize(this._moveInfo.curBunker, false);
			this._moveInfo.type = PVEMoveAgent.MoveType.BUNKER;
			this._acOwner.ActionSender.SendMoveToBunker(this._moveInfo.curBunker.NetID);
			this.StateMech.SetNextState(AI_STATE.Move, true);
			this._rightTargetBunker = this._moveInfo.curBunker;
		}
	}

	public void GotoStage()
	{
	}

	public override void OnSwitchWeapon()
	{
		HWeapon masterWeapon = this._weaponManager.MasterWeapon;
		// Only a standing player switches to the stand FOV here. OnSwitchWeaponEnd may then narrow
		// it further for a sniper.
		if (this.IsStanded())
		{
			this._cameraController.ChangeFOV(this._cameraController.StandFOV);
		}

		// A sniper rifle hides the reload indicator. It shows the default crosshair while in cover
		// and hides all crosshairs while standing. Other weapons get their own crosshair, flagged
		// by whether the player is not standing.
		if(masterWeapon.IsSnipeGun())
        {
            PVEUIManager.Instance.crosshairMng.HideReloadIndicator();
            if(!IsStanded())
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
		    PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(masterWeapon, !this.IsStanded());
		}
		// The new weapon's id is sent after the local crosshair and camera updates.
		this._acOwner.ActionSender.SendSwitchWeapon(this._weaponManager.MasterWeapon.WeaponInfo.id);
	}

	public override void OnSwitchWeaponStart()
	{
		if (!this._acOwner.IsAlived)
		{
			return;
		}
		this.AniAgent.CrossFade("Layer1.ChangeWeapon", 0.1f);
	}

	public override void OnWeaponEnabled()
	{
		HWeapon masterWeapon = this._weaponManager.MasterWeapon;
		PVEUIManager.Instance.control.OnEquipWeapon(masterWeapon.GetInstanceID(), masterWeapon.CurrAmmo, masterWeapon._ammoPerCharge);
	}

	public override void OnSwitchWeaponEnd(bool hasAmmo)
	{
		if (!this._acOwner.IsAlived)
		{
			return;
		}
		// Sniper FOV applies only when standing, holding a sniper rifle, and not in a skill state.
		if (this.IsStanded() && this._weaponManager.MasterWeapon.IsSnipeGun() && !this._weaponManager.IsInSkillState())
		{
			this._cameraController.ChangeFOV(this._cameraController.SniperFOV);
        }
        if (_weaponManager.MasterWeapon.IsSnipeGun())
        {
            PVEUIManager.Instance.crosshairMng.ChangeWeaponCrosshair(_weaponManager.MasterWeapon, !IsStanded());
        }
        
    }

	public override void ReloadAmmo()
	{
		// No reload is started while dead or being reborn.
		if (this.StateMech.CurrentState == AI_STATE.Dead || this.StateMech.CurrentState == AI_STATE.ReBorn)
		{
			return;
		}
		this._weaponManager.MasterWeapon.Reload();
	}

	public void ShowCoolDown(int id, float cd)
	{
		PVEUIManager.Instance.ShowCoolDown(id, cd);
	}

	public void ShowUseLmit(float limitTime)
	{
		PVEUIManager.Instance.ShowUseLimit(limitTime);
	}

	public void HideUseLimit()
	{
		PVEUIManager.Instance.HideUseLimit();
	}

	public bool IsInSwitchBunker()
	{
		// True only during a bunker-to-bunker move. NAVMESH and path moves do not count.
		return this._stateMech.CurrentState == AI_STATE.Move && this._moveInfo.type == PVEMoveAgent.MoveType.BUNKER;
	}

	public override void BeginSlide()
	{
		// Random.Range with ints excludes the maximum, so num is 1 or 2 and picks Slide_1 or
		// Slide_2.
		int num = UnityEngine.Random.Range(1, 3);
		string aniClipName = string.Format("Base.Move.Slide_{0}", num);
		this.AniAgent.CrossFade(aniClipName, 0.1f);
	}

	public override void Flip(bool flip)
	{
		this.AniAgent.Flip(flip);
	}

	public override bool OnMessage(NTCommonData ntd)
	{
		// Messages are dispatched on _dataID. Every branch returns true, including IDs not handled
		// here.
		if (ntd._dataID == 13)
		{
            MatchShotNtf shotNtf = (MatchShotNtf)ntd._data;
            
            // Shot notices for any other net id are ignored.
            if(shotNtf.common.netId != _acOwner.NetID)
			{
                return true;
            }

            for (int i = 0; i < shotNtf.count;i++ )
            {
                int hitID = shotNtf.shotData[i].hitNetID;
                Debug.Log(string.Format("OnMessage {0}",hitID));
                // Net ids of 1000 and above are looked up as ActionControllers. Lower ids are
                // tried as an ObstacleChunk first, then a PvpBarrel. An id that matches neither is
                // skipped.
                if (hitID >= 1000)
                {
                    HObject hitObj = Ixvovik.HObjectManager.GetObjByNetID(hitID);
                    ActionController ac = hitObj as ActionController;
                    if (ac != null)
                    {
                        // HPChange receives finalDamage unchanged, while the chunk below receives
                        // its negation and the barrel receives the value as a float.
                        ac.HPChange(shotNtf.shotData[i].finalDamage);
                    }
                }
                else
                {
                    HObject hitObj = Ixvovik.HObjectManager.GetObjByNetID(hitID);
                    ObstacleChunk chunk = hitObj as ObstacleChunk;
                    if(chunk != null)
                    {
                        chunk.TakeDamage(_acOwner, -shotNtf.shotData[i].finalDamage, Vector3.zero);
                    }
                    else if(hitObj as PvpBarrel != null)
                    {
                        (hitObj as PvpBarrel).TakeDamage(_acOwner, (float)shotNtf.shotData[i].finalDamage);
                    }
                }
            }
        }
        else if(ntd._dataID == 16)
        {
            // Clears the low-hitpoint blend effect, then runs the death path through OnDie.
            EventDispatcher.SendEvent("ShowBlendEffect", false, "ShowLowHitpoint");
            _acOwner._aiAgent.OnDie();
        }
        else if(ntd._dataID == 37)
        {
            MatchItemsUseNtf mInfo = (MatchItemsUseNtf)ntd._data;
            // Applies the item value to hit points, updates the HP bar with it as the change,
            // shows the medkit effect, and raises UseItemReally.
            _acOwner.HPChange(mInfo.value);
            PVEUIManager.Instance.OnPlayerHpChange(_acOwner._hitPoint.Value, _acOwner.ConfigData.hp, mInfo.value);
            _weaponManager.ShowMedkitEffect(_acOwner);
            EventDispatcher.SendEvent("UseItemReally");
        }
        else if(ntd._dataID == 29)
        {
            OnPropUse(ntd._data as MatchPropUseNtf);
        }
        else if(ntd._dataID == 43)
        {
            OnSkillUse(ntd._data as MatchSkillFireNtf);
        }
		return true;
    }

    public void OnSkillUse(MatchSkillFireNtf mpu)
    {
        for (int i = 0; i < mpu.skillDatas.Count; i++)
        {
            // 酒捞袍 荤侩矫蔼惑俊 arrayCount(hitCount) 啊 0捞搁 噶付喊屈捞 力寇

            MatchSkillData data = mpu.skillDatas[i];
            // A hitNetID of -1 means no target. Entries that resolve to no Pawn are skipped too.
            if (data.hitNetID == -1) continue;
            HObject hitObject = Ixvovik.HObjectManager.GetObjByNetID(data.hitNetID);
            Pawn pawn = hitObject as Pawn;
            if (pawn == null) continue;
            pawn.TakeDamage(_acOwner, data.finalValue);

            if (pawn is ActionController)
            {
                ActionController ac = (ActionController)pawn;
                if (ac.SelfUIAgent != null)
                {
                    // The health bar takes a ratio. For example, Value 30 and Max 120 give 0.25.
                    ac.SelfUIAgent.UpdateHPProgress(ac._hitPoint.Value * 1f / ac._hitPoint.Max);
                }

                // The HUD is updated only when the damaged pawn is the local player.
                if (ac._aiAgent.IsLocalPlayer)
                {
                    PVEUIManager.Instance.OnPlayerHpChange(ac._hitPoint.Value, ac.ConfigData.hp, data.finalValue);
                }
            }
        }
    }

    public void OnPropUse(MatchPropUseNtf mpu)
    {
        for (int i = 0; i < mpu.propDatas.Count; i++)
        {
            // 酒捞袍 荤侩矫蔼惑俊 arrayCount(hitCount) 啊 0捞搁 噶付喊屈捞 力寇

            MatchPropData data = mpu.propDatas[i];
            // Same filtering as OnSkillUse. Only ActionControllers are changed, through HPChange,
            // and the HUD is not updated here.
            if (data.hitNetID == -1) continue;
            HObject hitObject = Ixvovik.HObjectManager.GetObjByNetID(data.hitNetID);
            if (hitObject != null)
            {
                ActionController ac = hitObject as ActionController;
                if (ac == null) continue;
                ac.HPChange(data.finalDamage);
                if (ac.SelfUIAgent != null)
                {
                    ac.SelfUIAgent.UpdateHPProgress(ac._hitPoint.Value * 1f / ac._hitPoint.Max);
                }
            }
        }
    }

	private void InitSkills()
	{
		List<SkillBase> list = new List<SkillBase>();
		if (this._acOwner.ConfigData.skills != null)
		{
			for (int i = 0; i < this._acOwner.ConfigData.skills.Count; i++)
			{
				// Each configured skill id is resolved to its SkillBase. The icon name is written
				// back into the config entry so the UI InitItems call below can use it.
				SkillBase byId = DAO<SkillBase>.GetById(this._acOwner.ConfigData.skills[i].skillId);
				this._acOwner.ConfigData.skills[i].icon = byId.szIconName;
				list.Add(byId);
			}
            _weaponManager.InitPlayerSkill(list, _acOwner.ConfigData.propStrength, _acOwner.ConfigData.propCdFactor);
		}
		// The UI is initialised even when the skill list is null.
		PVEUIManager.Instance.InitItems(this._acOwner.ConfigData.skills);
	}

	private void InitWeapons()
	{
		WeaponData[] playerWeapons = this._acOwner.ConfigData.playerWeapons;
		HWeapon hWeapon = null;
		HWeapon hWeapon2 = null;
		// Slot 0 becomes the master weapon and is enabled right away. Slot 1 is created only if
		// present. Empty or null slots are skipped.
		if (playerWeapons.Length >= 1 && playerWeapons[0] != null)
		{
			hWeapon = this._weaponManager.CreateWeaponByDetail(playerWeapons[0]);
			this._weaponManager.EnableMaster();
		}
		if (playerWeapons.Length >= 2 && playerWeapons[1] != null)
		{
			hWeapon2 = this._weaponManager.CreateWeaponByDetail(playerWeapons[1]);
		}
        this._weaponManager.SetPlayerAndLansWeaponParam(_acOwner.ConfigData.reloadSpeedFactor);
	}

	public override void Reborn()
	{
		PVEUIManager.Instance.OnPlayerReborn();
		// Weapons are refilled and the ragdoll and animator are restored before the state machine
		// is unlocked and moved to Hiding.
		this._weaponManager.MasterWeapon.FastReload();
		if (this._weaponManager.SecondWeapon != null)
		{
			this._weaponManager.SecondWeapon.FastReload();
		}
		this._isMoveEnd = true;
		this._acOwner._ragdollAgent.ResetRagdoll();
		this._acOwner._aniAgent.Reable();
		this._weaponManager.MasterWeapon.FastReload();
		if (this._weaponManager.SecondWeapon != null)
		{
			this._weaponManager.SecondWeapon.FastReload();
		}
		this._moveInfo.MoveSpeed = this._acOwner.ConfigData.speed;
		// Clears the Dead lock set by OnDie so the Hiding request below can run.
		this._stateMech.LockState = false;
		EventDispatcher.SendEvent("ShowDeadEffect", false);
		this._leftTargetBunker = null;
		this._rightTargetBunker = null;
		PVEUIManager.Instance.OnPlayerStateChange(AI_STATE.Move);
		PVEUIManager.Instance.OnMoveToBunker(_moveInfo.curBunker);
		this._stateMech.SetNextState(AI_STATE.Hiding);
        // Hit points are reset and the floor of 1 is restored. The HUD and the ShowHP listeners
        // are then told the new value.
        this._acOwner._hitPoint.Reset(true);
        this._acOwner._hitPoint.SetMinValue(1f);
		EventDispatcher.SendEvent("ShowHP", _acOwner._hitPoint);
		EventDispatcher.SendEvent("SetLockAction", false);
		PVEUIManager.Instance.OnPlayerHpChange(this._acOwner._hitPoint.Value, this._acOwner.ConfigData.hp, 0);
		GameObject gameObject = UnityEngine.Object.Instantiate(this._rebornEffect);
		gameObject.transform.position = this._acOwner.transform.position;
		gameObject.transform.SetParent(this._acOwner.transform);
		GameObject gameObject2 = UnityEngine.Object.Instantiate(this._godEffect);
		gameObject2.transform.position = this._acOwner.transform.position;
		gameObject2.transform.SetParent(this._acOwner.transform);
		// Any god effect still alive from an earlier rebirth is destroyed before the new one is
		// stored.
		if (this._particleEffect1 != null)
		{
			UnityEngine.Object.Destroy(this._particleEffect1);
		}
		this._particleEffect1 = gameObject2;
		// Invoke finds these methods by their string name, so renaming either despawn method
		// silently stops its effect from being removed after two seconds.
		base.Invoke("DespawnEffect1", 2f);
		base.Invoke("DespawnEffect", 2f);
	}

	private void DespawnEffect()
	{
		if (this._particleEffect != null)
		{
			UnityEngine.Object.Destroy(this._particleEffect);
		}
		this._particleEffect = null;
	}

	private void DespawnEffect1()
	{
		if (this._particleEffect1 != null)
		{
			UnityEngine.Object.Destroy(this._particleEffect1);
		}
		this._particleEffect1 = null;
	}

    public override bool IsStanded()
    {
        // Set by Update after StandUpTime in Std, and cleared by OnTaskQuit.
        return _isStanded;
    }

     
    public bool HasSkill(int skillID)
    {
        return true;
    }
}
