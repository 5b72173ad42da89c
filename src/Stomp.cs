/*
 * Boss action that fires a skill at its target's agent in OnStart and stays Running for the
 * duration the weapon manager returns, so that duration replaces the 0.8 default.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;


[TaskDescription("Boss技能:重踩践踏"), TaskCategory("HFire")]
public class Stomp : HAction
{
    Ixvovik.AIAgent _aiPlayer;
    public float _duration = 0.8f;
    float startTime = 1.0f;
    public override void OnStart()
    {
        startTime = UnityEngine.Time.time;
        _aiPlayer = _aiAgent.Target.AIAgent;
        _duration = _aiAgent._weaponManager.UseSkillByType(15, _aiPlayer.gameObject);
    }
    public override TaskStatus OnUpdate()
    {
        if (UnityEngine.Time.time - startTime < _duration)
        {
            return TaskStatus.Running;
        }
        return TaskStatus.Success;
    }

    public override void OnEnd()
    {
        
    }
}
