using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

namespace Ixvovik
{
	/// <summary>
	/// One connection to a SQLCipher database through SqliteDLL. A database file that is absent, or
	/// older than the SQL text beside it (the same name ending in ".sql"), is made from that SQL on open.
	/// </summary>
	public class DBSession
	{
		private IntPtr _db = IntPtr.Zero;

		[DllImport("samuel")]
		private static extern int sqlite3_exec(IntPtr db, string sql, IntPtr callback, IntPtr arg, IntPtr errmsg);

		[DllImport("samuel")]
		private static extern int sqlite3_bind_int64(IntPtr stmHandle, int idx, long value);

		static DBSession()
		{
			// SqliteDLL loads "samuel": that is the system's SQLCipher library.
			NativeLibrary.SetDllImportResolver(typeof(SqliteDLL).Assembly, (name, asm, path) =>
				name == "samuel" && NativeLibrary.TryLoad("libsqlcipher.so.0", out IntPtr lib) ? lib : IntPtr.Zero);
		}

		public bool Open(string path, string password)
		{
			Close();
			string sqlPath = Path.ChangeExtension(path, ".sql");
			// A file older than its SQL is stale: it is made again.
			bool make = File.Exists(sqlPath) && (!File.Exists(path) || File.GetLastWriteTimeUtc(sqlPath) > File.GetLastWriteTimeUtc(path));
			if (make)
			{
				File.Delete(path);
			}
			if (SqliteDLL.sqlite3_open(path, out _db) != SqliteDLL.SQLITE_OK)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(password))
			{
				SqliteDLL.sqlite3_key(_db, password, Encoding.UTF8.GetByteCount(password));
			}
			if (make && sqlite3_exec(_db, File.ReadAllText(sqlPath), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != SqliteDLL.SQLITE_OK)
			{
				Debug.LogError(string.Format("make db {0}: {1}", path, Marshal.PtrToStringUTF8(SqliteDLL.sqlite3_errmsg(_db))));
				Close();
				File.Delete(path);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Makes the database at path from its SQL when Open would (for a database that is attached
		/// rather than opened).
		/// </summary>
		public static void Make(string path, string password)
		{
			DBSession session = new DBSession();
			session.Open(path, password);
			session.Close();
		}

		/// <summary>
		/// Binds options (null for none) to the "?" placeholders in order; gives IntPtr.Zero when the
		/// SQL does not compile.
		/// </summary>
		public IntPtr PrepareWithParam(string sql, object[] options)
		{
			IntPtr stmt;
			if (SqliteDLL.sqlite3_prepare_v2(_db, sql, -1, out stmt, IntPtr.Zero) != SqliteDLL.SQLITE_OK)
			{
				Debug.LogError(string.Format("sql error: {0} [{1}]", Marshal.PtrToStringUTF8(SqliteDLL.sqlite3_errmsg(_db)), sql));
				return IntPtr.Zero;
			}
			for (int i = 0; options != null && i < options.Length; i++)
			{
				object o = options[i];
				if (o is long)
				{
					sqlite3_bind_int64(stmt, i + 1, (long)o);
				}
				else if (o is float || o is double || o is decimal)
				{
					SqliteDLL.sqlite3_bind_double(stmt, i + 1, Convert.ToDouble(o));
				}
				else if (o is byte[])
				{
					byte[] blob = (byte[])o;
					SqliteDLL.sqlite3_bind_blob(stmt, i + 1, blob, blob.Length, new IntPtr(-1));
				}
				else if (o is int || o is short || o is byte || o is bool || o is Enum)
				{
					SqliteDLL.sqlite3_bind_int(stmt, i + 1, Convert.ToInt32(o));
				}
				else if (o != null)
				{
					byte[] text = Encoding.UTF8.GetBytes(o.ToString());
					SqliteDLL.sqlite3_bind_text(stmt, i + 1, text, text.Length, new IntPtr(-1));
				}
			}
			return stmt;
		}

		public int Step(IntPtr stmt)
		{
			return SqliteDLL.sqlite3_step(stmt);
		}

		public int ColumnCount(IntPtr stmt)
		{
			return SqliteDLL.sqlite3_column_count(stmt);
		}

		public string ColumnName(IntPtr stmt, int col)
		{
			return Marshal.PtrToStringUTF8(SqliteDLL.sqlite3_column_name(stmt, col));
		}

		/// <summary>
		/// INTEGER gives a boxed int, FLOAT a double, TEXT a string, BLOB a byte[], NULL null.
		/// </summary>
		public object ColumnObject(IntPtr stmt, int col)
		{
			switch (SqliteDLL.sqlite3_column_type(stmt, col))
			{
				case SqliteDLL.SQLITE_INTEGER:
					return SqliteDLL.sqlite3_column_int(stmt, col);
				case SqliteDLL.SQLITE_FLOAT:
					return SqliteDLL.sqlite3_column_double(stmt, col);
				case SqliteDLL.SQLITE_TEXT:
					return Marshal.PtrToStringUTF8(SqliteDLL.sqlite3_column_text(stmt, col));
				case SqliteDLL.SQLITE_BLOB:
					IntPtr data = SqliteDLL.sqlite3_column_blob(stmt, col);
					byte[] blob = new byte[SqliteDLL.sqlite3_column_bytes(stmt, col)];
					if (blob.Length > 0)
					{
						Marshal.Copy(data, blob, 0, blob.Length);
					}
					return blob;
				default:
					return null;
			}
		}

		public void Finalize(IntPtr stmt)
		{
			SqliteDLL.sqlite3_finalize(stmt);
		}

		public void Close()
		{
			if (_db != IntPtr.Zero)
			{
				SqliteDLL.sqlite3_close(_db);
				_db = IntPtr.Zero;
			}
		}
	}
}
