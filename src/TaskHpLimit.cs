/*
 * Completes when the local player's hit points left at game end reach param1 as a percentage of
 * the maximum.
 */
using Ixvovik;
using System;

public class TaskHpLimit : Task
{
    private float _max;

    private float _left;

    public TaskHpLimit()
    {
    }

    public override bool IsComplete
    {
        get
        {
            // With 30 of 120 hit points the value is 25, so param1 25 passes. Before game end both
            // fields are zero, and 0/0 is NaN, which compares false.
            return base.data != null && this._left / this._max * 100f >= base.data.param1;
        }
    }

    public override void Register()
    {
        TaskManager.Instance.onGameEnd += new Task.EventHandler(this.OnGameEnd);
    }

    public void OnGameEnd(TaskEventData eventData)
    {
        ActionController localPlayer = ActorManager.Instance.LocalPlayer;
        this._max = localPlayer._hitPoint.Max;
        this._left = localPlayer._hitPoint.Value;
    }
}
