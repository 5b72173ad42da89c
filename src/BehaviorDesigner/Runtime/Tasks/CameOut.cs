/*
 * Makes the worm boss surface. OnStart moves it to the current boss attack point, makes it
 * invincible for 3 seconds and enters the CameOut state. OnUpdate succeeds once the one-second
 * duration has passed.
 */
using UnityEngine;
using UnityEngine.Events;
using Ixvovik;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    public class CameOut : HAction
    {
        protected AIBoss_Worm bossAI;
        /// <summary>
        /// OnStart overwrites startTime, but nothing changes duration, so the wait is one second
        /// every time.
        /// </summary>
        float startTime = 1.0f;
        float duration = 1.0f;
        public override void OnAwake()
        {
            base.OnAwake();
            bossAI = _aiAgent as AIBoss_Worm;
        }

        public override void OnStart()
        {
            base.OnStart();
            startTime = Time.time;
            bossAI.AcOwner.transform.position = bossAI.CurrBossAttackPoint.GetPosition();
            bossAI.AcOwner.SetInvincible(true, 3f);
            bossAI.StateMech.SetNextState(AI_STATE.CameOut, false);
        }

        public override TaskStatus OnUpdate()
        {
            if (Time.time - startTime < duration)
            {
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }
    }
}
