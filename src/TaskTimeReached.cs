/*
 * Counts down param1 seconds from game start and shows the remaining time in the PVE UI about once
 * per second. Completes when the remaining time reaches zero or below.
 */
using Ixvovik;
using System;
using UnityEngine;

public class TaskTimeReached : Task
{
    protected float _remainTime;

    protected float _startTime;

    protected bool _isStart;

    protected PVEUIManager _uiManager;

    private float _deltaTime;

    public TaskTimeReached()
    {
    }

    public override bool FailedWhenComplete
    {
        get
        {
            // True only for ctype 2.
            return base.data.ctype == 2;
        }
    }

    public override bool IsComplete
    {
        get
        {
            return base.data != null && this._remainTime <= 0f;
        }
    }

    public override void Register()
    {
        TaskManager.Instance.onGameStart += new Task.EventHandler(this.OnStart);
        TaskManager.Instance.onUpdate += new Task.EventHandler(this.OnUpdate);
    }

    public void OnStart(TaskEventData eventData)
    {
        this._startTime = PVELevelManager.Instance.GameStartTime;
        this._uiManager = PVEUIManager.Instance;
        this._remainTime = base.data.param1;
        this._isStart = true;
    }

    public void OnUpdate(TaskEventData eventData)
    {
        if (this._isStart && this._uiManager != null)
        {
            // Frame times add up until at least one second has built up. The whole sum, say 1.016,
            // is then subtracted, so the countdown shows in one-second steps without losing the
            // extra fraction.
            this._deltaTime += Time.deltaTime;
            if (this._deltaTime >= 1f)
            {
                this._remainTime -= this._deltaTime;
                this._deltaTime = 0f;
                this._uiManager.SetTimeText(this._remainTime);
            }
        }
    }
}
