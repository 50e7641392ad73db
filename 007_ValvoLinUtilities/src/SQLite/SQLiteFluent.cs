using System;

namespace ValvoLin.Utilities.SQLite
{
	/// <summary>
	/// Opens a connection to one database file for the length of a callback and closes it after.
	/// </summary>
	public class SQLiteFluent
	{
		readonly string dbPath;

		public SQLiteFluent(string dbPath)
		{
			this.dbPath = dbPath;
		}

		/// <summary>
		/// Callers open their own connections from several threads; a writer waits for another's
		/// lock instead of failing with "database is locked".
		/// </summary>
		SQLiteConnection Open()
		{
			return new SQLiteConnection(dbPath) { BusyTimeout = TimeSpan.FromSeconds(10) };
		}

		public void OpenConnection(Action<SQLiteConnection> action)
		{
			using (var conn = Open())
			{
				action(conn);
			}
		}

		public T OpenConnection<T>(Func<SQLiteConnection, T> func)
		{
			using (var conn = Open())
			{
				return func(conn);
			}
		}

		/// <summary>
		/// Runs the callback in one transaction: committed when it returns, rolled back when it
		/// throws.
		/// </summary>
		public void Transaction(Action<SQLiteConnection> action)
		{
			using (var conn = Open())
			{
				conn.RunInTransaction(() => action(conn));
			}
		}

		public T Transaction<T>(Func<SQLiteConnection, T> func)
		{
			using (var conn = Open())
			{
				var result = default(T);
				conn.RunInTransaction(() => result = func(conn));
				return result;
			}
		}
	}
}
