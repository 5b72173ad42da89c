/*
 * Action that starts the offline AI player's move in OnStart and keeps returning Running until the
 * player reports it is no longer moving, then succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Ixvovik;

public class MoveToBunker_Team : HAction
{
    protected bool _isMoving = false;

    public override void OnStart()
    {
        (_aiAgent as AIPlayerOffline).OnMoveStart();
    }

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();

        if (!(_aiAgent as AIPlayerOffline).IsMoving)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Running;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();       
    }
}
