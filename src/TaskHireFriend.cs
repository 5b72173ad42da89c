/// <summary>
/// A task type with no completion rule or event handling of its own.
/// </summary>
public class TaskHireFriend : Task
{
    public TaskHireFriend()
    {
    }
}
