using System.Collections.Generic;

/// <summary>
/// Game-lose arguments: the objectives that lost the level.
/// </summary>
public class GameEventTaskFail : PVEGameEvents.GameEventArgs
{
	public List<Task> list = new List<Task>();
}
