/*
 * Picks a heal bunker for an offline agent and reserves its attack position, then holds the
 * reservation for duration seconds. Success keeps the reservation; an interrupt before then
 * releases it and fails.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class SeekMedBunker : HCanInterruptAction
    {
        public float duration = 0.4f;
        bool _isFindBunker = false;
        float startTime;
        AIOffline _aiOffline;

        public override void OnAwake()
        {
            base.OnAwake();
            _aiOffline = _aiAgent as AIOffline;
        }

        public override void OnStart()
        {
            base.OnStart();
            _isFindBunker = false;
            if (_aiOffline == null)
            {
                return;
            }
            Bunker bunker = _aiOffline.SeekHealBunker();
            // A bunker is rejected when none is found, when it is the bunker the agent already
            // attacks from, or when OnWillOccupyBunker refuses the reservation. In each case
            // OnUpdate fails at once.
            if (bunker == null || _aiOffline._curAtkBunker.bunker == bunker ||
                !_aiOffline.OnWillOccupyBunker(bunker._atkPos))
            {
                return;
            }
            _isFindBunker = true;
            startTime = Time.time;
        }

        public override TaskStatus OnUpdate()
        {
            if (!_isFindBunker) return TaskStatus.Failure;
            base.OnUpdate();

            // Time is checked before the interrupt, so once 0.4 s have passed the task succeeds
            // even if an interrupt is pending.
            if (Time.time - startTime >= duration)
            {
                return TaskStatus.Success;
            }
                    
            if (!CheckEventCondition())
            {
                return TaskStatus.Running;
            }
                    
            _aiOffline.OnCancleWillOccupyBunker();
            return TaskStatus.Failure;

        }

        public override void OnEnd()
        {
            base.OnEnd();
            _isFindBunker = false;
        }
    }
}
