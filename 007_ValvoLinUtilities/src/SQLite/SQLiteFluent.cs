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

		public void OpenConnection(Action<SQLiteConnection> action)
		{
			using (var conn = new SQLiteConnection(dbPath))
			{
				action(conn);
			}
		}

		public T OpenConnection<T>(Func<SQLiteConnection, T> func)
		{
			using (var conn = new SQLiteConnection(dbPath))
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
			using (var conn = new SQLiteConnection(dbPath))
			{
				conn.RunInTransaction(() => action(conn));
			}
		}

		public T Transaction<T>(Func<SQLiteConnection, T> func)
		{
			using (var conn = new SQLiteConnection(dbPath))
			{
				var result = default(T);
				conn.RunInTransaction(() => result = func(conn));
				return result;
			}
		}
	}
}
