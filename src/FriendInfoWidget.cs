/// <summary>
/// A friend's head icon with the VIP badge, drawn as the player icon is (Refresh(icon url, vip)).
/// </summary>
public class FriendInfoWidget : PlayerIconWidget
{
}
