/*
 * Holds a boss in its knocked-down state for the strike duration set in its config. OnStart
 * records the time, shows the break timer on the boss UI and a warning indicator, and enters
 * EnterBreaking. OnUpdate keeps running until the duration passes, then calls ExitBreaking once
 * and succeeds.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("HFire")]
    [TaskDescription("Boss进入击倒状态")]
    public class Breaking : HAction
    {
        private BreakState bState;
        float startTime = 1.0f;
        float duration = 1.0f;
        public override void OnStart()
        {
            base.OnStart();
            bState = BreakState.Enter;
            startTime = Time.time;
            duration = _aiAgent.AcOwner.ConfigData.strick.sDuration;

            BossBattleInforUIAgent bossBattle = _aiAgent.AcOwner.SelfUIAgent as BossBattleInforUIAgent;
            bossBattle.SetBreakTime(true, duration);

            _aiAgent.StateMech.SetNextState(AI_STATE.EnterBreaking, false);
            PVEUIManager.Instance.indicator.warningIndicator.ShowBreaking();
        }

        public override TaskStatus OnUpdate()
        {
            if (Time.time - startTime < duration)
            {
                return TaskStatus.Running;
            }

            // bState makes ExitBreaking run only once, even if OnUpdate is called again after the
            // time is up.
            if (bState == BreakState.Enter)
            {
                bState = BreakState.Exit;
                _aiAgent.ExitBreaking();
            }

            return TaskStatus.Success;
        }
    }
}
