using UnityEngine;

/// <summary>
/// An executioner's aim: from the muzzle exactly at the aim point, never missing on purpose.
/// </summary>
public class ExecutionerAimer : Aimer
{
	public override void GetShootOriginAndDirection(ref Vector3 origin, ref Vector3 direction)
	{
		origin = _weapon._port.position;
		direction = _weapon.GetBotAimPosition() - origin;
	}
}
