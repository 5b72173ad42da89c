using UnityEngine;

/// <summary>
/// A shootable thing that has no configuration row, such as a summoned spider or a boss's ball: it
/// takes its hit points from hp and is removed when shot down.
/// </summary>
public class ExPawn : Pawn
{
	public int hp = 100;

	public override void InitWithData(ActorData data)
	{
		if (data == null)
		{
			data = new ActorData();
			data.hp = hp;
		}
		base.InitWithData(data);
	}

	public override void OnDead()
	{
		base.OnDead();
		Destroy(gameObject);
	}
}
