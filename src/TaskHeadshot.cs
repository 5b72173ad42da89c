/*
 * Counts headshots on ActionController victims whose AI is not an AIPlayer, resets at game start,
 * and completes when the count reaches param1.
 */
using System;

public class TaskHeadshot : Task
{
    private int _headshootCount;

    public TaskHeadshot()
    {
    }

    public override bool IsComplete
    {
        get
        {
            return base.data != null && this._headshootCount >= base.data.param1;
        }
    }

    public override void Register()
    {
        TaskManager.Instance.onGameStart += new Task.EventHandler(this.OnStart);
        TaskManager.Instance.onHeadshoot += new Task.EventHandler(this.OnShoothead);
    }

    public void OnStart(TaskEventData eventData)
    {
        this._headshootCount = 0;
    }

    public void OnShoothead(TaskEventData eventData)
    {
        if (eventData.victim is ActionController)
        {
            ActionController actionController = eventData.victim as ActionController;
            if (actionController._aiAgent is AIPlayer)
            {
                return;
            }
            // A positive param2 counts only victims whose config tag equals it. Zero or less
            // counts every such victim, so param1 5 with param2 0 completes after any five
            // headshots.
            if (base.data.param2 > 0)
            {
                if (base.data.param2 == actionController.ConfigData.tag)
                {
                    this._headshootCount++;
                }
            }
            else
            {
                this._headshootCount++;
            }
        }
    }
}
