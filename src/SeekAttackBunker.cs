using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Picks the bot's next attack position among the layers of its spawn point and reserves it for the
/// next move; fails when no position is free.
/// </summary>
[TaskCategory("HFire")]
public class SeekAttackBunker : HAction
{
    public bool findNearestApWhenLastLayer;

    public override TaskStatus OnUpdate()
    {
        AIAttackPosition pos = _aiAgent.GetAttackBunker(findNearestApWhenLastLayer);
        if (pos == null || !_aiAgent.OnWillOccupyBunker(pos))
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }
}
