/*
 * Condition task that reports Success while the pawn owning the AI agent is alive and Failure
 * otherwise, checked on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;


[TaskCategory("HFire")]
[TaskDescription("自己是否活着")]
public class IsSelfAlive : HConditional 
{
    public override TaskStatus OnUpdate()
    {
        if (_aiAgent.AcOwner.IsAlived)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}
