/*
 * Kills the agent through OnDie(true) when the task starts and reports Success on its first
 * update.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("AI 自杀死亡")]
    [TaskCategory("HFire")]
    public class Suicide : HCanInterruptAction
    {
        public override void OnStart()
        {
            _aiAgent.OnDie(true);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
