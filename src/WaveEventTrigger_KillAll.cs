/*
 * Calls killSelf on every pawn in Pawn.AlivedPawns and can also send a bomb event, each on its own
 * trigger. Timer and TimerEffect fire a set number of seconds after Start, while Event and
 * EventEffect fire when the watched wave dies. With the defaults, Timer and NONE, the pawns die
 * 100 seconds after Start and no bomb event is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveEventTrigger_KillAll : WaveEventTrigger {
    public TriggerType triggerType = TriggerType.Timer;

    public enum TriggerType
    {
        Timer,
        Event,
    }

    public float triggerInterval = 100f;

    public EffectTriggerType EffettriggerType = EffectTriggerType.NONE;

    public enum EffectTriggerType
    {
        NONE,
        TimerEffect,
        EventEffect,
    }

    public float EffectTriggerInterval = 100f;

    private float _startTime;

	//模拟炸弹爆炸导致npc全部死亡
    protected override void Start()
    {
        base.Start();

        if (triggerType == TriggerType.Timer)
        {
            Invoke("KillAllBots", triggerInterval);
        }

		if(EffettriggerType == EffectTriggerType.TimerEffect)
		{
			Invoke("Boom", EffectTriggerInterval);
		}
    }

    protected override void OnWaveDeadTrigger()
    {
        if (triggerType == TriggerType.Event)
        {
            KillAllBots();
        }

		if(EffettriggerType == EffectTriggerType.EventEffect)
		{
			Boom();
		}
    }

	void Boom()
	{
		EventDispatcher.SendEvent(BombListener._Event);
	}

    void KillAllBots()
    {
        TaskLevel.Instance.StopSpawnEnemy();
        
        List<Pawn> bots = Pawn.AlivedPawns;
        while (bots.Count > 0)
        {
            // Always takes index 0 and loops until the list is empty, so each killSelf call must
            // leave that pawn out of AlivedPawns.
            bots[0].killSelf();
        }
    }
}
