using UnityEngine;
using Ixvovik;

/// <summary>
/// One straight part of a fire or ice beam gun's beam: while firing it casts from its own position
/// (the player's through the crosshair) up to maxLength and draws its line to what it hit.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class F3DBeam : MonoBehaviour
{
	public float maxLength = 100f;

	private LineRenderer _line;

	void Awake()
	{
		_line = GetComponent<LineRenderer>();
	}

	public void OnSpawned()
	{
		_line.enabled = true;
	}

	public void OnDespawned()
	{
		_line.enabled = false;
	}

	public void Fire(out RaycastHit hitPoint, out bool ishit, AIAgent owner, Vector3 target)
	{
		_line.SetPosition(0, transform.position);
		_line.SetPosition(1, Cast(transform.position, owner, target, maxLength, out hitPoint, out ishit));
	}

	/// <summary>
	/// Casts a beam from origin up to maxLength and gives where it ends: a local player aims where
	/// the camera looks, anyone else at target (a world point).
	/// </summary>
	public static Vector3 Cast(Vector3 origin, AIAgent owner, Vector3 target, float maxLength, out RaycastHit hitPoint, out bool ishit)
	{
		Vector3 aim = target;
		if (owner.IsLocalPlayer && PVECameraController.Instance != null)
		{
			Transform view = PVECameraController.Instance.Core.transform;
			RaycastHit viewHit;
			aim = Physics.Raycast(view.position, view.forward, out viewHit, maxLength, BeamMask()) ? viewHit.point : view.position + view.forward * maxLength;
		}
		Vector3 direction = aim - origin;
		ishit = Physics.Raycast(origin, direction, out hitPoint, maxLength, BeamMask());
		return ishit ? hitPoint.point : origin + direction.normalized * maxLength;
	}

	/// <summary>
	/// Players are hit only in PvP; in PvE the enemy side and bosses. Cover and layer 10 always.
	/// </summary>
	public static int BeamMask()
	{
		if (PvpManager.IsPvPMode)
		{
			return 1 << LayerDefine.Player | 1 << LayerDefine.IndividualBunker | 1 << 10;
		}
		return 1 << LayerDefine.IndividualBunker | 1 << 10 | 1 << LayerDefine.Lansquenet | 1 << LayerDefine.Boss;
	}
}
