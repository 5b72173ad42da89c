using System;
using Ixvovik;

/// <summary>
/// Complete once spawning has finished and no pawn is alive.
/// </summary>
public class TaskKillAll : Task
{
    public Pawn lastKilled;

    public TaskKillAll()
    {
    }

    public void OnKill(TaskEventData eventData)
    {
        this.lastKilled = (eventData.victim as Pawn);
    }

    public override bool IsComplete
    {
        get
        {
            // Checking IsFinishSpawn first keeps a gap between waves from counting as a full
            // clear.
            return TaskLevel.Instance.IsFinishSpawn && Pawn.AlivedPawns.Count <= 0;
        }
    }

    /// <summary>
    /// An enemy that dies with no kill to report (the God button's killSelf) is the last one down
    /// too, until the game ends.
    /// </summary>
    public object[] OnUnitDead(bool hasCallBack, params object[] options)
    {
        Pawn dead = options[0] as Pawn;
        if (dead != null && dead._aiAgent != null && dead._aiAgent._groupId == GROUP_ID.Enemy)
        {
            this.lastKilled = dead;
        }
        return null;
    }

    public override void Register()
    {
        TaskManager.Instance.onKill += new Task.EventHandler(this.OnKill);
        EventDispatcher.RegEvent(EventKeys.OnUnitDead.ToString(), this.OnUnitDead);
        TaskManager.Instance.onGameEnd += delegate { EventDispatcher.UnRegEvent(EventKeys.OnUnitDead.ToString(), this.OnUnitDead); };
    }
}
