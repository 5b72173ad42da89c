/// <summary>
/// Holds a player's id, level, name and server id.
/// </summary>
public class PlayerInfo
{
	public int id;
	public int lv;
	public string name;
	public int atServerId;
}
