/*
 * Plays a boss transformation. For an eye boss, it triggers the die effect and cross-fades to the
 * change animation. The task then runs for duration seconds and succeeds, and OnEnd hides the
 * agent's game object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;
using Ixvovik;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Boss变身")]
    [TaskCategory("HFire")]
    public class Change : HAction
    {
        float _startStageTime;
        public float duration = 2.0f;

        public override void OnStart()
        {
            _startStageTime = Time.time;

            if (_aiAgent is AIBoss_Eye)
            {
                (_aiAgent as AIBoss_Eye).PlayDieEffect();
                _aiAgent.AniAgent.CrossFade("Base.Change.Default", 0.1f);
            }

        }

        public override TaskStatus OnUpdate()
        {
            if (Time.time - _startStageTime < duration)
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            // Deactivation sits in OnEnd, so the object is hidden whichever way the task ends.
            _aiAgent.gameObject.SetActive(false);
        }
    }
}
