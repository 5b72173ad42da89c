using UnityEngine;

/// <summary>
/// An AI's aim from the muzzle at its aim point. It keeps the share of shots that hit near the hit
/// percent: a shot aims true while the hits so far are behind that share, and otherwise goes
/// missOffset wide. A machine gun first sweeps its fire up to the target after each reload.
/// </summary>
public class BotAimer : Aimer
{
	public float missOffset = 1.5f;

	private int _hits;
	private int _shots;

	public override void GetShootOriginAndDirection(ref Vector3 origin, ref Vector3 direction)
	{
		origin = _weapon._port.position;
		Vector3 aim;
		if (_weapon._type == WeaponType.MachineGun && _weapon.GetBotSweepPosition(out aim))
		{
			direction = aim - origin;
			return;
		}
		aim = _weapon.GetBotAimPosition();
		if (_hits * 100 >= _hitPercent * (_shots + 1))
		{
			Vector3 side = Vector3.Cross(aim - origin, Vector3.up).normalized;
			aim += (Random.value < 0.5f ? side : -side) * missOffset + Vector3.up * Random.Range(0f, missOffset);
		}
		direction = aim - origin;
	}

	public override void OnHitTarget()
	{
		_hits++;
		_shots++;
	}

	public override void OnMissTarget()
	{
		_shots++;
	}

	public override void SetHitPercent(int hitPercent)
	{
		base.SetHitPercent(hitPercent);
		_hits = _shots = 0;
	}
}
