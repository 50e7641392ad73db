/*
 * Reads products from a repository. It lists the products for the app, for a publication or for an
 * issue, and finds a single product by its payment model or by its identifier string.
 */
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IProductsService : IRepositoryService<Product>
	{
		List<Product> ForApp ();
		List<Product> ForPublication (Publication title);
		List<Product> ForIssue (Issue issue);

		Product ProductForPaymentModel (ItemPaymentModel model);
		Product ByValue (string productId);
	}
}
