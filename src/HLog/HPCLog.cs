namespace HLog
{
	/// <summary>
	/// Logs a value of the game's state (such as the tutorial phase) to the console.
	/// </summary>
	public static class HPCLog
	{
		public static void Log(object message)
		{
			UnityEngine.Debug.Log("[HPCLog] " + message);
		}
	}
}
