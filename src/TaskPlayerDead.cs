/*
 * Completes once onKill reports the local player as a victim since the counters were last reset.
 */
using System;

public class TaskPlayerDead : Task
{
    /// <summary>
    /// Counts every death. OnRevival clears only _deadCount, so this total survives revivals.
    /// </summary>
    private int _totalDeadCount;

    private int _deadCount;

    public ActionController _player;

    public TaskPlayerDead()
    {
    }

    public override bool IsComplete
    {
        get
        {
            return this._deadCount > 0;
        }
    }

    public override void Register()
    {
        TaskManager instance = TaskManager.Instance;
        // Only onKill is subscribed here, so the counters reset only through direct calls to
        // OnStart or OnRevival.
        instance.onKill += new Task.EventHandler(this.OnKill);
    }

    public void OnRevival()
    {
        this._deadCount = 0;
    }

    public void OnStart(TaskEventData eventData)
    {
        this._deadCount = 0;
        this._totalDeadCount = 0;
    }

    public void OnKill(TaskEventData eventData)
    {
        if (eventData.victim is ActionController)
        {
            ActionController actionController = eventData.victim as ActionController;
            if (actionController._aiAgent.IsLocalPlayer)
            {
                this._deadCount++;
                this._totalDeadCount++;
                this._player = actionController;
            }
        }
    }
}
