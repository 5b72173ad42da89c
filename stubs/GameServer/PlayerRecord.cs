// Stand-in for the game's server: a player on one server, as created by /player/select.
namespace GameServer
{
	/// <summary>A player of an account on one server (gid).</summary>
	public class PlayerRecord
	{
		public int Id;
		public int AccountId;
		public int Gid;
		public string Name;
		public int Level = 1;
	}
}
