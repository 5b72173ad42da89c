using UnityEngine;

/// <summary>
/// One layer of attack positions of a spawn point, from the first (farthest) layer onward.
/// </summary>
public class AttackPositionSet : MonoBehaviour
{
	public GameObject[] attackPositions = new GameObject[0];

	/// <summary>
	/// The index of pos in this layer, -1 when it is not in it.
	/// </summary>
	public int GetAttackPositionIndex(GameObject pos)
	{
		return System.Array.IndexOf(attackPositions, pos);
	}
}
