/*
 * Behavior-tree action that moves an AIOffline agent to its _curMovBunker. OnStart calls
 * OnMoveStart, each update calls OnMoveUpdate until it returns false, and OnEnd calls OnMoveEnd.
 * An agent that is not AIOffline, or one with no bunker set, makes the first update fail.
 */
using BehaviorDesigner.Runtime.Tasks;

public class MoveToBunker : HCanInterruptAction
{
    private AIOffline _aiOffline;
    protected bool _isMoving = false;

    public override void OnStart()
    {
        _aiOffline = _aiAgent as AIOffline;
        _isMoving = false;
        if (_aiOffline == null)
        {
            return;
        }
        if (_aiOffline._curMovBunker == null)
        {
            return;
        }
        _isMoving = true;
        _aiOffline.OnMoveStart(_aiOffline._curMovBunker);
    }

    public override TaskStatus OnUpdate()
    {
        if (!_isMoving)
        {
            return TaskStatus.Failure;
        }

        base.OnUpdate();
        // A false return from OnMoveUpdate means the move is finished and ends the task with
        // success.
        if (!_aiOffline.OnMoveUpdate())
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        if (_aiOffline == null)
        {
            return;
        }
        // OnMoveEnd is called whenever a bunker is set at end time, even if this task never
        // started moving.
        if (_aiOffline._curMovBunker != null)
        {
            _aiOffline.OnMoveEnd(_aiOffline._curMovBunker);
            _isMoving = false;
        }
    }
}
