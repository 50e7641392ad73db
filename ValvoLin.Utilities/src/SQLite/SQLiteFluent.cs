using System;

namespace ValvoLin.Utilities.SQLite
{
	/// <summary>
	/// Opens a connection to one database file for the length of a callback and closes it after.
	/// </summary>
	public class SQLiteFluent
	{
		readonly string dbPath;

		/// <summary>Transactions open on this thread; a nested one reads on its own connection.</summary>
		[ThreadStatic]
		static int depth;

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
			var conn = new SQLiteConnection(dbPath) { BusyTimeout = TimeSpan.FromSeconds(10) };
			// Write-ahead log: readers never wait for a writer, so a read on a second connection
			// inside another connection's transaction cannot deadlock with a committing writer.
			conn.EnableWriteAheadLogging();
			return conn;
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
		/// throws. The outermost one on a thread takes the write lock at once, so two threads that
		/// read and then write wait for each other instead of one failing with "database is locked".
		/// </summary>
		public void Transaction(Action<SQLiteConnection> action)
		{
			Transaction<object>(conn =>
			{
				action(conn);
				return null;
			});
		}

		public T Transaction<T>(Func<SQLiteConnection, T> func)
		{
			using (var conn = Open())
			{
				var result = default(T);
				if (depth++ == 0)
				{
					conn.Execute("begin immediate");
				}
				try
				{
					conn.RunInTransaction(() => result = func(conn));
					if (depth == 1)
					{
						conn.Execute("commit");
					}
				}
				finally
				{
					depth--;
				}
				return result;
			}
		}
	}
}
