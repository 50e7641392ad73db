/*
 * Groups item downloaders under one token and turns their separate completions into batch progress
 * and one batch completion. Each added item is wired to the batch's completion handler and tagged
 * with the batch token. Every completion then adds any error to a shared summary, bumps the
 * finished count and reports the new percentage. When the count reaches the list size the batch
 * raises its completion, carrying the summary as the error only if at least one item failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ValvoLin.Utilities.Concurrency;

namespace ValvoLin.Utilities.Network
{
	public class BatchDownload : List<IItemDownloader>
    {
		private readonly ReaderWriterObjectLocker progressLocker = new ReaderWriterObjectLocker();
		private readonly ReaderWriterObjectLocker StateSync = new ReaderWriterObjectLocker();

		private DownloadExceptionSummary exceptionSummary = new DownloadExceptionSummary("Download Error!");

        public event AsyncCompletedEventHandler OnBatchDownloadCompleted;
        public event EventHandler<BatchDownloadProgressChangedEventArgs> OnBatchDownloadProgressChanged;
        
		public object Token
		{
			get;
			private set;
		}

		public double PercentFinished
		{
			get;
			protected set;
		}

		public bool IsFinished
		{
			get;
			private set;
		}

        public bool IsStarted
        {
            get;
            private set;
        }

		public bool IsCanceled
		{
			get;
			private set;
		}

		public int FinishedCount
		{
			get;
            set;
		}

        public bool StopOnError
        {
            get;
            set;
        }

        public BatchDownload(object token)
		{
			Token = token;
		}
		
		public void AddDownloader(IItemDownloader item)
		{
			item.OnDownloadCompleted += OnItemDownloadCompleted;
            item.SetForBatch(Token);
			Add(item);
		}

		/// <summary>
		/// Only forwards the cancel to each item; the batch still finishes when each item reports
		/// its own completion.
		/// </summary>
		public void Cancel()
		{
			foreach (var item in this)
			{
				item.Cancel();
			}
		}

		/// <summary>
		/// An empty batch never reaches this handler, so it never reports progress or completion.
		/// </summary>
		private void OnItemDownloadCompleted(object sender, AsyncCompletedEventArgs args)
		{
		    using (StateSync.LockForRead())
		    {
		        if (args.Error != null)
		        {
		            using (progressLocker.LockForWrite())
		            {
		                exceptionSummary.AddException(args.Error);
		            }
		        }

		        // Taken inside the lock, so only the item that completes the batch reports it.
		        bool finished;
		        int percent;
		        using (progressLocker.LockForWrite())
		        using (progressLocker.LockForRead())
		        {
		            FinishedCount++;
		            IsFinished = (FinishedCount == Count);
		            if (IsFinished)
		            {
		                PercentFinished = 100;
		            }
		            else
		            {
		                // Example: 1 of 3 done gives 33.33, reported as 33 after the int cast
		                // below; the last item always gets exactly 100.
		                PercentFinished = (double) FinishedCount/Count*100;
		            }
		            finished = IsFinished;
		            percent = (int) PercentFinished;
		        }
		        if (OnBatchDownloadProgressChanged != null)
		        {
		            OnBatchDownloadProgressChanged(this,
		                new BatchDownloadProgressChangedEventArgs(args.UserState, Token, percent));
		        }
		        if (finished)
		        {
		            if (OnBatchDownloadCompleted != null)
		            {
		                var error = exceptionSummary.HasErrors ? exceptionSummary : null;

		                // Cancelled comes from the last item's arguments only, and the batch token
		                // goes out as the user state.
		                OnBatchDownloadCompleted(this, new AsyncCompletedEventArgs(error, args.Cancelled, Token));
		            }
		        }
		    }
		}
    }
}
