/*
 * Condition task that decides by chance whether the agent dodges. If the flag's event timer was
 * triggered at start, the chance is the agent's AvoidSkill value; otherwise it is a fixed 20
 * percent.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace Ixvovik
{
    [TaskCategory("HFire")]
    [TaskDescription("检查是否能有条件的激活躲避bot技能攻击")]
    public class LansAoidSkill : HConditional
    {
        public HAIEventFlag _flag;
        protected bool _checkResult;

        public override void OnStart()
        {
            _checkResult = false;


            // A triggered timer is reset here, so the event is consumed even when the later roll
            // fails.
            HEventTimer findTimer = _aiAgent._evtTimers[(int)_flag];
            if (findTimer != null && findTimer.IsTrigger)
            {
                _checkResult = true;
                findTimer.Reset();
            }


        }

        public override TaskStatus OnUpdate()
        {
            // A new roll is drawn on each update; with AvoidSkill 0.6, a roll of 0.45 succeeds and
            // a roll of 0.7 fails.
            float ra = UnityEngine.Random.Range(0f, 1f);
            if (_checkResult)
            {
                LansquenetAgent laAi = _aiAgent as LansquenetAgent;
                if (ra < laAi.AvoidSkill)
                {
                    return TaskStatus.Success;
                }
            }
            else
            {
                if (ra < 0.2)
                {
                    return TaskStatus.Success;
                }
            }

            return TaskStatus.Failure;
        }
    }
}
