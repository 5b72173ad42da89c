/*
 * Marks this object's position with a green sphere gizmo of radius 0.5.
 */
using UnityEngine;
using Ixvovik;

public class ShowRoadPoint : MonoBehaviour {

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
}
