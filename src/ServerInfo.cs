/// <summary>
/// Holds a server's ids, name, state and user count.
/// </summary>
public class ServerInfo
{
	public int serverId;
	public int regionId;
	public string serverName;
	public int serverState;
	public int userCount;
}
