using UnityEngine;

/// <summary>
/// A vehicle's turret: once NeedAim is set (Vehicle.SelectTarget) it turns toward the vehicle's
/// target at turnSpeed degrees a second.
/// </summary>
public class VehicleWeapon : MonoBehaviour
{
	public bool NeedAim;
	public float turnSpeed = 90f;

	private Vehicle _vehicle;

	void Awake()
	{
		_vehicle = GetComponentInParent<Vehicle>();
	}

	void LateUpdate()
	{
		if (!NeedAim || _vehicle == null || _vehicle.Target == null)
		{
			return;
		}
		Vector3 toTarget = _vehicle.Target.transform.position - transform.position;
		if (toTarget.sqrMagnitude < 0.0001f)
		{
			return;
		}
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(toTarget), turnSpeed * Time.deltaTime);
	}
}
