/*
 * Reloads the agent's weapon and waits for the length Reload returns. An interrupt during the wait
 * makes the task fail.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    [TaskDescription("AI换弹，时间取决去武器换弹时长")]
    public class WeaponReload : HCanInterruptAction
    {
        //换弹持续时间
        float _duration;
        float _startTime;
        bool _isReloading = false;

        public override void OnStart()
        {
            base.OnStart();
            _isReloading = false;
            _duration = _aiAgent.Reload();
            // A length of zero or less means no reload took place, and the task then succeeds at
            // once rather than failing.
            if (_duration <= 0)
            {
                return;
            }
            _startTime = Time.time;
            _isReloading = true;
        }

        public override TaskStatus OnUpdate()
        {
            if (!_isReloading)
            {
                return TaskStatus.Success;
            }
            base.OnUpdate();
            if (Time.time - _startTime < _duration)
            {
                if (CheckEventCondition())
                {
                    return TaskStatus.Failure;
                }
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }
    }
}
