/// <summary>
/// Where a co-op damage report came from; sent in the body-part slot of a skill hit.
/// </summary>
public enum EDMG_TYPE
{
	NONE,
	PLAYER_SKILL
}
