using System;

namespace ValvoLin.Utilities.Services
{
	/// <summary>
	/// A service over a store of T that tells listeners when the store's data has changed.
	/// </summary>
	public interface IRepositoryService<T> : IService
	{
		event EventHandler<RepositoryChangedEventArgs> OnRepositoryDataChanged;

		T ById(object id);

		void NotifyRepositoryDataChanged(object sender, RepositoryChangedEventArgs args);
	}
}
