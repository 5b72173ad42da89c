/*
 * Action that waits, then casts one skill and waits for the cast to finish. It runs as a small
 * state machine stepped once per update through None, WaitStart, UseSkill and SkillUpdate to
 * Finish, which returns Success. OnStart picks the wait length from waitTimeType and resolves the
 * skill type, and the target bunker comes from the shared variable or else the local player's
 * bunker. A running total of frame time fails the task once it passes 6 seconds, whatever state it
 * is in.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

[TaskCategory("HFire")]
public class WaitUseSkill : HAction
{
    /// <summary>
    /// 等待阶段,开始阶段,使用阶段,技能执行阶段,结束阶段
    /// </summary>
    public enum UseSkillState
    {
        None,
        WaitStart,
        UseSkill,
        SkillUpdate,
        Finish,
    }

    /// <summary>
    /// 例子，需要定义机器人能使用的技能。
    /// </summary>
    public enum UseSkillType
    {
        None,
        Grenade,
        Cure,
        Rocket,
        Engineer,
        Poison,
        LightBall,
        PoisonWater,
        DoubleRocket,
    }

    //标准使用技能的一套流程。
    public float duration = 3f;

    public UseSkillType skillType;


    public BehaviorDesigner.Runtime.SharedGameObject targetBunker;

    float startTime = 0.0f;


    UseSkillState _currentUseSkillState;
    UseSkillType _currentSkillType;
    

    float _currentStateStartTime;
    float _currentStateDuration;
    float _totalDeltaTime;

    /// <summary>
    /// Switching to the state that is already current is ignored, so its start time and duration
    /// are not reset.
    /// </summary>
    void SwitchNextState(UseSkillState nextState, float nextDuration)
    {
        if (_currentUseSkillState == nextState)
            return;

        _currentUseSkillState = nextState;
        _currentStateDuration = nextDuration;
        _currentStateStartTime = Time.time;
    }

    /// <summary>
    /// The shared variable wins when it holds an object; otherwise the bunker the local player is
    /// in is used, and null means there is no target.
    /// </summary>
    GameObject GetValidTargetBunker()
    {
        if (targetBunker != null && targetBunker.Value != null)
            return targetBunker.Value;
        else if (ActorManager.Instance.LocalPlayer != null)
            return (ActorManager.Instance.LocalPlayer._aiAgent as AIPlayerBase).CurrentBunker.gameObject;

        return null;
    }

    UseSkillType GetValidSkillType()
    {
        // With None set, the type follows the agent's current skill; skills not listed here fall
        // through and return None, which makes the task finish without casting.
        if (skillType == UseSkillType.None)// 随机
        {
            switch ((SkillType)_aiAgent._curSkillType)
            {
                case SkillType.NONE:
                case SkillType.Cure:
                    return UseSkillType.None; // 必然技能无法依靠脚本来使用
                case SkillType.Grenade:
                    return UseSkillType.Grenade;
                case SkillType.RPG:
                    return UseSkillType.Rocket;
                case SkillType.Poison:
                    return UseSkillType.Poison;
            }
        }

        return skillType;
    }


    public override void OnStart()
    {
        base.OnStart();
        // OnStart overwrites duration for both waitTimeType values, and the change stays for later
        // runs; for example, FirstUseSkill with an interval of 2 waits 2 seconds.
        if (waitTimeType == WaitTimeType.None)
        {
            duration = 0f;
        }
        else if (waitTimeType == WaitTimeType.FirstUseSkill)
        {
            duration = _aiAgent._botAIConfig.fFirstUseSkillInterval;
        }
        startTime = UnityEngine.Time.time;
        _aiAgent.StateMech.SetNextState(AI_STATE.Hiding);
        _currentUseSkillState = UseSkillState.None;
        _currentSkillType = GetValidSkillType();
        _totalDeltaTime = 0f;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        _currentUseSkillState = UseSkillState.None;
    }

    public override TaskStatus OnUpdate()
    {
        // Example: a 5 second first-use wait plus a 2 second skill passes 6 seconds before Finish,
        // so the task fails; the total is cleared here and in OnStart.
        _totalDeltaTime += Time.deltaTime;
        if (_totalDeltaTime > 6)
        {
            _totalDeltaTime = 0f;
            return TaskStatus.Failure;
        }
        base.OnUpdate();

        switch (_currentUseSkillState)
        {
            // The first update only enters WaitStart, so the wait is measured from this update,
            // not from OnStart.
            case UseSkillState.None:
                SwitchNextState(UseSkillState.WaitStart, duration);
                break;
            case UseSkillState.WaitStart:
                if (Time.time - _currentStateStartTime > _currentStateDuration)
                {
                    SwitchNextState(UseSkillState.UseSkill, 0f);
                }
                break;
            // While the skill cannot be used, the state stays UseSkill and the check repeats each
            // update until it passes or the 6 second limit fails the task.
            case UseSkillState.UseSkill:
                if (_currentSkillType == UseSkillType.None)
                {
                    SwitchNextState(UseSkillState.Finish, 0f);
                }
                // Cast uses the resolved type, so with None in the inspector the check is made
                // against the agent's own skill.
                if (_aiAgent.CanUseSkillByType((SkillType)_currentSkillType))
                {
                    // The casts keep the underlying number, so each case calls the SkillType
                    // member whose value equals this UseSkillType's value.
                    switch (_currentSkillType)
                    {
                        case UseSkillType.Grenade:
                        case UseSkillType.Poison:
                            {
                                GameObject findValidBunker = GetValidTargetBunker();// 有瞬时技能
                                if (findValidBunker != null)
                                {
                                    // The returned use time becomes the SkillUpdate duration, so
                                    // the task waits for the cast before finishing.
                                    float useTime = _aiAgent.UseSkillByType((SkillType)_currentSkillType, findValidBunker);
                                    SwitchNextState(UseSkillState.SkillUpdate, useTime);
                                }
                                else
                                {
                                    // With no bunker, the task ends with Failure at once instead
                                    // of retrying.
                                    return TaskStatus.Failure;
                                }
                            }
                            break;
                        case UseSkillType.Cure:
                            {
                                // Cure needs no target object and keeps the agent hiding while it
                                // runs.
                                float useTime = _aiAgent.UseSkillByType((SkillType)_currentSkillType, null);
                                _aiAgent.StateMech.SetNextState(AI_STATE.Hiding);
                                SwitchNextState(UseSkillState.SkillUpdate, useTime);

                            }
                            break;
                        case UseSkillType.DoubleRocket:
                        case UseSkillType.Rocket:
                            {
                                GameObject findValidBunker = GetValidTargetBunker();
                                if (findValidBunker != null)
                                {
                                    float useTime = _aiAgent.UseSkillByType((SkillType)_currentSkillType, findValidBunker);
                                    _aiAgent.StateMech.SetNextState(AI_STATE.Aim);
                                    SwitchNextState(UseSkillState.SkillUpdate, useTime);
                                }
                                else
                                {
                                    return TaskStatus.Failure;
                                }
                            }
                            break;
                        case UseSkillType.LightBall:
                        case UseSkillType.PoisonWater:
                            // These skills aim at the agent's current target pawn rather than at a
                            // bunker.
                            float useTime2 = _aiAgent.UseSkillByType((SkillType)_currentSkillType, _aiAgent.Target.gameObject);
                            SwitchNextState(UseSkillState.SkillUpdate, useTime2);
                            break;
                    }
                }
                break;
            case UseSkillState.SkillUpdate:
                if (Time.time - _currentStateStartTime > _currentStateDuration)
                {
                    SwitchNextState(UseSkillState.Finish, 0f);
                }
                break;
            // Finish is reached on one update and reported as Success on the next.
            case UseSkillState.Finish:
                return TaskStatus.Success;
            default:
                break;
        }

        return TaskStatus.Running;

    }
    /// <summary>
    /// Selects how OnStart sets the wait: None for no wait, FirstUseSkill for the agent's
    /// configured first-use interval.
    /// </summary>
    public enum WaitTimeType
    {
        None,
        FirstUseSkill,
    }

    public WaitTimeType waitTimeType;
}
