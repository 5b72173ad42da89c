/// <summary>
/// How the player's account signs in. NoAccount is -1, the value LocalDataManager reads when no
/// account was ever saved.
/// </summary>
public enum AccountType
{
	NoAccount = -1,
	None = 0,
	Device,
	Anonymous,
	FaceBook,
	GameCenter,
	GooglePlay
}
