/*
 * Condition task that succeeds when the agent's event timer for the chosen flag is in its
 * triggered phase. The timer is looked up by the flag's integer value in OnStart and reset on a
 * hit, which consumes the trigger.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;


[TaskDescription("检测只有当flag的标志位为true时,才返回成功")]
[TaskCategory("HFire")]
public class CheckEventFlag : HConditional
{
    public HAIEventFlag _flag;
    protected bool _checkResult;

    public override void OnStart()
    {
        _checkResult = false;
        HEventTimer findTimer = _aiAgent._evtTimers[(int)_flag];
        if (findTimer != null && findTimer.IsTrigger)
        {
            _checkResult = true;
            findTimer.Reset();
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
