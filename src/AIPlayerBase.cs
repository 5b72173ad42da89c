using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

/// <summary>
/// The agent of a player soldier (local, co-op, PvP, simulated or remote): cover to cover movement
/// along the bunker routes, weapon switching, aiming and the skill cool-down display.
/// </summary>
public class AIPlayerBase : AIAgent
{
	public PVEMoveAgent.MoveInfo _moveInfo = new PVEMoveAgent.MoveInfo
	{
		MoveSpeed = 5f,
		PreMoveRotateSpeed = 720f,
		PostMoveRotateSpeed = 720f,
		SlideDuration = 0.3f,
		SlideWalkDuration = 0.3f,
	};
	public PlayerEffect _playerEffect = new PlayerEffect { _zipSounds = new AudioClip[0] };
	public bool god;

	[HideInInspector]
	public PVECameraController _cameraController;
	[HideInInspector]
	public LansquenetManager _lansquenetMng;

	protected PVEMoveAgent _moveAgent;
	protected bool _isStanded;
	protected float _startStandTIme;

	/// <summary>
	/// Set by the bunker route mover while a left/right cover move runs.
	/// </summary>
	public bool IsBunkerMoving { get; set; }

	public override Bunker CurrentBunker
	{
		get { return _moveInfo.curBunker; }
	}

	public bool IsMoving()
	{
		return _moveInfo.IsMoving;
	}

	/// <summary>
	/// Cover can be changed while alive and not on the walk to the next stage.
	/// </summary>
	public bool CanSwithBunker()
	{
		if (_acOwner == null || !_acOwner.IsAlived || _moveInfo.curBunker == null)
		{
			return false;
		}
		AI_STATE state = _stateMech.CurrentState;
		if (state == AI_STATE.Dead || state == AI_STATE.None || state == AI_STATE.Born)
		{
			return false;
		}
		return !(_moveInfo.IsMoving && (_moveInfo.type == PVEMoveAgent.MoveType.BUNKER_PATH || _moveInfo.type == PVEMoveAgent.MoveType.NAVMESH));
	}

	/// <summary>
	/// Takes bunker as the current cover and becomes its owner, releasing the cover held before.
	/// </summary>
	public void ApplyBunker(Bunker bunker)
	{
		if (_moveInfo.curBunker != null && _moveInfo.curBunker != bunker && _moveInfo.curBunker.Owner == this)
		{
			_moveInfo.curBunker.Owner = null;
		}
		_moveInfo.curBunker = bunker;
		if (bunker != null)
		{
			bunker.Owner = this;
		}
	}

	public void StopMove()
	{
		if (_moveAgent != null)
		{
			_moveAgent.StopMove(false);
		}
		_moveInfo.IsMoving = false;
		IsBunkerMoving = false;
	}

	/// <summary>
	/// Arrives at bunker's cover at once, facing as the bunker does (a PvP spawn or respawn); the local
	/// player's camera takes the bunker's limits from the yaw it was set to.
	/// </summary>
	public override void Teleport(Bunker bunker)
	{
		ApplyBunker(bunker);
		cachedTr.position = bunker.GetCoverPosition();
		cachedTr.eulerAngles = new Vector3(cachedTr.eulerAngles.x, bunker.PlayerYaw, cachedTr.eulerAngles.z);
		if (_cameraController != null)
		{
			_cameraController.SetFieldSize(bunker, false);
		}
		OnMoveEnd();
	}

	public virtual void GotoBunker0(Bunker bunker)
	{
		ApplyBunker(bunker);
		cachedTr.position = bunker.GetCoverPosition();
		OnMoveEnd();
	}

	public virtual void FindPathToPos(Vector3 dest, Bunker appliedBunker)
	{
		_moveInfo.destPos = dest;
		_moveInfo.type = PVEMoveAgent.MoveType.NAVMESH;
		StateMech.SetNextState(AI_STATE.Move, true);
		ApplyBunker(appliedBunker);
	}

	public virtual void GoLeftBunker()
	{
		GoSideBunker(PVEMoveAgent.MoveDirectionType.LEFT);
	}

	public virtual void GoRightBunker()
	{
		GoSideBunker(PVEMoveAgent.MoveDirectionType.RIGHT);
	}

	/// <summary>
	/// Walks the route to the neighbouring bunker on that side; a second press the same way while
	/// moving is ignored, a press the other way turns back.
	/// </summary>
	private void GoSideBunker(PVEMoveAgent.MoveDirectionType dir)
	{
		if (!CanSwithBunker())
		{
			return;
		}
		Bunker cur = _moveInfo.curBunker;
		Bunker next = dir == PVEMoveAgent.MoveDirectionType.LEFT ? cur._leftBunker : cur._rightBunker;
		Route route = dir == PVEMoveAgent.MoveDirectionType.LEFT ? cur._leftBunkerRoute : cur._rightBunkerRoute;
		if (next == null || route == null)
		{
			return;
		}
		if (_moveInfo.IsMoving && _moveInfo.MoveDirection == dir)
		{
			return;
		}
		if (_onSkill)
		{
			_weaponManager.StopAllSkill();
		}
		_moveAgent.StopMove(false);
		_moveInfo.MoveDirection = dir;
		_moveInfo.wayPoints = new List<WayPoint>(route.PathWayPoints);
		ApplyBunker(next);
		if (_cameraController != null)
		{
			_cameraController.SetFieldSize(next, false);
		}
		_moveInfo.type = PVEMoveAgent.MoveType.BUNKER_ROUTE;
		StateMech.SetNextState(AI_STATE.Move, true);
	}

	/// <summary>
	/// Starts the switch between the gun and the weapon skill; false when dead or already switching.
	/// </summary>
	public virtual bool SwichWeapon()
	{
		if (!_acOwner.IsAlived || _weaponManager.IsSwitchingWeapon())
		{
			return false;
		}
		StopFire();
		return _weaponManager.SwitchWeapon();
	}

	/// <summary>
	/// The pawn under the master weapon's crosshair, or null.
	/// </summary>
	public virtual Pawn GetCurrentAimed()
	{
		if (_weaponManager == null || _weaponManager.MasterWeapon == null)
		{
			return null;
		}
		return _weaponManager.MasterWeapon.GetCurAimed();
	}

	/// <summary>
	/// A grenade is flying at this player: show the grenade warning.
	/// </summary>
	public virtual void LockedByGrenade(GameObject projectile)
	{
		if (IsLocalPlayer && PVEUIManager.Instance != null && PVEUIManager.Instance.indicator != null)
		{
			PVEUIManager.Instance.indicator.warningIndicator.ShowGrenadeWarning();
		}
	}

	public virtual void DestroySelf()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// A skill was cast: one of that item is used up.
	/// </summary>
	public void OnSkillUsed(int skillId)
	{
		_acOwner.ConsumeSkill(skillId);
	}

	public void ShowCoolDown(int skillId, float cd)
	{
		if (IsLocalPlayer)
		{
			PVEUIManager.Instance.ShowCoolDown(skillId, cd);
		}
	}

	public void ShowUseLmit(float limitTime)
	{
		if (IsLocalPlayer)
		{
			PVEUIManager.Instance.ShowUseLimit(limitTime);
		}
	}

	public void HideUseLimit()
	{
		if (IsLocalPlayer)
		{
			PVEUIManager.Instance.HideUseLimit();
		}
	}
}
