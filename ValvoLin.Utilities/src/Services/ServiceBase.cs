using System;

namespace ValvoLin.Utilities.Services
{
	/// <summary>
	/// Common part of services: reports online and raises the repository-changed event.
	/// </summary>
	public abstract class ServiceBase : IService
	{
		public event EventHandler<RepositoryChangedEventArgs> OnRepositoryDataChanged;

		public virtual bool IsOnline
		{
			get
			{
				return true;
			}
		}

		public void NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
		{
			var handler = OnRepositoryDataChanged;
			if (handler != null)
			{
				handler(sender, args);
			}
		}
	}
}
