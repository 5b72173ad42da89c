/*
 * Behavior-tree action that asks an AIOffline agent for a bunker and reserves its attack position
 * with OnWillOccupyBunker, then succeeds after duration seconds. If no bunker is found or the
 * reservation is refused, the first update fails. An event condition during the wait cancels the
 * reservation.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HFire")]
[TaskDescription("查找一个可攻击点，有攻击、撤退、躲雷三种类型，如果找到，将改点设为AI下一次移动的目标点")]
public class SeekBunker_Offline : HCanInterruptAction
{
    private bool _isFindBunker;
    protected AIOffline _aiOffline;
    private float startTime;
    public float duration = 0.4f;

    public override void OnStart()
    {
        _aiOffline = _aiAgent as AIOffline;

        base.OnStart();
        _isFindBunker = false;
        var bunker = _aiOffline.SeekBunker();
        if (bunker == null || !_aiOffline.OnWillOccupyBunker(bunker._atkPos))
        {
            return;
        }

        _isFindBunker = true;
        startTime = UnityEngine.Time.time;
    }

    public override TaskStatus OnUpdate()
    {
        if (!_isFindBunker)
        {
            return TaskStatus.Failure;
        }
        base.OnUpdate();
        // The timeout is checked before events, so once duration has passed the reservation stands
        // and the task succeeds.
        if (UnityEngine.Time.time - startTime >= duration)
			return TaskStatus.Success;
        if (CheckEventCondition())
        {
            _aiOffline.OnCancleWillOccupyBunker();
            return TaskStatus.Failure;
        }

        return TaskStatus.Running;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        _isFindBunker = false;
    }
}
