using System;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// A failure of the local data store.
	/// </summary>
	public class DataStoreException : Exception
	{
		public DataStoreException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public DataStoreException(string message)
			: base(message)
		{
		}
	}
}
