/*
 * Tests of the download manager and of batch downloads, run against a loopback HTTP server. xUnit
 * builds the class anew for each test, so every test gets its own server, temporary folder and
 * manager. Completion events arrive on other threads. Each test therefore adds them to a
 * BlockingCollection and takes them through Wait, which has a time limit. Each downloader writes a
 * .part file under tmp before the final file appears under files, and the recording attribute
 * setter keeps every path it is handed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Network;
using Xunit;

namespace Core.Tests
{
	public sealed class DownloadManagerTests : IDisposable
	{
		/// <summary>
		/// Upper bound for waiting on completions, the server signal and the barrier, so a lost
		/// event ends the wait instead of hanging the run.
		/// </summary>
		static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

		readonly LocalHttpServer server = new LocalHttpServer();
		/// <summary>
		/// Unique per test instance, so parallel or repeated runs never share files; Dispose
		/// deletes it recursively.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid());
		readonly RecordingAttributesSetter attributes = new RecordingAttributesSetter();
		readonly DownloadManagerMultiThread manager = new DownloadManagerMultiThread(2, false);

		/// <summary>
		/// The token is the file name under both files and tmp and is also the expected UserState.
		/// Example: ("file/cover.jpg", "cover") fetches BaseUrl + "file/cover.jpg" into
		/// folder/files/cover by way of folder/tmp/cover.part.
		/// </summary>
		FileWebDownloader Downloader(string path, string token)
		{
			return new FileWebDownloader(new DownloadItem
				{
					Url = server.BaseUrl + path.TrimStart('/'),
					Destination = Path.Combine(folder, "files", token),
					TempDestination = Path.Combine(folder, "tmp", token + ".part"),
					Token = token
				}, attributes);
		}

		/// <summary>
		/// TryTake removes the event it returns, so each call sees only events not yet consumed; an
		/// empty wait fails the test with the message.
		/// </summary>
		static AsyncCompletedEventArgs Wait(BlockingCollection<AsyncCompletedEventArgs> events)
		{
			AsyncCompletedEventArgs args;
			Assert.True(events.TryTake(out args, Timeout), "no completion reported");
			return args;
		}

		[Fact]
		public void SingleDownloadIsMovedToItsDestinationAndReported()
		{
			var completed = new BlockingCollection<AsyncCompletedEventArgs>();
			manager.OnDownloadCompleted += (s, e) => completed.Add(e);

			manager.StartDownload(Downloader("file/cover.jpg", "cover"));

			var args = Wait(completed);
			Assert.Null(args.Error);
			Assert.False(args.Cancelled);
			Assert.Equal("cover", args.UserState);
			var destination = Path.Combine(folder, "files", "cover");
			Assert.Equal(LocalHttpServer.ContentOf("cover.jpg"), File.ReadAllText(destination));
			// After the move the .part file must be gone, and the attribute setter must have
			// received the final path.
			Assert.False(File.Exists(Path.Combine(folder, "tmp", "cover.part")));
			Assert.Contains(destination, attributes.Paths);
		}

		[Fact]
		public void BatchCompletesOnceWhenEveryItemIsSaved()
		{
			var completed = new BlockingCollection<AsyncCompletedEventArgs>();
			var progress = new ConcurrentQueue<int>();
			manager.OnBatchDownloadCompleted += (s, e) => completed.Add(e);
			manager.OnBatchDownloadProgressChanged += (s, e) => progress.Enqueue(e.ProgressPercentage);
			var singles = 0;
			// Counts single completions, to show that items of a batch raise only batch events.
			manager.OnDownloadCompleted += (s, e) => Interlocked.Increment(ref singles);

			var names = new[] { "t1", "t2", "t3", "t4" };
			manager.StartBatchDownload("thumbs", names.Select(n => (IItemDownloader)Downloader("file/" + n, n)).ToList());

			var args = Wait(completed);
			Assert.Null(args.Error);
			Assert.Equal("thumbs", args.UserState);
			foreach (var n in names)
			{
				Assert.Equal(LocalHttpServer.ContentOf(n), File.ReadAllText(Path.Combine(folder, "files", n)));
			}
			// Four items move progress in steps of 25, so two done gives 50. Handlers may run on
			// several threads, so the values are sorted before the comparison.
			Assert.Equal(new[] { 25, 50, 75, 100 }, progress.OrderBy(p => p).ToArray());
			Assert.Equal(0, singles);
			// The pause gives a duplicate batch completion time to arrive, so the empty check
			// proves the batch completed exactly once.
			Thread.Sleep(300);
			Assert.Empty(completed);
		}

		[Fact]
		public void BatchWithFailedItemsStillCompletesAndCarriesTheirErrors()
		{
			var completed = new BlockingCollection<AsyncCompletedEventArgs>();
			manager.OnBatchDownloadCompleted += (s, e) => completed.Add(e);

			// An unparseable URL, expected to fail as UriFormatException; missing/p2 makes the
			// server answer 404, expected as WebException.
			var badAddress = new FileWebDownloader(new DownloadItem { Url = "no address", Destination = Path.Combine(folder, "files", "p3"), TempDestination = Path.Combine(folder, "tmp", "p3"), Token = "p3" }, attributes);
			manager.StartBatchDownload("pages", new List<IItemDownloader> { Downloader("file/p1", "p1"), Downloader("missing/p2", "p2"), badAddress });

			// Failed items do not stop the batch from completing, and its Error is a summary
			// holding exactly the two failures; p1 is still saved and the 404 leaves no
			// destination or temp file.
			var summary = Assert.IsType<DownloadExceptionSummary>(Wait(completed).Error);
			Assert.Equal(2, summary.InnerExceptions.Count);
			Assert.Contains(summary.InnerExceptions, e => e is System.Net.WebException);
			Assert.Contains(summary.InnerExceptions, e => e is UriFormatException);
			Assert.True(File.Exists(Path.Combine(folder, "files", "p1")));
			Assert.False(File.Exists(Path.Combine(folder, "files", "p2")));
			Assert.False(File.Exists(Path.Combine(folder, "tmp", "p2.part")));
		}

		[Fact]
		public void BatchItemsCompletingTogetherCompleteTheBatchOnce()
		{
			var batch = new BatchDownload("together");
			var items = new[] { new FinishingItem("a"), new FinishingItem("b") };
			foreach (var item in items)
			{
				batch.AddDownloader(item);
			}
			// Both items are past their count before either goes on to the completion.
			var bothCounted = new Barrier(2);
			// Each progress handler blocks until the other item has also counted, which forces
			// both threads into the completion check together.
			batch.OnBatchDownloadProgressChanged += (s, e) => bothCounted.SignalAndWait(Timeout);
			var completions = 0;
			batch.OnBatchDownloadCompleted += (s, e) => Interlocked.Increment(ref completions);

			// Each item finishes on its own thread with no network, so completion is raised from
			// two threads at once.
			var threads = items.Select(item => new Thread(item.Finish)).ToList();
			threads.ForEach(t => t.Start());
			threads.ForEach(t => t.Join());

			Assert.Equal(1, completions);
		}

		[Fact]
		public void AFailedMoveIsReportedAsAnError()
		{
			var completed = new BlockingCollection<AsyncCompletedEventArgs>();
			manager.OnDownloadCompleted += (s, e) => completed.Add(e);
			// A directory already at the destination path makes the final move fail, and that
			// failure must surface as the completion's Error.
			Directory.CreateDirectory(Path.Combine(folder, "files", "cover"));

			manager.StartDownload(Downloader("file/cover.jpg", "cover"));

			Assert.NotNull(Wait(completed).Error);
		}

		[Fact]
		public void CancelledDownloadIsReportedCleanedAndNeverRestarted()
		{
			var completed = new BlockingCollection<AsyncCompletedEventArgs>();
			manager.OnDownloadCompleted += (s, e) => completed.Add(e);

			manager.StartDownload(Downloader("slow", "document"));
			// The cancel is issued only after the server has begun streaming /slow, so the
			// download is stopped mid-transfer.
			Assert.True(server.SlowStarted.Wait(Timeout));
			manager.CancelDownload("document");

			var args = Wait(completed);
			Assert.True(args.Cancelled);
			Assert.False(File.Exists(Path.Combine(folder, "files", "document")));
			Assert.False(File.Exists(Path.Combine(folder, "tmp", "document.part")));
			// The scheduler runs every 100 ms; a cancelled item must leave the queue, not start again.
			Thread.Sleep(800);
			// A single hit on /slow shows that the cancelled item was not requested again, and the
			// manager's Downloads collection must be empty.
			Assert.Equal(1, server.Hits["/slow"]);
			Assert.Empty(manager.Downloads);

			// A later download must still complete without error, so the cancel leaves the manager
			// usable.
			manager.StartDownload(Downloader("file/next", "next"));
			Assert.Null(Wait(completed).Error);
		}

		public void Dispose()
		{
			manager.Dispose();
			server.Dispose();
			// An IOException while deleting the folder is swallowed, so cleanup never fails a
			// test.
			try
			{
				Directory.Delete(folder, true);
			}
			catch (IOException)
			{
			}
		}

		/// <summary>
		/// A downloader with no transfer: Finish marks it completed and raises completion with its
		/// token on the calling thread, while Start, Cancel and Dispose do nothing.
		/// </summary>
		sealed class FinishingItem : ItemDownloaderBase
		{
			public FinishingItem(object token)
			{
				Token = token;
			}

			public void Finish()
			{
				IsCompleted = true;
				RaiseOnDownloadCompleted(new AsyncCompletedEventArgs(null, false, Token));
			}

			public override void Cancel()
			{
			}

			public override void Start()
			{
			}

			public override void Dispose()
			{
			}
		}

		/// <summary>
		/// Keeps every path passed to SetAttributes in a thread-safe bag and fails at once if an
		/// attribute set is marked as on cloud.
		/// </summary>
		sealed class RecordingAttributesSetter : IFileSystemAttributesSetter
		{
			public readonly ConcurrentBag<string> Paths = new ConcurrentBag<string>();

			public void SetAttributes(string path, ValvoLin.Utilities.FileAttributes attributes)
			{
				Assert.False(attributes.IsOnCloud);
				Paths.Add(path);
			}
		}
	}
}
