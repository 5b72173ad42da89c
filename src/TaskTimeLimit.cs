/*
 * Completes when the time from the level's recorded start to the game-end moment is at most param1
 * seconds.
 */
using System;
using UnityEngine;

public class TaskTimeLimit : Task
{
    private float _startTime;

    private float _endTime;

    public TaskTimeLimit()
    {
    }

    public override bool IsComplete
    {
        get
        {
            // With start 10 and end 95, elapsed is 85 seconds, so param1 90 completes and param1
            // 80 does not.
            return base.data != null && this._endTime - this._startTime <= base.data.param1;
        }
    }

    public override void Register()
    {
        TaskManager.Instance.onGameStart += new Task.EventHandler(this.OnStart);
        TaskManager.Instance.onGameEnd += new Task.EventHandler(this.OnEnd);
    }

    public void OnStart(TaskEventData eventData)
    {
        this._startTime = PVELevelManager.Instance.GameStartTime;
    }

    public void OnEnd(TaskEventData eventData)
    {
        this._endTime = Time.time;
    }
}
