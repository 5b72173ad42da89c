/*
 * Condition task that scans the living pawns once when it starts, then holds Running for a fixed
 * time before reporting whether any pawn was at low health.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

[TaskCategory("HFire")]
[TaskDescription("是否有血量低于lowHeathPercent的敌人")]
public class HasLowHealthBot : HConditional
{
    [BehaviorDesigner.Runtime.Tasks.Tooltip("该判断持续的时间")]
    public float duration = 1f;
    [BehaviorDesigner.Runtime.Tasks.Tooltip("低血量百分比")]
    public float lowHeathPercent = 0.9f;

    /// <summary>
    /// Cleared at the start of each run and set when a low-health pawn is found.
    /// </summary>
    bool isFindTarget = false;
    float startTime;


    public override void OnStart()
    {
        startTime = Time.time;
        isFindTarget = false;
        // The scan happens only here, so health changes during the wait do not alter the result.
        int count = Pawn.AlivedPawns.Count;
        for (int i=0; i<count; ++i)
        {
            Pawn p = Pawn.AlivedPawns[i];
            if (p.IsInLowHealth(lowHeathPercent))
            {
                isFindTarget = true;
                break;
            }
        }
    }

    // Update is called once per frame
    public override TaskStatus OnUpdate()
    {
        // Example: with duration 1, a run started at 5.0 returns Running until 6.0, then Success
        // if the start scan found a pawn.
        if (Time.time - startTime < duration)
        {
            return TaskStatus.Running;
        }
        else
        {
            if (isFindTarget)
            {
                return TaskStatus.Success;    
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
