namespace Ixvovik
{
	/// <summary>
	/// The sqlite3_step results that DBManager tests.
	/// </summary>
	public static class SqliteConst
	{
		public const int ROW = SqliteDLL.SQLITE_ROW;
		public const int DONE = SqliteDLL.SQLITE_DONE;
	}
}
