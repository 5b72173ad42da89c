/*
 * Action that reports Success on every update and does nothing else.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

public class Success : HAction
{
    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Success;
    }
}
