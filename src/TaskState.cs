/// <summary>
/// Status of a player's daily or main task row: 1 while it runs, 2 when its reward waits, 3 once claimed.
/// </summary>
public enum TaskState
{
	Progress = 1,
	Finished = 2,
	Awarded = 3,
}
