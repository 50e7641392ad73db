using System;
using ValvoLin.Utilities.Services;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Purchase events carry message lists and a status through PrintStandEventHandler, except
	/// completion, which has its own event args.
	/// </summary>
	public interface IPurchaseService: IService
	{
		#region events

		/// <summary>
		/// fired when the response of restoring past purchases is completed,
		/// when the number of purchased items may be restored to 0 
		/// </summary>
		event PrintStandEventHandler OnRestoreComplete;

		/// <summary>
		/// fired when restoring past purchases is failed
		/// </summary>
		event PrintStandEventHandler OnRestoreError;

		/// <summary>
		/// fired when the purchase process is completed
		/// </summary>
		event EventHandler<PurchaseCompletedEventArgs> OnPurchaseComplete;

		/// <summary>
		/// fired when the item is already pruchased 
		/// </summary>
		event PrintStandEventHandler OnInvalidPurchase;
		/// <summary>
		/// Raised when a purchase fails, apart from the already-purchased case reported by
		/// OnInvalidPurchase.
		/// </summary>
		event PrintStandEventHandler OnPurchaseError;

		#endregion
		/// <summary>
		/// The store manager is attached from outside, so the service can be set up before the
		/// manager exists.
		/// </summary>
		void SetInAppPurchaseManager (IInAppPurchaseManager manager);

		/// <summary>
		/// Takes the manager to detach, so detaching is tied to a given instance.
		/// </summary>
		void DiscardInAppPurchaseManager (IInAppPurchaseManager manager);

		UserProductPurchase RecordPurchase (UserProductPurchase purchase);

		List<UserProductPurchase> FindPurchases (string productId);

		bool IsIssuePurchased (Issue issue);
		/// <summary>
		/// With applicableOnly left false, every payment model of the issue is returned.
		/// </summary>
		List<ItemPaymentModel> GetIssuePaymentModels (Issue issue, bool applicableOnly = false);

		/// <summary>
		/// Gives back the restored purchases; OnRestoreComplete may still report none restored.
		/// </summary>
		List<UserProductPurchase> RestorePastPurchases ();

		void Purchase (Product product);

		bool PurchaseExists (string productId);

		Task<UserProductPurchase> RecordPurchaseAsync (UserProductPurchase purchase);

		Task<bool> IsIssuePurchasedAsync (Issue issue);

		ConsumedItem SaveConsumedItem (UserProductPurchase purchase, ConsumedItem item);

		/// <summary>
		/// Looks up many transactions in one call instead of one lookup per id.
		/// </summary>
		List<UserProductPurchase> GetByTransactionId (List<string> list);

		List<UserProductPurchase> GetPublicationPurchases (Publication pub);

		bool HasPaidItems ();

		/// <summary>
		/// Clears cached purchase data so the next queries reflect new or restored purchases.
		/// </summary>
		void ResetCache ();
	}
}
