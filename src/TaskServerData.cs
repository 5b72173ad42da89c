/// <summary>
/// The player's progress on one daily or main task: its id, three counters and its status
/// (1 open, 2 done, 3 claimed).
/// </summary>
public class TaskServerData
{
	public int id;
	public int param1;
	public int param2;
	public int param3;
	public int status;

	public TaskServerData(int id, int param1, int param2, int param3, int status)
	{
		this.id = id;
		this.param1 = param1;
		this.param2 = param2;
		this.param3 = param3;
		this.status = status;
	}
}
