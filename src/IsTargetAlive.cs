/*
 * Condition task that succeeds only when the agent has a target and that target is alive; a
 * missing target counts as failure.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

[TaskDescription("目标是否活着"), TaskCategory("HFire")]
public class IsTargetAlive : HConditional
{

    public override TaskStatus OnUpdate()
    {
        Pawn target = _aiAgent.Target;
        if (target != null && target.IsAlived)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
