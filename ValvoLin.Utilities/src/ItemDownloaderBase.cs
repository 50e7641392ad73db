/*
 * Shared base for a single download: subclasses supply Start, Cancel and Dispose and drive the
 * started, canceled and completed flags, which one lock guards so a scheduler thread can read them
 * while download callbacks write them. Subclasses report through the two protected raise methods,
 * and each progress report also records the latest percentage. A batch marks its items by handing
 * them its token, and an item counts as part of a batch whenever that token is non-null.
 */
using System;
using System.ComponentModel;

namespace ValvoLin.Utilities
{
	public abstract class ItemDownloaderBase : Network.IItemDownloader
	{
		/// <summary>
		/// One lock for the three flags only; the other properties are plain auto-properties that
		/// do not take it.
		/// </summary>
		object stateLocker = new object();
		
		private bool isStarted = false;
		private bool isCanceled = false;
		private bool isCompleted = false;

		public event AsyncCompletedEventHandler OnDownloadCompleted;

		public event EventHandler<ItemDownloadProgressChangedEventArgs> OnDownloadProgressChanged;

		public bool IsStarted
		{
		    get
		    {
		        lock (stateLocker)
		        {
		            return isStarted;
		        }
		    }
            protected set
		    {
		        lock (stateLocker)
		        {
		            isStarted = value;
		        }
		    }
		}

		public bool IsCanceled
		{
            get
            {
                lock (stateLocker)
                {
                    return isCanceled;
                }
            }
            protected set
            {
                lock (stateLocker)
                {
                    isCanceled = value;
                }
            }
		}

		public bool IsCompleted
		{
            get
            {
                lock (stateLocker)
                {
                    return isCompleted;
                }
            }
            protected set
            {
                lock (stateLocker)
                {
                    isCompleted = value;
                }
            }
		}

		public int PercentCompleted
		{
			get; 
			protected set;
		}

		public Exception Error
		{
			get;
            protected set;
		}
		
		public object Token
		{
			get;
			protected set;
		}

		public bool IsBatchPart
		{
			get
			{
				return BatchToken != null;
			}
		}

		public object BatchToken
		{
			get;
			set;
		}

		
		protected ItemDownloaderBase()
		{
		}

		public void SetForBatch(object batchToken)
		{
			BatchToken = batchToken;
		}

		protected void RaiseOnDownloadCompleted(AsyncCompletedEventArgs args)
		{
			if (OnDownloadCompleted != null)
			{
				OnDownloadCompleted(this, args);
			}
		}

		protected void RaiseOnDownloadProgressChanged(ItemDownloadProgressChangedEventArgs args)
		{
			// Stored before the event fires, so a handler that reads PercentCompleted already sees
			// this report's value.
			PercentCompleted = args.ProgressPercentage;
			if (OnDownloadProgressChanged != null)
			{
				OnDownloadProgressChanged(this, args);
			}	
		}
		
		public abstract void Cancel();

		public abstract void Start();

	    public abstract void Dispose();
	}
}
