// Stand-in for the game's server: an account as the login knows it, with its players by server id.
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>An account: its token (the platform's, or one the server made) and its players by server id.</summary>
	public class Account
	{
		public int Id;
		public int Type;
		public string Token;
		public readonly Dictionary<int, PlayerRecord> Players = new Dictionary<int, PlayerRecord>();
	}
}
