namespace Ixvovik
{
	/// <summary>
	/// Database file names and key, the game version shown before one is saved, and the TCP
	/// timings.
	/// </summary>
	public static class CommonConstants
	{
		// Data database names are joined onto streamingAssetsPath, so they begin with "/"; player
		// database names sit in its "DB" folder.
		public const string NET_DATA_DB = "/data.db";
		public const string SINGLE_DATA_DB = "/data_plain.db";
		public const string SINGLE_DATA_DB_LOCK = "/data.db";
		public const string PLAYER_DB = "player_plain.db";
		public const string PLAYER_DB_LOCK = "player.db";
		public const string PASSWORD = "ixvovik-local-key";

		public const string STRING_GAME_VERSION = "1.0.0";

		/// <summary>
		/// Seconds between TCP reconnect attempts and between pings.
		/// </summary>
		public const float ENV_SETTING_TCP_RECONNECT_INTERVAL = 3f;
		public const float ENV_SETTING_PING_INTERVAL = 5f;
	}
}
