/*
 * Base for download managers: an abstract class rather than an interface, so it can own the four
 * events and the public methods that raise them. Derived managers implement starting and
 * cancelling single downloads and batches, and call the raise methods from their own handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ValvoLin.Utilities.Network
{
	public abstract class IDownloadManager : IDisposable
	{
		public abstract void StartDownload(IItemDownloader item);

        public abstract void StartBatchDownload(object token, IEnumerable<IItemDownloader> items);

		public abstract void CancelDownload(object itemToken);

        public abstract void CancelBatchDownload(object batchToken);

        public abstract void Dispose();

        public event AsyncCompletedEventHandler OnDownloadCompleted;
		public event EventHandler<ItemDownloadProgressChangedEventArgs> OnDownloadProgressChanged;

		public event EventHandler<BatchDownloadProgressChangedEventArgs> OnBatchDownloadProgressChanged;
		public event AsyncCompletedEventHandler OnBatchDownloadCompleted;

		/// <summary>
		/// Each raise method checks for subscribers first, so raising with none attached does
		/// nothing.
		/// </summary>
		public void RaiseOnDownloadCompleted(AsyncCompletedEventArgs args)
		{
			if (OnDownloadCompleted != null)
			{
				OnDownloadCompleted(this, args);
			}
		}

		public void RaiseOnDownloadProgressChanged(ItemDownloadProgressChangedEventArgs args)
		{
			if (OnDownloadProgressChanged != null)
			{
				OnDownloadProgressChanged(this, args);
			}
		}

		public void RaiseOnBatchDownloadProgressChanged(BatchDownloadProgressChangedEventArgs args)
		{
			if (OnBatchDownloadProgressChanged != null)
			{
				OnBatchDownloadProgressChanged(this, args);
			}
		}

		public void RaiseOnBatchDownloadCompleted(AsyncCompletedEventArgs args)
		{
			if (OnBatchDownloadCompleted != null)
			{
				OnBatchDownloadCompleted(this, args);
			}
		}
	}
}
