/*
 * Starts purchases and restores earlier ones; SetService supplies the IPurchaseServiceLocal it
 * works with.
 */
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services {
	public interface IInAppPurchaseManager {

        void SetService(IPurchaseServiceLocal service);

		void Purchase(Torritix.PrintStand.Mobile.Domain.Product product);
      
		void RestorePurchases();
	}
}
