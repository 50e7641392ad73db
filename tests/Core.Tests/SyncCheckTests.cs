using System;
using System.IO;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Services;
using Xunit;

namespace Core.Tests
{
	public class SyncCheckTests
	{
		const double HalfAnHour = 30 * 60 * 1000;

		[Fact]
		public void RefreshIsDueByMillisecondsSinceTheLoggedRefreshAndNotWhileActive()
		{
			var dbPath = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid() + ".db");
			var sync = new ServiceBaseWithSyncCheck(dbPath);
			const string key = "IssuesForPublication-1";

			// Never refreshed: due, and the TOC's "changes since" stamp is negative, i.e. everything.
			Assert.True(sync.IsRefreshNeeded(key, HalfAnHour));
			Assert.True(sync.LastRefreshTime(key).ToJSTimeStamp() < 0);

			sync.SaveSyncLog(key, DateTime.Now);
			Assert.False(sync.IsRefreshNeeded(key, HalfAnHour));
			Assert.True(sync.IsRefreshNeeded(key, -1));

			// The log is in the database, so a rebuilt service sees it.
			var rebuilt = new ServiceBaseWithSyncCheck(dbPath);
			rebuilt.SaveSyncLog(key, DateTime.Now.AddMinutes(-31));
			Assert.True(sync.IsRefreshNeeded(key, HalfAnHour));
			Assert.False(sync.IsRefreshNeeded(key, 2 * HalfAnHour));

			rebuilt.Activate(key);
			Assert.False(sync.IsRefreshNeeded(key, 1));
			rebuilt.Deactivate(key);
			Assert.True(sync.IsRefreshNeeded(key, 1));
			File.Delete(dbPath);
		}
	}
}
