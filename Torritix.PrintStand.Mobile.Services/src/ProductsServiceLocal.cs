using System.Collections.Generic;
using System.Linq;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities.SQLite;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Products in the SQLite Product table, the table the issue and publication stores read the
	/// products of payment models from. App lookups use the configured app id and platform.
	/// </summary>
	public class ProductsServiceLocal : ServiceBase, IProductsServiceEditable
	{
		private IServiceFactory factory;
		private SQLiteFluent db;

		public ProductsServiceLocal(IServiceFactory factory)
		{
			this.factory = factory;
			db = new SQLiteFluent(factory.DatabasePath);
			db.OpenConnection(conn => conn.CreateTable<Product>());
		}

		public List<Product> ForApp()
		{
			var config = factory.Configuration.GetConfig();
			return db.OpenConnection(conn => conn.Query<Product>("select * from Product where AppId=? and PlatformType=?", config.ApplicationIdentifier, config.Platform));
		}

		public List<Product> ForPublication(Publication title)
		{
			return ForItem(title.Id, ProductItemType.Title);
		}

		public List<Product> ForIssue(Issue issue)
		{
			return ForItem(issue.Id, ProductItemType.Issue);
		}

		private List<Product> ForItem(int itemId, ProductItemType itemType)
		{
			return db.OpenConnection(conn => conn.Query<Product>("select * from Product where ItemId=? and ItemType=?", itemId.ToString(), itemType));
		}

		/// <summary>
		/// Null when this app and platform have no product for the model.
		/// </summary>
		public Product ProductForPaymentModel(ItemPaymentModel model)
		{
			var config = factory.Configuration.GetConfig();
			return db.OpenConnection(conn => conn.Query<Product>("select * from Product where PaymentModelId=? and AppId=? and PlatformType=?", model.Id, config.ApplicationIdentifier, config.Platform).FirstOrDefault());
		}

		/// <summary>
		/// Looks a product up by its store SKU; null when unknown.
		/// </summary>
		public Product ByValue(string productId)
		{
			return db.OpenConnection(conn => conn.Query<Product>("select * from Product where Value=?", productId).FirstOrDefault());
		}

		public Product ById(object id)
		{
			return db.OpenConnection(conn => conn.Find<Product>(id));
		}

		public void Save(Product product)
		{
			db.OpenConnection(conn => conn.InsertOrReplace(product));
		}

		public void SaveAll(List<Product> products)
		{
			db.Transaction(conn => products.ForEach(p => conn.InsertOrReplace(p)));
		}

		public void Delete(Product product)
		{
			db.OpenConnection(conn => conn.Delete(product));
		}
	}
}
