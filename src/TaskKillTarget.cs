/*
 * Counts kills of pawns whose config tag equals param1, resets at game start, and completes when
 * the count reaches the required number.
 */
using System;

public class TaskKillTarget : Task
{
    public Pawn lastKilled;

    private int _killCount;

    public TaskKillTarget()
    {
    }

    public override bool IsComplete
    {
        get
        {
            // The required count is param2, or 1 when data is missing or param2 is zero or less.
            // So param2 3 needs three matching kills.
            int num = 1;
            if (base.data != null)
            {
                num = ((base.data.param2 > 0) ? base.data.param2 : 1);
            }
            return this._killCount >= num;
        }
    }

    public void OnStart(TaskEventData eventData)
    {
        this._killCount = 0;
    }

    public void OnKill(TaskEventData eventData)
    {
        if (eventData.victim is Pawn)
        {
            Pawn pawn = eventData.victim as Pawn;
            if (pawn.ConfigData.tag == base.data.param1)
            {
                this._killCount++;
                // Keeps the most recent matching victim.
                this.lastKilled = pawn;
            }
        }
    }

    public override void Register()
    {
        TaskManager.Instance.onGameStart += new Task.EventHandler(this.OnStart);
        TaskManager.Instance.onKill += new Task.EventHandler(this.OnKill);
    }
}
