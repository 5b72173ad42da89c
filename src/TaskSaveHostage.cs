public class TaskSaveHostage : Task
{
    public TaskSaveHostage()
    {
    }
}
