/// <summary>
/// The platform account that LoginManager.ReqUserBind binds to the player's account.
/// </summary>
public enum BindType
{
	FaceBook = 1
}
