/*
 * Action that asks the local player's current bunker for a chase attack point for this melee
 * agent. When a point is given, it is stored on the agent and the local player becomes its target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;


public class SeekAttackposVehicle : HAction {

    protected MeleeAgent _meleeAI;

    public override void OnAwake()
    {
        base.OnAwake();
        _meleeAI = _aiAgent as MeleeAgent;
    }

    public override TaskStatus OnUpdate()
    {
        if (_meleeAI != null && Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent.CurrentBunker != null)
        {
            MeleeAttackPoint point = Ixvovik.ActorManager.Instance.LocalPlayer._aiAgent.CurrentBunker.GetChaseAttackPoint(_meleeAI.gameObject, null);
            // Without a melee agent, a bunker or a point, the task fails without changing the
            // agent.
            if (point != null)
            {

                _meleeAI.CurrMeleeAttackPoint = point;
                _meleeAI.SetTarget(Ixvovik.ActorManager.Instance.LocalPlayer);
                return TaskStatus.Success;
            }
        }
        return TaskStatus.Failure;
    }
}
