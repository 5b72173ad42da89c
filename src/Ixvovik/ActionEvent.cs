namespace Ixvovik
{
	/// <summary>
	/// Events an action's animation raises while it plays.
	/// </summary>
	public enum ActionEvent
	{
		ATTACK
	}
}
