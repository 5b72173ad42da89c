/*
 * Base classes for this project's behavior tree actions. HAction finds the AIBehaviorAgent on this
 * object or its children in OnAwake, and by default it succeeds at once. HCanInterruptAction adds
 * a check that returns true when any configured event flag has fired on the agent. The boss
 * variant does the same for boss flags, but only when the agent is a BossAgent. Subclasses call
 * these checks from OnUpdate, as Aiming does.
 */
using UnityEngine;
using System;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using Ixvovik;

/// <summary>
/// 行为树节点
/// </summary>
public class HAction : BehaviorDesigner.Runtime.Tasks.Action
{
    public string name;

    /// <summary>
    /// AI代理
    /// </summary>
    protected AIBehaviorAgent _aiAgent;

    public override void OnAwake()
    {
        // A subclass that overrides OnAwake must call this, because the interrupt checks and
        // subclasses such as Aiming read _aiAgent.
        _aiAgent = transform.GetComponentInChildren<AIBehaviorAgent>();
    }

    public override void OnStart()
    {

    }

    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Success;
    }

    public override void OnEnd()
    {
        base.OnEnd();
    }

    public override void OnPause(bool paused)
    {
        base.OnPause(paused);
    }

    public override void OnReset()
    {

    }
}

/// <summary>
/// 可以被中断的节点
/// </summary>
public class HCanInterruptAction : HAction
{
    [BehaviorDesigner.Runtime.Tasks.Tooltip("该节点将会被哪些事件打断")]
    public HAIEventFlag[] evtFlags;

    /// <summary>
    /// 检测事件条件，在OnUpdate时调用
    /// </summary>
    /// <returns></returns>
    public virtual bool CheckEventCondition()
    {
        if (evtFlags != null)
        {
            for (int i = 0; i < evtFlags.Length; i++)
            {

                // Stops at the first flag that has fired. With no agent or no flags, nothing
                // interrupts.
                if (_aiAgent != null && _aiAgent.CheckEventIsTrigger(evtFlags[i]))
                {
                    Log.D("{0} interrupt with the flag {1} {2}", _aiAgent, this, evtFlags[i]);
                    return true;
                }
            }
        }

        return false;
    }
}

/// <summary>
/// 可以被中断的节点
/// </summary>
public class HCanInterruptAction_Boss : HCanInterruptAction
{
    [BehaviorDesigner.Runtime.Tasks.Tooltip("该节点将会被哪些事件打断")]
    public HAIEventFlag_Boss[] bossFlags;

    private BossAgent _aiBoss;

    /// <summary>
    /// 检测事件条件，在OnUpdate时调用
    /// </summary>
    /// <returns></returns>
    public virtual bool CheckBossEventCondition()
    {

        if (_aiAgent is BossAgent)
        {
            // The cast is repeated on every call, so the field follows whatever agent is current.
            _aiBoss = _aiAgent as BossAgent;

            if (bossFlags != null)
            {
                for (int i = 0; i < bossFlags.Length; i++)
                {
                    if (_aiBoss != null && _aiBoss.CheckBossEventIsTrigger(bossFlags[i]))
                    {
                        Log.D("{0} interrupt with the flag {1} {2}", _aiAgent, this, bossFlags[i]);
                        return true;
                    }
                }
            }
        }


        return false;
    }
}
