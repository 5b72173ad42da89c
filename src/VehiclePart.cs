using UnityEngine;

/// <summary>
/// A moving part of a vehicle, such as a wheel or track: it turns about its local axis as far as
/// the vehicle moved this frame.
/// </summary>
public class VehiclePart : MonoBehaviour
{
	public Vector3 axis = Vector3.right;

	/// <summary>
	/// Degrees turned per unit the vehicle travels (360 / circumference for a wheel).
	/// </summary>
	public float degreesPerUnit = 90f;

	protected Vehicle _vehicle;

	public virtual void Init(Vehicle vehicle)
	{
		_vehicle = vehicle;
	}

	public virtual void UpdatePart()
	{
		if (_vehicle == null)
		{
			return;
		}
		transform.Rotate(axis * (_vehicle.velocity.magnitude * degreesPerUnit));
	}
}
