using System;

namespace ValvoLin.Utilities.Services
{
	/// <summary>
	/// Names the master and slave of one copy step, so a failure can say which pair failed.
	/// </summary>
	public class ServiceSyncContext : IDisposable
	{
		public IService Master
		{
			get;
			private set;
		}

		public IService Slave
		{
			get;
			private set;
		}

		public ServiceSyncContext(IService master, IService slave)
		{
			Master = master;
			Slave = slave;
		}

		/// <summary>
		/// Ends the copy step; the context holds nothing to release.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
