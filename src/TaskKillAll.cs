using System;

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

    public override void Register()
    {
        TaskManager.Instance.onKill += new Task.EventHandler(this.OnKill);
    }
}
