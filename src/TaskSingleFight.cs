public class TaskSingleFight : Task
{
    public TaskSingleFight()
    {
    }
}
