/*
 * Makes the agent dive with probability triggerRate. A failed roll makes the task fail on its
 * first update. A successful roll can fire a level event, grants 3 seconds of invincibility,
 * enters the Dive state and runs for duration seconds.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;
using Ixvovik;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    public class Dive : HAction
    {
        public int eventID = 0;
        float lastFireTime = 0;
        float startTime = 1.0f;
        public float duration = 4f;
        public float triggerRate = 0.9f;
        bool canTrigger = true;
        public float fireEventCdTime = 20;

        public override void OnStart()
        {
            base.OnStart();
            
            float randomValue = UnityEngine.Random.RandomRange(0.0f,1.0f);
            // With triggerRate at 0.9, a roll of 0.95 skips the dive, so about one start in ten
            // fails.
            if(randomValue > triggerRate)
            {
                canTrigger = false;
                return;
            }

            canTrigger = true;

            startTime = Time.time;

            if (eventID > 0)
            {
                // A lastFireTime of zero means the event has never fired. Otherwise the event
                // waits out fireEventCdTime: a start at 50 s after a fire at 35 s is only 15 s on,
                // so with the default of 20 it stays silent.
                if(lastFireTime == 0 || startTime - lastFireTime >= fireEventCdTime)
                {
                    lastFireTime = startTime;
                    TaskLevel.Instance.FireEvent(eventID);
                }
            }
            _aiAgent.AcOwner.SetInvincible(true, 3f);
            _aiAgent.StateMech.SetNextState(AI_STATE.Dive, false);
        }

        public override TaskStatus OnUpdate()
        {
            if(!canTrigger)
            {
                return TaskStatus.Failure;
            }

            if (Time.time - startTime < duration)
            {
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }
    }
}
