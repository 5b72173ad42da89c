using UnityEngine;

/// <summary>
/// A point of a route.
/// </summary>
public class WayPoint : MonoBehaviour
{
	public Vector3 GetPosition()
	{
		return transform.position;
	}
}
