using System;
using System.Collections.Generic;
using ValvoLin.Utilities.SQLite;

namespace ValvoLin.Utilities.Services
{
	/// <summary>
	/// Decides when a cached service refreshes from its remote source. The last refresh of each
	/// key is kept in the DataSyncLog table; intervals are in milliseconds (the unit of the
	/// configured ContentSyncIntervals), and a negative interval always asks for a refresh.
	/// </summary>
	public class ServiceBaseWithSyncCheck : ServiceBase
	{
		// Keys with a refresh in progress, shared by every instance, since services are rebuilt
		// when the network state flips.
		static readonly HashSet<string> activeKeys = new HashSet<string>();

		SQLiteFluent syncDb;

		public ServiceBaseWithSyncCheck()
		{
		}

		public ServiceBaseWithSyncCheck(string dbPath)
		{
			SetSyncDb(dbPath);
		}

		protected void SetSyncDb(string dbPath)
		{
			syncDb = new SQLiteFluent(dbPath);
		}

		// The table is made on each use, since cleaning the database or a migration drops it
		// while services that use it live on.
		T WithSyncLog<T>(Func<SQLiteConnection, T> func)
		{
			return syncDb.OpenConnection(conn =>
				{
					conn.CreateTable<DataSyncLog>();
					return func(conn);
				});
		}

		/// <summary>
		/// True when the key was never refreshed or its last refresh is at least interval
		/// milliseconds old, and no refresh of the key is in progress.
		/// </summary>
		public bool IsRefreshNeeded(string key, double interval)
		{
			lock (activeKeys)
			{
				if (activeKeys.Contains(key))
				{
					return false;
				}
			}
			return (DateTime.Now - LastRefreshTime(key)).TotalMilliseconds >= interval;
		}

		public void SaveSyncLog(string key, DateTime when)
		{
			WithSyncLog(conn => conn.InsertOrReplace(new DataSyncLog { Key = key, LastRefresh = when }));
		}

		/// <summary>
		/// DateTime.MinValue when the key was never refreshed.
		/// </summary>
		public DateTime LastRefreshTime(string key)
		{
			var log = WithSyncLog(conn => conn.Find<DataSyncLog>(key));
			return log == null ? DateTime.MinValue : log.LastRefresh;
		}

		public void Activate(string key)
		{
			lock (activeKeys)
			{
				activeKeys.Add(key);
			}
		}

		public void Deactivate(string key)
		{
			lock (activeKeys)
			{
				activeKeys.Remove(key);
			}
		}
	}

	public class DataSyncLog
	{
		[PrimaryKey]
		public string Key
		{
			get;
			set;
		}

		public DateTime LastRefresh
		{
			get;
			set;
		}
	}
}
