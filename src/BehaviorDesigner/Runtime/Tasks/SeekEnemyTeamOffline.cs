/*
 * Looks for an enemy once at start, sets it as the target if one is found, and shows the Detecting
 * state. It then waits duraion seconds; an interrupt during the wait fails the task. After the
 * wait, the task succeeds only if an enemy was found.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks {
    //搜索敌人
    [TaskDescription("组队模式机器人搜寻目标逻辑")]
    [TaskCategory("HFire")]
    public class SeekEnemyTeamOffline : HCanInterruptAction {
        private bool isFindTarget = false;
        private float startTime = 0;
        public float duraion = 3.0f;
        public override void OnStart()
        {
            base.OnStart();
            isFindTarget = false;
            // The search happens only here, so an enemy that appears during the wait is not picked
            // up.
            Pawn target = _aiAgent.SeekEnemy() as Pawn;
            if (target != null)
            {
                _aiAgent.SetTarget(target);
                isFindTarget = true;
            }
            startTime = Time.time;
            _aiAgent.StateMech.SetNextState(AI_STATE.Detecting, false);
        }

        public override TaskStatus OnUpdate()
        {
            base.OnUpdate();
            if(Time.time - startTime < duraion)
            {
                if(CheckEventCondition())
                {
                    return TaskStatus.Failure;
                }
                return TaskStatus.Running;
            }
            if(isFindTarget)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
