using System;
using System.Collections.Generic;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Local service takes any actions of purchase service, but without validation on a server
	/// </summary>
	public interface IPurchaseServiceLocal: IPurchaseService
	{

		#region events

		/// <summary>
		/// Lets store callbacks raise the service's events from outside, since C# events can only
		/// be raised by the type that declares them.
		/// </summary>
		void RaiseRestoreError (Exception error);

		/// <summary>
		/// Records the product purchase local.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		/// <param name="transactionId">Transaction identifier.</param>
		/// <param name="transactionDate">Transaction date.</param>
		void RecordProductPurchaseLocal (string productId, string transactionId, DateTime transactionDate);

		void RaiseRestoreFinished ();

		void RaisePurchaseFailed (string productId, string transactionId, String message);

		/// <summary>
		/// The token and transaction state come with completion so the purchase can be recorded
		/// from them.
		/// </summary>
		void RaisePurchaseCompleted (string productId, string transactionId, String token, Domain.TransactionState state);

		void ResetCache ();

		/// <summary>
		/// Purchases the store restored that have no matching local record.
		/// </summary>
		List<Domain.RestoredProductPurchase> GetUnknownPurchases ();

		bool HasPaidItems ();

		#endregion
	}
}
