/*
 * Behavior-tree action that fires the rocket skill at the bunker the target player occupies, then
 * runs for the time returned by UseSkillByType before succeeding. OnStart gives up, and the first
 * update fails, when there is no target, the target has no AIPlayer, the player is switching
 * bunkers, the agent cannot launch, or the agent has no attack bunker.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HFire")]
[TaskDescription("释放火箭筒,会检测释放条件")]
public class LaunchRocket : HCanInterruptAction
{
    [Tooltip("该节点将会持续的时间，如果不能成功发射则立即返回")]
    public float _duration = 2;

    public float _preDuration = 2;
    private GameObject _target;
    private AIPlayer _player;
    private bool _isLaunchRocket;
    private float _startTime;

    public override void OnStart()
    {
        base.OnStart();
        _isLaunchRocket = false;

        if (_aiAgent.Target == null)
        {
            return;
        }

        _target = _aiAgent.Target.gameObject;
        _player = _target.GetComponent<AIPlayer>();
        if (_player == null || _player.IsInSwitchBunker() || _aiAgent.CanLaunchRocket() == false || _aiAgent._curAtkBunker == null) { return; }
        // _preDuration is passed to the skill reset, and then _duration is replaced by the time
        // the skill reports, so the inspector value is overwritten whenever a launch happens.
        _aiAgent._weaponManager.ResetSkillParam(ENUM_SKILL_TYPE.ROCKET, _preDuration);
        _duration = _aiAgent._weaponManager.UseSkillByType(ENUM_SKILL_TYPE.ROCKET, _player._moveInfo.curBunker.gameObject);
        _startTime = Time.time;
        _isLaunchRocket = true;
    }

    public override TaskStatus OnUpdate()
    {
        if (!_isLaunchRocket)
        {
            return TaskStatus.Failure;
        }

        // Event conditions are ignored until the skill's duration has elapsed.
        if (Time.time - _startTime < _duration)
        {
            return TaskStatus.Running;
        }

        if (CheckEventCondition())
        {
            return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        _isLaunchRocket = false;
    }
}
