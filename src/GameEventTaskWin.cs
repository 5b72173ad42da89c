using System.Collections.Generic;

/// <summary>
/// Game-win arguments: the objectives that won the level.
/// </summary>
public class GameEventTaskWin : PVEGameEvents.GameEventArgs
{
	public List<Task> list = new List<Task>();
}
