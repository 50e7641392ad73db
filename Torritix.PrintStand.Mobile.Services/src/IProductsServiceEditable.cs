/*
 * Adds saving one product or a list of products, and deleting a product, to the read-only product
 * contract.
 */
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IProductsServiceEditable : IProductsService, IRepositoryService<Product>
	{
		void Save (Product product);
		void SaveAll (List<Product> product);
		void Delete (Product product);
	}
}
