/*
 * Moves the agent to its current move bunker. While the remembered target is alive and in vision,
 * it fires in bursts on the way at moveSpeed. When the target is lost, it stops firing and moves
 * at the speed taken from its config. OnStart reserves the move through OnMoveStart and issues the
 * nav move. OnUpdate switches between attack-move and plain move on each tick and reports Success
 * when navigation ends. OnEnd stops moving and firing and restores the saved speed and the Idle
 * state. isMoving gates OnUpdate, so a start that fails makes the task fail.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    [TaskDescription("如果目标在视野内部，则边走边攻击到下一个Bunker，如果目标不在视野内，则不攻击跑步到下一个Bunker")]
    public class AttackMoveToPos : HAction
    {
        [Tooltip("边走边攻击时的移动速度")]
        public float moveSpeed = 1.5f;

        /// <summary>
        /// fireDuration is how long each burst lasts, and fireInteval is the pause between bursts,
        /// both in seconds.
        /// </summary>
        public float fireDuration = 1.0f;
        public float fireInteval = 1.0f;
        /// <summary>
        /// The speed restored whenever the agent is not attacking and when the task ends. OnStart
        /// overwrites it from the owner's config, so the 3.0 default only holds until the first
        /// successful start.
        /// </summary>
        float lastMoveSpeed = 3.0f;
        private bool isMoving = false;
        private bool isAttacking = false;
        private Pawn curAttacking;
        private Vector3 dstPosition;
        private float timeDelta;
        private bool hasResetPath;
        private float lastFireTime;
        private float lastStopFireTime;
        private bool isFire = false;
        public override void OnStart()
        {
            isMoving = false;
            isAttacking = false;

            // With no bunker, or with OnMoveStart refusing it, isMoving stays false and the first
            // OnUpdate returns Failure.
            if (_aiAgent._curMovBunker == null || !_aiAgent.OnMoveStart(_aiAgent._curMovBunker))
            {
                return;
            }
            lastMoveSpeed = _aiAgent.AcOwner.ConfigData.speed;
            if(_aiAgent.Target!=null)
            {
                curAttacking = _aiAgent.Target;
            }
            dstPosition = _aiAgent._curMovBunker.GetPosition();
            _aiAgent._botMoveAgent.MoveTo(dstPosition);
            isMoving = true;
            _aiAgent.StateMech.SetNextState(AI_STATE.Move, false);
        }

        /// <summary>
        /// Drops out of attack-move: it stops any burst, turns off rotation updates, restores
        /// lastMoveSpeed and asks for the Move state. It is called on every tick that the target is
        /// dead, missing or out of vision, so these calls repeat for as long as the target stays
        /// lost.
        /// </summary>
        void OnTargetValid()
        {
            if(isAttacking)
            {
                _aiAgent._weaponManager.MasterWeapon.StopFire(false);
                isAttacking = false;
                isFire = false;
            }
            _aiAgent.AniAgent.needUpdateRotation = false;
            _aiAgent._botMoveAgent.SetMoveSpeed(lastMoveSpeed);
            _aiAgent.StateMech.SetNextState(AI_STATE.Move, false);
        }

        public override TaskStatus OnUpdate()
        {
            if (!isMoving) return TaskStatus.Failure;
            if (curAttacking != null && curAttacking.IsAlived)
            {
                float angleHoz = 0; float angleVet = 0;
                // The horizontal and vertical angles come back by ref and are passed to the
                // animation agent for aiming.
                if (_aiAgent.IsTargetInVision(curAttacking.gameObject, ref angleHoz, ref angleVet, false))
                {
                    if (!isAttacking)
                    {
                        _aiAgent._weaponManager.MasterWeapon.StartFire();
                        lastFireTime = Time.time;
                        isFire = true;
                        _aiAgent.StateMech.SetNextState(AI_STATE.AttackMove, false);
                        _aiAgent._botMoveAgent.SetMoveSpeed(moveSpeed);
                        isAttacking = true;
                        _aiAgent.AniAgent.needUpdateRotation = true;
                    }
                    else
                    {
                        //需要处理边走便进行射击时的开火频率，不能太高了，需要把射击频率降下来
                        if(isFire && Time.time - lastFireTime > fireDuration)
                        {
                            _aiAgent._weaponManager.MasterWeapon.StopFire(false);
                            isFire = false;
                            lastStopFireTime = Time.time;
                        }

                        // With both values at 1.0, fire starts at t=0 and stops once more than 1 s
                        // has passed. It resumes once more than another second has passed, which
                        // gives bursts of about one second separated by pauses of about one
                        // second.
                        if (!isFire && Time.time - lastStopFireTime > fireInteval)
                        {
                            _aiAgent._weaponManager.MasterWeapon.StartFire();
                            isFire = true;
                            lastFireTime = Time.time;
                        }
                    }
                    _aiAgent.AniAgent.AngleHorizontal = angleHoz;
                    _aiAgent.AniAgent.AngleVertical = angleVet;
                }
                else
                {
                    OnTargetValid();
                }
            }
            else
            {
                OnTargetValid();
            }
            // Arrival is checked after the attack logic, so the agent still reacts to the target
            // on the final tick. OnMoveEnd is told about the bunker before Success is returned.
            if (_aiAgent._botMoveAgent.IsNavAgentMoveEnd())
            {
                _aiAgent.OnMoveEnd(_aiAgent._curMovBunker);
                return TaskStatus.Success; //已经达到目标点
            }

            return TaskStatus.Running;
        }

        /// <summary>
        /// Undoes every change made while running, whether or not the move ever started, and leaves
        /// the agent stopped, not firing and Idle.
        /// </summary>
        public override void OnEnd()
        {
            isMoving = false;
            isAttacking = false;
            _aiAgent.AniAgent.ResetChestRotation();
            _aiAgent._botMoveAgent.StopMove();
            _aiAgent._botMoveAgent.SetMoveSpeed(lastMoveSpeed);
            _aiAgent._weaponManager.MasterWeapon.StopFire(false);
            _aiAgent.StateMech.SetNextState(AI_STATE.Idle, false);
        }
    }
}
