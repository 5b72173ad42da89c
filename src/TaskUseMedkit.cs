/*
 * Counts Cure skill uses by the local player and completes once the count reaches param1.
 */
using System;

public class TaskUseMedkit : Task
{
    private int _count;

    public TaskUseMedkit()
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
        // The user is matched through IsLocalPlayer rather than the AIPlayer type test used by the
        // Focus, Grenade, Plane and RPG tasks.
        if (eventData.victim is ActionController && eventData is TaskEventSkillData && (eventData.victim as ActionController)._aiAgent.IsLocalPlayer)
        {
            TaskEventSkillData taskEventSkillData = eventData as TaskEventSkillData;
            if (taskEventSkillData.skillType == SkillType.Cure)
            {
                this._count++;
            }
        }
    }
}
