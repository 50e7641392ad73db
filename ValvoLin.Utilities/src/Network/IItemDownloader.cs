using System;
using System.ComponentModel;

namespace ValvoLin.Utilities.Network
{
	/// <summary>
	/// One download the manager schedules; the token identifies it, the batch token the batch it
	/// belongs to.
	/// </summary>
	public interface IItemDownloader : IDisposable
	{
		event AsyncCompletedEventHandler OnDownloadCompleted;

		event EventHandler<ItemDownloadProgressChangedEventArgs> OnDownloadProgressChanged;

		bool IsStarted { get; }

		bool IsCanceled { get; }

		bool IsCompleted { get; }

		object Token { get; }

		bool IsBatchPart { get; }

		void SetForBatch(object batchToken);

		void Start();

		void Cancel();
	}
}
