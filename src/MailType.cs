/// <summary>
/// Two mail kinds: system is zero and friend is one.
/// </summary>
public enum MailType
{
	system,
	friend
}
