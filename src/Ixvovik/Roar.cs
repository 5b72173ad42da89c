/*
 * Behavior-tree action that, with probability roarPercent, switches the agent to the Roar state,
 * shakes the camera once after one second and succeeds after duration seconds. When the roll
 * misses, the first update fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Ixvovik
{
    [TaskCategory("HFire")]
    [TaskDescription("AI会进入咆哮状态")]
    public class Roar : HCanInterruptAction
    {
        [Tooltip("咆哮持续总时间，由动画决定")]
        private float duration = 1.5f;

        public float roarPercent = 1;
        private bool _isRoaring;
        private float _roarStageTime = 0;
        private float roarElapse;
        private bool shaked;

        public override void OnStart()
        {
            base.OnStart();
            _isRoaring = false;
            _roarStageTime = Time.time;
            roarElapse = Time.time;
            shaked = false;
            // Unity's float Random.Range includes its maximum, so roarPercent 1 roars on every
            // roll except exactly 1, and 0 never roars.
            if (Random.Range(0f, 1f) < roarPercent)
            {
                _aiAgent.StateMech.SetNextState(AI_STATE.Roar, false);
                _isRoaring = true;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (!_isRoaring)
            {
                return TaskStatus.Failure;
            }

            if (!shaked && Time.time - roarElapse > 1f)
            {
                shaked = true;
                PVECameraController.Instance.ShakeCamera(30, 0.02f, 13, 0.9f);
            }

            // Events and the owner's death are ignored while the roar plays; they are checked only
            // once duration has elapsed.
            if (Time.time - _roarStageTime < duration)
            {
                return TaskStatus.Running;
            }
            if (CheckEventCondition())
            {
                return TaskStatus.Failure;
            }
            if (!_aiAgent.AcOwner.IsAlived)
            {
                return TaskStatus.Failure;
            }
            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
