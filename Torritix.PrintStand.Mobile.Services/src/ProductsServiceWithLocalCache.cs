using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Answers from the local Product table. ForApp also refreshes the app's products from the
	/// server in the background, at most once a day, and notifies listeners when they are saved.
	/// </summary>
	public class ProductsServiceWithLocalCache : ServiceBaseWithSyncCheck, IProductsService
	{
		private const string syncToken = "ProductsForApp";
		private const long updateInterval = 1000 * 60 * 60 * 24;

		private IServiceFactory factory;

		public IProductsServiceEditable Local { get; private set; }
		public IProductsService Remote { get; private set; }

		public ProductsServiceWithLocalCache(IServiceFactory factory, IProductsService remote, IProductsServiceEditable local)
			: base(factory.DatabasePath)
		{
			this.factory = factory;
			Remote = remote;
			Local = local;
		}

		/// <summary>
		/// Returns the products saved before this call; refreshed ones reach callers through the
		/// change notification.
		/// </summary>
		public List<Product> ForApp()
		{
			if (IsRefreshNeeded(syncToken, updateInterval))
			{
				Activate(syncToken);
				Task.Factory.StartNew(() => Remote.ForApp()).ContinueWith(res =>
				{
					Deactivate(syncToken);
					if (res.IsFaulted)
					{
						factory.Loger.LogException("PRODUCTS_FOR_APP", res.Exception);
					}
					else if (res.Result != null)
					{
						Local.SaveAll(res.Result);
						SaveSyncLog(syncToken, DateTime.Now);
						NotifyRepositoryDataChanged(this, new RepositoryChangedEventArgs());
					}
				});
			}
			return Local.ForApp();
		}

		public List<Product> ForPublication(Publication title)
		{
			return Local.ForPublication(title);
		}

		public List<Product> ForIssue(Issue issue)
		{
			return Local.ForIssue(issue);
		}

		public Product ProductForPaymentModel(ItemPaymentModel model)
		{
			return Local.ProductForPaymentModel(model);
		}

		public Product ByValue(string productId)
		{
			return Local.ByValue(productId);
		}

		public Product ById(object id)
		{
			return Local.ById(id);
		}
	}
}
