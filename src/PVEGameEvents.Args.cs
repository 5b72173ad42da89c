/// <summary>
/// The sender and argument types of the game events.
/// </summary>
public partial class PVEGameEvents
{
	/// <summary>
	/// Whatever raises a game event (the task manager, a show point).
	/// </summary>
	public interface GameEventSender
	{
	}

	/// <summary>
	/// Data carried by a game event; the win and fail events derive from it.
	/// </summary>
	public class GameEventArgs : System.EventArgs
	{
	}
}
