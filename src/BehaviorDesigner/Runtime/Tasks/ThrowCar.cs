/*
 * Throws a car at the current target. OnStart checks that there is a target with an AI agent and
 * that this agent can throw, then starts the skill and uses its returned length as the wait.
 * OnUpdate succeeds when that time has passed and fails if the throw never started.
 */
using Ixvovik;
using UnityEngine;
using UnityEngine.Events;
namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("扔车,会检测释放条件")]
    [TaskCategory("HFire")]
    public class ThrowCar : HCanInterruptAction
    {
        public float _duration = 0.8f;
        float _startTime;
        Ixvovik.AIAgent _aiPlayer;
        bool _isThrowingCar = false;
        Pawn _target;

        public override void OnStart()
        {
            _isThrowingCar = false;
            _target = _aiAgent.Target;
            if (_target == null)
            {
                return;
            }

            _aiPlayer = _target.AIAgent;
            if (_aiPlayer == null || !_aiAgent.CanThrowCar())
            {
                Log.D("can't throw grenade due to some reason");
                return;
            }

            // The skill's return value replaces the 0.8 s default. No interrupt is checked while
            // waiting.
            _duration = _aiAgent._weaponManager.UseSkillByType(HAttackSkill.ThrowingCar, _aiPlayer.gameObject);
            _isThrowingCar = true;
            _startTime = Time.time;
        }

        public override TaskStatus OnUpdate()
        {
            if (!_isThrowingCar) return TaskStatus.Failure;
            if (Time.time - _startTime >= _duration)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            _isThrowingCar = false;
        }
    }
}
