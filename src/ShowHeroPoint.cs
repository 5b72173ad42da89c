/*
 * Marks this object's position with a blue sphere gizmo of radius 0.5.
 */
using UnityEngine;
using Ixvovik;

public class ShowHeroPoint : MonoBehaviour {
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
}
