/// <summary>
/// A Facebook friend who has not installed the game, as the invite page lists it.
/// </summary>
public class FBFriendInfo
{
	public string id;
	public string name;
}
