using UnityEngine;

/// <summary>
/// Decides where a weapon's shot starts and which way it goes; HWeapon picks the kind by its
/// owner's group and tells it whether each shot hit a pawn.
/// </summary>
public abstract class Aimer
{
	protected HWeapon _weapon;
	protected int _hitPercent = 100;

	public virtual void Init(HWeapon weapon)
	{
		_weapon = weapon;
	}

	public abstract void GetShootOriginAndDirection(ref Vector3 origin, ref Vector3 direction);

	public virtual void OnHitTarget()
	{
	}

	public virtual void OnMissTarget()
	{
	}

	/// <summary>
	/// The share of shots, in percent, that should find the target.
	/// </summary>
	public virtual void SetHitPercent(int hitPercent)
	{
		_hitPercent = hitPercent;
	}
}
