using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Products from the PrintStand service. The server picks the app's products by the AppId and
	/// PlatformType headers every call carries; the other lookups search that list.
	/// </summary>
	public class ProductsService : ServiceBase, IProductsService
	{
		private string baseUrl;

		public ProductsService(IServiceFactory factory)
		{
			this.baseUrl = factory.ServiceUrl;
		}

		public List<Product> ForApp()
		{
			var request = new RestRequest(Method.GET)
			{
				Service = this,
				Resource = "svc/products",
				RequestFormat = DataFormat.Json
			};
			return PrintStandReponse<List<Product>>.ExecuteRest(request, baseUrl);
		}

		public List<Product> ForPublication(Publication title)
		{
			return ForApp().FindAll(p => p.ItemType == ProductItemType.Title && p.ItemId == title.Id.ToString());
		}

		public List<Product> ForIssue(Issue issue)
		{
			return ForApp().FindAll(p => p.ItemType == ProductItemType.Issue && p.ItemId == issue.Id.ToString());
		}

		public Product ProductForPaymentModel(ItemPaymentModel model)
		{
			return ForApp().Find(p => p.PaymentModelId == model.Id);
		}

		public Product ByValue(string productId)
		{
			return ForApp().Find(p => p.Value == productId);
		}

		public Product ById(object id)
		{
			return ForApp().Find(p => p.Id == id.ToString());
		}
	}
}
