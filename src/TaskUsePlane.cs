/*
 * Counts Plane skill uses by an ActionController whose agent is an AIPlayer, and completes once
 * the count reaches param1.
 */
using System;

public class TaskUsePlane : Task
{
    private int _count;

    public TaskUsePlane()
    {
    }

    public override bool IsComplete
    {
        get
        {
            return base.data != null && this._count >= base.data.param1;
        }
    }

    public override void Register()
    {
        TaskManager.Instance.onUseSkill += new Task.EventHandler(this.OnUseSkill);
    }

    public void OnUseSkill(TaskEventData eventData)
    {
        // All four checks must pass. Other skill types, and users that are not AIPlayer-driven,
        // are ignored.
        if (eventData.victim is ActionController && eventData is TaskEventSkillData && (eventData.victim as ActionController)._aiAgent is AIPlayer && (eventData as TaskEventSkillData).skillType == SkillType.Plane)
        {
            this._count++;
        }
    }
}
