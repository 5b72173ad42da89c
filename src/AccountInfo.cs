/// <summary>
/// Holds a login account's type and token, as read from local storage.
/// </summary>
public class AccountInfo
{
	public AccountType type;
	public string token;
}
