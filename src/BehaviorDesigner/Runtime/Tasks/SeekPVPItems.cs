/*
 * Finds a pickup in range and reserves its bunker's attack position. OnUpdate succeeds after 0.4
 * s, or releases the reservation and fails on an interrupt. A search that finds nothing makes the
 * task fail at once.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class SeekPVPItems : HCanInterruptAction
    {
        private bool _isFindPvpitem = false;
        private float startTime = 0;
        private AIOffline _aiOffline;
        private float duration = 0.4f;

        public override void OnAwake()
        {
            base.OnAwake();
            _aiOffline = _aiAgent as AIOffline;
        }
        public override void OnStart()
        {
            base.OnStart();

            Bunker bunker = _aiOffline.SeekPickupInRange();
            if (bunker == null ||
                !_aiOffline.OnWillOccupyBunker(bunker._atkPos))
            {
               return;
            }
            _isFindPvpitem = true;
            startTime = Time.time;
        }

        public override TaskStatus OnUpdate()
        {
            if (!_isFindPvpitem) return TaskStatus.Failure;
            base.OnUpdate();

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
            // OnStart never clears this flag, so resetting it here stops a later start that finds
            // nothing from carrying over an earlier success.
            _isFindPvpitem = false;
        }
    }
}
