using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The device's purchases over the Play store: the in-app purchase manager (the screen that
	/// talks to the store) buys and restores, and reports back through RaisePurchaseCompleted,
	/// RaisePurchaseFailed, RecordProductPurchaseLocal and RaiseRestoreFinished.
	/// </summary>
	public class AndroidPurchaseService : PurchaseServiceLocalWithStore
	{
		public AndroidPurchaseService(IServiceFactory factory) : base(factory)
		{
		}

		public override void Purchase(Product product)
		{
			InAppPurchaseManager.Instance.Purchase(product);
		}

		/// <summary>
		/// The store answers later; the restored purchases arrive through the manager's callbacks,
		/// so none are returned here.
		/// </summary>
		public override List<UserProductPurchase> RestorePastPurchases()
		{
			CleanRestoreProducts();
			InAppPurchaseManager.Instance.RestorePurchases();
			return new List<UserProductPurchase>();
		}
	}
}
