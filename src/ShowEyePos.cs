/*
 * Marks this object's position with a white sphere gizmo of radius 0.5.
 */
using UnityEngine;
using Ixvovik;

public class ShowEyePos : MonoBehaviour {
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
}
