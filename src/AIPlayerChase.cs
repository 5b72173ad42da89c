using UnityEngine;

/// <summary>
/// The player of a chase level (Soldier_PVE_Chase): when the boss show brings the vehicle, the
/// player runs to it, rides it and fires its turret gun.
/// </summary>
public class AIPlayerChase : AIPlayer
{
	private bool _runningToTank;

	public void RunAwayToTank()
	{
		if (MachineGunController.Instance == null)
		{
			return;
		}
		_runningToTank = true;
		FindPathToPos(MachineGunController.Instance.transform.position, CurrentBunker);
	}

	/// <summary>
	/// Arriving at the vehicle boards it: the player rides with it and takes the turret's chase gun.
	/// </summary>
	public override bool OnMoveEnd()
	{
		if (!_runningToTank)
		{
			return base.OnMoveEnd();
		}
		_runningToTank = false;
		Transform turret = MachineGunController.Instance.transform;
		cachedTr.SetParent(turret.parent != null ? turret.parent : turret, true);
		_weaponManager.ChangeToChaseWeapon(turret);
		StateMech.SetNextState(AI_STATE.Riding, false);
		PVEUIManager.Instance.ShowBattleControl();
		return true;
	}
}
