using UnityEngine;

/// <summary>
/// Where a wave's bots appear: the layers of attack positions they advance through, and the path
/// some of them walk.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
	public AttackPositionSet[] attackPositionSets = new AttackPositionSet[0];
	public Route path;
}
