/*
 * P/Invoke bindings to the SQLite C API, including the SQLCipher key call, in the native library
 * named by SQLCIPHERDLL, plus result and column-type codes. The usual order is open, key,
 * prepare_v2 and bind, then step until SQLITE_DONE while reading columns on each SQLITE_ROW, then
 * finalize and close. Each handle is an IntPtr that the caller must release.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixvovik
{
	public class SqliteDLL
	{
		public const int SQLITE_OK = 0; // Successful result
		public const int SQLITE_ERROR = 1; // SQL error or missing database
		public const int SQLITE_ROW = 100; // sqlite3_step() has another row ready
		public const int SQLITE_DONE = 101; // sqlite3_step() has finished executing
		/// <summary>
		/// Column-type codes come from sqlite3_column_type and reuse small numbers, so
		/// SQLITE_INTEGER equals SQLITE_ERROR and a value means nothing without knowing which call
		/// returned it.
		/// </summary>
		public const int SQLITE_INTEGER = 1;
		public const int SQLITE_FLOAT = 2;
		public const int SQLITE_TEXT = 3;
		public const int SQLITE_BLOB = 4;
		public const int SQLITE_NULL = 5;

		private const string SQLCIPHERDLL = "samuel";

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_open(string filename, out IntPtr db);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_close(IntPtr db);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_key(IntPtr db, string key, int keyLen);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_prepare_v2(IntPtr db,string zSql, int nByte, out IntPtr ppStmpt, IntPtr pzTail);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_step(IntPtr stmHandle);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_finalize(IntPtr stmHandle);

		/// <summary>
		/// The IntPtr returned here, and by column_name and column_text, points to a native UTF-8
		/// string owned by SQLite, which the caller must copy into a managed string.
		/// </summary>
		[DllImport(SQLCIPHERDLL)]
		public static extern IntPtr sqlite3_errmsg(IntPtr db);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_column_count(IntPtr stmHandle);

		[DllImport(SQLCIPHERDLL)]
		public static extern IntPtr sqlite3_column_name(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_column_type(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_column_int(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern IntPtr sqlite3_column_text(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern double sqlite3_column_double(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern IntPtr sqlite3_column_blob(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_column_bytes(IntPtr stmHandle, int iCol);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_bind_double(IntPtr stmHandle, int idx, double value);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_bind_int(IntPtr stmHandle, int idx, int value);

		/// <summary>
		/// Bind indexes start at 1 and column indexes at 0. length is the byte count of value, and
		/// callback is SQLite's destructor argument.
		/// </summary>
		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_bind_text(IntPtr stmHandle, int idx, byte[] value,
		                                           int length, IntPtr callback);

		[DllImport(SQLCIPHERDLL)]
		public static extern int sqlite3_bind_blob(IntPtr stmHandle, int idx, byte[] value,
		                                           int valueLen, IntPtr callback);
	}
}
