/// <summary>
/// Whether the player owns an avatar and whether it is the one in use.
/// </summary>
public enum AvatarState
{
	NotOwn,
	Own,
	InUse,
}
