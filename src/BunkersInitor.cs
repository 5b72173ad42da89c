using UnityEngine;
using Ixvovik;

/// <summary>
/// Sits on a level's bunker set: gives its cover chunks and barrels the hit points of the level's
/// configuration.
/// </summary>
public class BunkersInitor : MonoBehaviour
{
	public void Init(int playerBunkerHP, int enemyBunkerHP, int barrelHP, int barrelDamage)
	{
		ObstacleChunk[] chunks = GetComponentsInChildren<ObstacleChunk>();
		for (int i = 0; i < chunks.Length; i++)
		{
			chunks[i].Init(chunks[i].group == GROUP_ID.Enemy ? enemyBunkerHP : playerBunkerHP);
		}
		BarrelPawn[] barrels = GetComponentsInChildren<BarrelPawn>();
		for (int i = 0; i < barrels.Length; i++)
		{
			barrels[i].Init(barrelHP, barrelDamage);
		}
	}
}
