/// <summary>
/// Ids of the player's module status rows (UserRoleManager.GetPlayerModuleStatus).
/// </summary>
public enum PlayerModule
{
	FriendRequest = 5,
}
