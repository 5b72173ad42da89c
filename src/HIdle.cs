/*
 * Behavior-tree action that puts the agent in the Idle state and succeeds after duration seconds,
 * or fails earlier if an event condition trips.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskDescription("AI进入闲置状态 持续时间根据节点上配置duration决定")]
[TaskCategory("HFire")]
public class HIdle : HCanInterruptAction
{
    [Tooltip("进入空闲状态的时间")]
    public float duration = 0.1f;
    protected float startTime;

    public override void OnStart()
    {
        base.OnStart();
        startTime = Time.time;
        _aiAgent.StateMech.SetNextState(AI_STATE.Idle, false);
    }

    public override TaskStatus OnUpdate()
    {
        // Time is checked before events, so a tick at or past duration succeeds even if an event
        // is pending.
        if (Time.time - startTime >= duration)
        {
            return TaskStatus.Success;
        }
        if (CheckEventCondition())
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        base.OnEnd();
    }
}
