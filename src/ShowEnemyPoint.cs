/*
 * Marks this object's position with a yellow sphere gizmo of radius 0.5.
 */
using UnityEngine;
using Ixvovik;

public class ShowEnemyPoint : MonoBehaviour {
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.5f);
	}
}
