/*
 * When cast, after the base cast logic, asks TaskLevel to spawn one object for each entry of the
 * spawnItems array.
 */
using UnityEngine;
using Ixvovik;

public class SkillBorn : HSkillRoutine
{
	public SpawnItem[] spawnItems;

	public override void InitWithData(AIAgent owner, SkillBase skillBase, float skillPower, int sType)
	{
		base.InitWithData (owner, skillBase, skillPower, sType);
		
	}
	
	protected override void DoCast()
	{
		base.DoCast ();
		SpawnZombie ();
	}

	private void SpawnZombie()
	{
		// An empty array spawns nothing, and the spawned objects are not tracked here.
		foreach(SpawnItem item in spawnItems)
		{
			GameObject monster = TaskLevel.Instance.Spawn(item);
		}
	}
}
