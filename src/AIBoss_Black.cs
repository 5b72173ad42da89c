/*
 * On death, outside Challenge mode, stops enemy spawning and keeps killing the first alive pawn
 * until Pawn.AlivedPawns is empty, which relies on killSelf removing it.
 */
using UnityEngine;
using Ixvovik;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

public class AIBoss_Black : BotAgent {
	public override void OnDie (bool isSuicide = false)
	{
		base.OnDie(isSuicide);
		MakeAllBotsDie ();
	}
	
	void MakeAllBotsDie ()
	{
		if(GlobalMiscData.Instance._gameMode == GlobalMiscData.GameMode.Challenge)
		{
			return;
		}
		
		TaskLevel.Instance.StopSpawnEnemy();
		List<Pawn> bots = Pawn.AlivedPawns;
		while (bots.Count > 0)
		{
			bots[0].killSelf();
		}
	}
}
