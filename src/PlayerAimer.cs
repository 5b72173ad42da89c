using UnityEngine;

/// <summary>
/// A player's aim: from the battle camera straight through the crosshair at the screen centre.
/// </summary>
public class PlayerAimer : Aimer
{
	public override void GetShootOriginAndDirection(ref Vector3 origin, ref Vector3 direction)
	{
		Transform view = PVECameraController.Instance != null ? PVECameraController.Instance.Core.transform : _weapon._port;
		origin = view.position;
		direction = view.forward;
	}
}
