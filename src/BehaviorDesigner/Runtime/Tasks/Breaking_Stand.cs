/*
 * Plays one boss break phase chosen by breakType, each with its own fixed length measured from
 * OnStart. BreakBefore (0.5 s) and Breaking (9.5 s) trigger an immediate weapon switch through the
 * local player's manager. Breaking also plays an attack sound, shows the countdown bar and enters
 * EnterBreaking. BreakLimb (4 s) plays the sound and breaks a limb on the Balu boss. Death kills
 * the agent and removes its health. OnUpdate keeps running until the phase length passes and then
 * returns Success.
 */
using UnityEngine;
using Ixvovik;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    [TaskDescription("Boss进入特定状态")]
    public class Breaking_Stand : HAction
    {
        public HAIEventFlag_Boss breakType;

        float startTime;
        float duration;
        BreakState bState;
        AIBoss_Balu _aiBalu;
        AIPlayerBase _player;
        /// <summary>
        /// Both casts happen once per task. _aiBalu is used only by BreakLimb, and _player only by
        /// the two cases that switch weapons.
        /// </summary>
        public override void OnAwake()
        {
            base.OnAwake();
            _aiBalu = _aiAgent as AIBoss_Balu;
            _player = ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase;
        }

        public override void OnStart()
        {
            startTime = Time.time;
            switch (breakType)
            {
                case HAIEventFlag_Boss.BreakBefore:
                    {
                        duration = 0.5f;
                    
                        _player._lansquenetMng.startTriggerLansSwitchWeaponAtOnce();
                    }
                    break;
                case HAIEventFlag_Boss.Breaking:
                    {
                        duration = 9.5f;

                        if (_aiAgent.BSndEffect != null)
                        {
                            _aiAgent.BSndEffect.PlayAttack(-1);
                        }
                        bState = BreakState.Enter;

                        //显示倒计时条
                        BossBreakingTime.GetBrekingTime.Invoke(duration, true);

                        _aiAgent.StateMech.SetNextState(AI_STATE.EnterBreaking, false);

                        _player._lansquenetMng.startTriggerLansSwitchWeaponAtOnce();
                    }
                    break;
                case HAIEventFlag_Boss.BreakLimb:
                    {
                        duration = 4.0f;

                        if (_aiAgent.BSndEffect != null)
                        {
                            _aiAgent.BSndEffect.PlayAttack(-1);
                        }
                        _aiBalu.BrokenLimb();
                    }
                    
                    break;
                case HAIEventFlag_Boss.Death:
                    {
                        _aiAgent.OnDie(false);
                        _aiAgent.AcOwner.HPChange(-1e+08f);
                    }
                    break;

            }


        }

        public override TaskStatus OnUpdate()
        {
            if (Time.time - startTime < duration)
            {
                return TaskStatus.Running;
            }

            // Breaking gets a two-second tail: ExitBreaking fires once 9.5 s have passed, and the
            // task keeps running until 11.5 s before it succeeds.
            if (breakType == HAIEventFlag_Boss.Breaking)
            {
                if (bState == BreakState.Enter)
                {
                    bState = BreakState.Exit;
                    _aiAgent.ExitBreaking();
                }
                if (Time.time - startTime < duration + 2)
                {
                    return TaskStatus.Running;
                }
            }
            return TaskStatus.Success;
        }
    }
}
