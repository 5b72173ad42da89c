/*
 * Uses a random skill from the boss agent on its target and runs for the length the skill returns.
 * It fails when no skill is available (id -1) or when an interrupt arrives.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    [TaskDescription("按照索引使用某个技能，索引由共享变量设置")]
    public class UseSkillByRandom : HCanInterruptAction_Boss
    {
        int skillID;
        float _duration;
        float startTime;
        bool canInterrupt;

        public override void OnStart()
        {
            startTime = Time.time;
            skillID = _aiAgent.GetRandomSkillID();
            if(skillID != -1)
            {
                canInterrupt = _aiAgent.CheckSkillCanInterrupt(skillID);
                _duration = _aiAgent._weaponManager.UseSkillByIdAndSetTarget(skillID, _aiAgent.Target.gameObject);
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (skillID == -1)
            {
                return TaskStatus.Failure;
            }

            // Boss interrupts are checked first, and they stop the skill only if it was marked
            // interruptible at start. An ordinary interrupt fails the task but leaves the skill
            // running.
            if (CheckBossEventCondition() && canInterrupt)
            {
                _aiAgent._weaponManager.StopSkillById(skillID);
                return TaskStatus.Failure;
            }

            if (CheckEventCondition()) 
            {
                return TaskStatus.Failure;
            }

            if (Time.time - startTime <= _duration)
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }
    }
}
