/*
 * Behavior tree action that holds the agent in the Aim state for a set time. OnStart records the
 * start time, reads the duration, switches state and calls OnStartAim. OnUpdate succeeds on
 * timeout or fails on an interrupting event, and OnEnd calls OnEndAim.
 */
using UnityEngine;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using Ixvovik;

/// <summary>
/// AI瞄准
/// </summary>
[TaskCategory("HFire")]
[TaskDescription("AI会进入瞄准状态，持续时间根据AIConfig fAimmingTime决定")]
public class Aiming : HCanInterruptAction
{
    private float startTime;
    private float duration = 3.0f;

    public override void OnStart()
    {
        base.OnStart();

        startTime = Time.time;

        // Without a config the field keeps its current value, which is 3 seconds unless an earlier
        // run changed it.
        if (_aiAgent._botAIConfig != null)
        {
            duration = _aiAgent._botAIConfig.fAimmingTime;
        }

        _aiAgent.StateMech.SetNextState(AI_STATE.Aim);
        _aiAgent.OnStartAim();
    }

    public override TaskStatus OnUpdate()
    {
        // The timeout is tested before interruption, so if both hold in the same frame the task
        // succeeds.
        if (Time.time - startTime >= duration)
            return TaskStatus.Success;

        //事件打断
        if (CheckEventCondition())
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        _aiAgent.OnEndAim();
    }
}
