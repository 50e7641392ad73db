/*
 * Broadcasts service errors through one shared instance; NotifyServiceError raises OnServiceError
 * with the caller's sender and the wrapped exception.
 */
using System;

namespace ValvoLin.Utilities
{
	/// <summary>
	/// Process-wide channel for service errors that are not returned to a caller.
	/// </summary>
	public class ServiceErrorListener
	{
		static readonly ServiceErrorListener instance = new ServiceErrorListener();

		public static ServiceErrorListener Instance
		{
			get
			{
				return instance;
			}
		}

		public event EventHandler<ServiceErrorEventArgs> OnServiceError;

		public void NotifyServiceError(Exception error, object sender)
		{
			// Reads the delegate once, so an unsubscribe on another thread between check and call
			// cannot null it.
			var handler = OnServiceError;
			if (handler != null)
			{
				handler(sender, new ServiceErrorEventArgs(error));
			}
		}
	}

	public class ServiceErrorEventArgs : EventArgs
	{
		public Exception Error
		{
			get;
			private set;
		}

		public ServiceErrorEventArgs(Exception error)
		{
			Error = error;
		}
	}
}
