/*
 * Draws a sphere gizmo with configurable radius and colour here, and GetPosition reports the same
 * world position for PVEGameEvents.
 */
using UnityEngine;
using Ixvovik;

public class ShowPoint : MonoBehaviour, PVEGameEvents.GameEventSender {

	public float radius = 0.5f;
	public Color color = new Color(0.5f, 0.5f, 0.5f, 1f);
	
	public Vector3 GetPosition()
	{
		return transform.position;
	}
	
	void OnDrawGizmos ()
	{
		Gizmos.color = color;
		Gizmos.DrawSphere(transform.position, radius);
	}
}
