/*
 * Condition task that checks the boss agent's pending event against the configured flag once per
 * run and reports that stored result.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;


[TaskDescription("检测只有当flag的标志位为true时,才返回成功")]
[TaskCategory("HFire")]
public class CheckEventFlag_Boss : HConditional
{
    public HAIEventFlag_Boss _flag;
    protected bool _checkResult;

    public override void OnStart()
    {
        _checkResult = false;
        HAIEventFlag_Boss findFlag = (_aiAgent as BossAgent).BossEvent;

        // A match clears the event to None, so later checks fail until the boss raises a new
        // event.
        if (findFlag == _flag)
        {
            _checkResult = true;
            (_aiAgent as BossAgent).BossEvent = HAIEventFlag_Boss.None;
        }
    }

    public override TaskStatus OnUpdate()
    {
        if (!_checkResult)
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}
