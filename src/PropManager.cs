/// <summary>
/// The props a battle throws or fires; PropType tells an explosion what it came from, which decides
/// whom it may hurt (a barrel hurts its thrower too).
/// </summary>
public static class PropManager
{
	public enum PropType
	{
		Grenade,
		Bazooka,
		Barrel
	}
}
