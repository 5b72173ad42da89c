/// <summary>
/// A task type that declares a private counter but has no completion rule or subscriptions.
/// </summary>
public class TaskKillCount : Task
{
    private int _count;

    public TaskKillCount()
    {
    }
}
