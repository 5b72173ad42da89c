/*
 * Condition task that succeeds when the agent reports having a target and that target, read
 * through the _target field, is alive; a missing or dead target gives Failure.
 */
using BehaviorDesigner.Runtime.Tasks;

namespace Ixvovik
{
    [TaskCategory("HFire")]
    [TaskDescription("玩家是否有目标")]
    public class HasTarget : HConditional
    {
        public override TaskStatus OnUpdate()
        {       
            if (_aiAgent.HasTarget())
            {
                if (_aiAgent._target.IsAlived)
                {
                    return TaskStatus.Success;
                }
                else
                {
                    return TaskStatus.Failure;
                }
            }
            else
            {
                return TaskStatus.Failure;
            }

        }
    }
}
