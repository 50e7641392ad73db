/*
 * Runs downloads through a process-wide manager: callers queue single downloaders or whole
 * batches, and a background scheduler thread starts queued ones one per cycle and removes finished
 * ones. Both start methods restart the scheduler if it is absent or has exited, so the thread
 * lives only while there is work plus a short idle tail. Single items report through the manager's
 * own events; batch items stay silent individually and are reported through their BatchDownload,
 * whose completion removes the batch and its items from both lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using ValvoLin.Utilities.Concurrency;

namespace ValvoLin.Utilities.Network
{
	/// <summary>
	/// Keeps one list of queued and running downloaders, and a background thread that starts at
	/// most maxConcurrentDownloads of them at a time.
	/// </summary>
	public class DownloadManagerMultiThread : IDownloadManager
	{
		/// <summary>
		/// Set only by SetInstance; Instance throws until then.
		/// </summary>
		static DownloadManagerMultiThread instance;

		public static IDownloadManager Instance
		{
			get
			{
				if (instance != null)
				{
					return instance;
				}
				throw new NotSupportedException("Instance is not Set, please use the static Set Instance Method");
			}
		}


		public bool IsActive
		{
			get;
			private set;
		}

        public ReadOnlyCollection<IItemDownloader> Downloads
        {
            get
            {
                return activeDownloadList.AsReadOnly();
            }
        }

		/// <summary>
		/// Holds queued, running and completed-but-not-yet-removed downloaders alike; batch items
		/// are added here too, so this one list feeds the scheduler.
		/// </summary>
		List<IItemDownloader> activeDownloadList = new List<IItemDownloader>();
	    List<BatchDownload> batchDownloads = new List<BatchDownload>();

        private readonly ReaderWriterObjectLocker activeDownloadListSync = new ReaderWriterObjectLocker();
	    private readonly ReaderWriterObjectLocker batchDownloadsListSync = new ReaderWriterObjectLocker();

		/// <summary>
		/// Cap on entries whose IsStarted is true; the constructor overwrites this default.
		/// </summary>
		int maxConcurrentDownloads = 10;

		readonly ReaderWriterObjectLocker mainThreadSync = new ReaderWriterObjectLocker();
		bool debugMode;
		Thread mainThread;

		/// <summary>
		/// Counts scheduler cycles in a row that found the list empty; ContinueActivity stops the
		/// thread once it passes 10.
		/// </summary>
		int inactiveCycles;

		public DownloadManagerMultiThread(int maxConcurrentDownloads, bool debugMode = true)
		{
            this.maxConcurrentDownloads = maxConcurrentDownloads;
		}

		public static void SetInstance(int maxThreads, bool debugMode = false)
		{
			instance = new DownloadManagerMultiThread(maxThreads, debugMode);
		}

        private IDisposable LockActiveDownloadList(bool lockForWrite)
        {
            return lockForWrite ? activeDownloadListSync.LockForWrite() : activeDownloadListSync.LockForRead();
        }

        private IDisposable LockBatchDownloadList(bool lockForWrite)
	    {
            return lockForWrite ? batchDownloadsListSync.LockForWrite() : batchDownloadsListSync.LockForRead();
	    }

        /// <summary>
        /// Finds the first entry with an equal token and cancels it; the entry stays listed until
        /// it reports completion and the scheduler removes it.
        /// </summary>
        public override void CancelDownload(object token)
		{
            using (LockActiveDownloadList(true))
            {
                var itemIndex = activeDownloadList.FindIndex(p => p.Token.Equals(token));

                if (itemIndex >= 0)
                {
                    activeDownloadList[itemIndex].Cancel();
                }
            }
		}

        /// <summary>
        /// Cancels every item of the first batch with an equal token; the batch leaves its list
        /// only when its completion event arrives.
        /// </summary>
        public override void CancelBatchDownload(object batchToken)
	    {
            using (LockBatchDownloadList(true))
            {
                var batch = batchDownloads.Find(p => p.Token.Equals(batchToken));

                if (batch != null)
                {
                    batch.Cancel();
                }
            }
	    }
		
		/// <summary>
		/// A downloader whose token already appears in the list is ignored; the scheduler, not this
		/// method, calls Start.
		/// </summary>
		public override void StartDownload(IItemDownloader downloader)
		{
		    using (mainThreadSync.LockForWrite())
		    {
		        EnsureSchedulerIsStarted();

		        using (LockActiveDownloadList(true))
                {
                    using (LockActiveDownloadList(false))
                    {
                        if (IsInDownloadQueue(downloader))
                        {
                            return;
                        }

                        AssignDownloaderHandlers(downloader);

                        activeDownloadList.Add(downloader);
                    }
                }
            }
		}

        public bool IsInDownloadQueue(IItemDownloader downloader)
        {
            return activeDownloadList.Any(p => p.Token.Equals(downloader.Token));
        }

        /// <summary>
        /// Batch items get the manager's handlers too, but those forward only non-batch items, so
        /// their events reach callers through the batch alone. The batch is registered before its
        /// items are appended to the shared list in the given order.
        /// </summary>
        public override void StartBatchDownload(object token, IEnumerable<IItemDownloader> items)
	    {
	        using (mainThreadSync.LockForWrite())
	        {
	            using (mainThreadSync.LockForRead())
	            {
	                EnsureSchedulerIsStarted();

	                using (LockBatchDownloadList(true))
	                {
                        var batch = new BatchDownload(token);

                        foreach (var item in items)
                        {
                            AssignDownloaderHandlers(item);
                            batch.AddDownloader(item);
                        }

                        batch.OnBatchDownloadCompleted += OnBatchItemDownloadCompleted;
                        batch.OnBatchDownloadProgressChanged += OnBatchItemDownloadProgressChanged;

                        batchDownloads.Add(batch);

                        EnqueueBatch(batch);
                    }
	            }
	        }
	    }

	    private void EnsureSchedulerIsStarted()
	    {
	        // A thread that has left its loop is replaced by a new one, since a Thread object
	        // cannot be started twice.
	        if (mainThread == null || !mainThread.IsAlive)
	        {
	            mainThread = new Thread(DownloadsScheduler);
	            mainThread.Start();
	        }
	    }

	    bool ContinueActivity()
	    {
	        using (LockActiveDownloadList(true))
	        {

	            // Worked case: with an empty list and a positive cap the counter reaches 11 after
	            // eleven idle cycles of 100 ms, this turns false, and the counter resets so a
	            // restarted thread begins from zero.
	            IsActive = !(activeDownloadList.Count == 0 && inactiveCycles > 10);
	            if (!IsActive)
	            {
	                inactiveCycles = 0;
	            }
	            return IsActive;
	        }			
	    }

	    /// <summary>
	    /// Appends in batch order, so the scheduler starts batch items in that order, behind
	    /// anything queued earlier.
	    /// </summary>
	    private void EnqueueBatch(BatchDownload batch)
	    {
            using (LockActiveDownloadList(true))
            {
                foreach (var item in batch)
                {
                    activeDownloadList.Add(item);
                }
            }
	    }

		/// <summary>
		/// Each cycle, under the list lock: drop completed entries, then start at most one pending
		/// downloader if fewer than the cap are running. The 100 ms sleep sits outside the lock so
		/// other threads can add or cancel meanwhile.
		/// </summary>
		void DownloadsScheduler()
		{
			while (ContinueActivity())
			{
                using (LockActiveDownloadList(true))
                {
                    using (LockActiveDownloadList(false))
                    {
                        CleanCompletedDownloads();
                        var canStart = NewDownloaderCanBeStarted();
                        if (canStart)
                        {
                            var next = GetNextPendingDownloadItemIfAny();
                            if (next != null)
                            {
                                inactiveCycles = 0;
                                next.Start();
                            }
                            else
                            {
                                // Reached only when a slot is free but nothing is pending; any
                                // entries still listed reset the count instead.
                                SetCyclesActivity();
                            }
                        }
                    }
                }
                Thread.Sleep(100);
			}
			Console.WriteLine("Main Thread whent to sleep until activated");
		}

		private void CleanCompletedDownloads()
		{
            for (int i = 0; i < activeDownloadList.Count; i++)
            {
                if (activeDownloadList[i].IsCompleted)
                {
                    RemoveDownload(activeDownloadList[i]);
                }
            }
		}

		void SetCyclesActivity()
		{
			if (activeDownloadList.Count == 0)
			{
				inactiveCycles++;
			}
			else
			{
				inactiveCycles = 0;
			}
		}

		/// <summary>
		/// Example: with a cap of 10 and 10 entries started, nothing new starts this cycle; a
		/// cancelled FileWebDownloader clears IsStarted and stops taking a slot.
		/// </summary>
		bool NewDownloaderCanBeStarted()
		{
			var startedTasks = 0;
			foreach (var item in activeDownloadList)
			{
				if (item.IsStarted)
				{
					startedTasks++;
				}
			}
			return startedTasks < maxConcurrentDownloads;
		}

		IItemDownloader GetNextPendingDownloadItemIfAny()
		{
			// Pick Next Pending
			IItemDownloader downloader = null;
            for (int i = 0; i < activeDownloadList.Count; i++)
            {
                // List order decides priority: the earliest unstarted entry runs next; a
                // cancelled one is never started again.
                if (activeDownloadList[i].IsStarted == false && !activeDownloadList[i].IsCanceled)
                {
                    downloader = activeDownloadList[i];
                    break;
                }
            }
			return downloader;
		}

		void AssignDownloaderHandlers(IItemDownloader downloader)
		{
			downloader.OnDownloadCompleted += OnClientCompleted;
			downloader.OnDownloadProgressChanged += OnClientProgressChanged;
		}

		/// <summary>
		/// Single-item progress reaches the manager's event; batch items are dropped here because
		/// their batch reports for them.
		/// </summary>
		void OnClientProgressChanged(object sender, ItemDownloadProgressChangedEventArgs args)
		{
			var itemDownloader = sender as IItemDownloader;
			if (!itemDownloader.IsBatchPart)
			{
				RaiseOnDownloadProgressChanged(args);
			}
		}

		/// <summary>
		/// Same filter for completion: a batch item's completion reaches callers only through its
		/// batch's completion event.
		/// </summary>
		void OnClientCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs args)
		{
			var itemDownloader = sender as IItemDownloader;
			if (!itemDownloader.IsBatchPart)
			{
				RaiseOnDownloadCompleted(args);
			}
		}

		void OnBatchItemDownloadProgressChanged(object sender, BatchDownloadProgressChangedEventArgs args)
		{
			RaiseOnBatchDownloadProgressChanged(args);
		}

		/// <summary>
		/// Removes the batch's items and the batch itself before raising, so handlers already see
		/// both lists without them.
		/// </summary>
		void OnBatchItemDownloadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs args)
		{
			var batch = sender as BatchDownload;
			RemoveBatch(batch);
			RaiseOnBatchDownloadCompleted(args);
		}

		void RemoveDownload(IItemDownloader downloader)
		{
            using (LockActiveDownloadList(true))
            {
                activeDownloadList.Remove(downloader);
            }
		}

		void RemoveBatch(BatchDownload batch)
		{
			foreach (var item in batch)
			{
				RemoveDownload(item);
			}
            using (LockBatchDownloadList(true))
            {
                batchDownloads.Remove(batch);
            }
		}

        /// <summary>
        /// Clears the active list only; the batch list and the scheduler thread are left as they
        /// are.
        /// </summary>
        public override void Dispose()
        {
            using (LockActiveDownloadList(true))
            {
                activeDownloadList.Clear();
            }
        }
	}
}
