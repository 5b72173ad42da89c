/*
 * Uses the skill at the index held in a shared variable, stepping through a small state machine
 * one phase per OnUpdate call. None can override the skill's pre and post durations. UseSkill
 * waits until the skill is in range and usable, then fires it at the target. SkillUpdate waits out
 * the returned length while watching for interrupts, and Finish reports Success. OnStart and OnEnd
 * both reset to None, so each run starts from the top.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("按照索引使用某个技能，索引由共享变量设置")]
    [TaskCategory("HFire")]
    public class UseSkillByIndex : HCanInterruptAction
    {
        public enum EUseSkillState
        {
            None,
            WaitStart,
            UseSkill,
            SkillUpdate,
            Finish,
        }


        public SharedInt skillIndex;
        public SharedFloat preDuration;
        public SharedFloat postDuration;
        public bool OnlyReportFailureOnOutofRange = false;

        EUseSkillState curState;

        float stateStartTime;
        float stateDuration;
        float skillDuration;
        bool isRunningSkill;

        /// <summary>
        /// Each phase records its own start time and length, but only SkillUpdate reads them.
        /// </summary>
        private void SwitchNextState(EUseSkillState state, float duration)
        {
            curState = state;
            stateDuration = duration;
            stateStartTime = Time.time;
        }

        public override void OnStart()
        {
            isRunningSkill = false;
            curState = EUseSkillState.None;
        }
            
            
        /// <summary>
        /// 循序渐进，OnUpdate有卡顿
        /// </summary>
        /// <returns></returns>
        public override TaskStatus OnUpdate()
        {
            switch (curState)
            {
                case EUseSkillState.None:
                    {
                        // Zero for both values keeps the skill's own timing. Any other value
                        // rewrites both through ResetSkillParam.
                        if (preDuration.Value != 0 || postDuration.Value != 0)
                        {
                            _aiAgent._weaponManager.ResetSkillParam(skillIndex.Value, preDuration.Value, postDuration.Value);
                        }
                        SwitchNextState(EUseSkillState.UseSkill, 0f);
                    }
                    break;
                case EUseSkillState.WaitStart:
                    {
                        SwitchNextState(EUseSkillState.WaitStart, 0);
                    }
                    break;
                case EUseSkillState.UseSkill:
                {
                    // When the flag is set, a skill that is cooling down while in range keeps the
                    // task Running before any other check.
                    if (OnlyReportFailureOnOutofRange && _aiAgent._weaponManager.SkillList[skillIndex.Value].InCD &&
                        _aiAgent._weaponManager.SkillList[skillIndex.Value].IsInSkillRange())
                    { 
                        return TaskStatus.Running;
                    }
                    //技能时找不到目标    
                    if (!_aiAgent._weaponManager.SkillList[skillIndex.Value].IsInSkillRange())
                    {
                        return TaskStatus.Failure;
                    }

                    // A skill that is in range but not yet usable keeps the task running and is
                    // retried on the next update.
                    if(!_aiAgent._weaponManager.CanUseSkillByIndex(skillIndex.Value))
                    {
                        return TaskStatus.Running;
                    }

                    skillDuration = _aiAgent.UseSkillByIndex(skillIndex.Value, _aiAgent.Target.gameObject);
                    // A length of zero or less means the skill did not start, so the task fails
                    // instead of waiting.
                    if (skillDuration <= 0)
                    {
                        return TaskStatus.Failure;
                    }
                    SwitchNextState(EUseSkillState.SkillUpdate, skillDuration);
                    isRunningSkill = true;
                    }
                    break;
                case EUseSkillState.SkillUpdate:
                    {
                        if (!isRunningSkill)
                        {
                            return TaskStatus.Failure;
                        }
                        if (CheckEventCondition())
                        {
                            return TaskStatus.Failure;//给父节点返回更远了状态,做移动行为了
                        }

                        // Phase changes are one update apart. For a 2 s skill, the first update
                        // after 2 s have passed moves to Finish, and only the update after that
                        // returns Success.
                        if (Time.time - stateStartTime > stateDuration)
                        {
                            SwitchNextState(EUseSkillState.Finish, 0);
                        }
                    }
                    break;
                case EUseSkillState.Finish:
                    {
                        return TaskStatus.Success;
                    }
            }
            return TaskStatus.Running;
        }

        public override void OnEnd()
        {
            isRunningSkill = false;
            curState = EUseSkillState.None;
        }
    }
}
