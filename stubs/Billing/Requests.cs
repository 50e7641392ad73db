// Stand-in for the play.billing.v3 library: its requests (buy, list owned purchases, consume), their
// responses and the purchase as the store describes it (Google Play's INAPP_PURCHASE_DATA JSON).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace play.billing.v3
{
	public class Response
	{
		internal Response(bool success, string message)
		{
			Success = success;
			Message = message;
		}

		public bool Success { get; private set; }

		/// <summary>"code:description" as the store answered, e.g. "7:Item Already Owned".</summary>
		public string Message { get; private set; }
	}

	public class GetPurchasesResponse : Response
	{
		internal GetPurchasesResponse(bool success, string message, List<Purchase> purchasedItems) : base(success, message)
		{
			PurchasedItems = purchasedItems;
		}

		public List<Purchase> PurchasedItems { get; private set; }
	}

	public class Purchase
	{
		public Purchase()
		{
		}

		public Purchase(string itemType, string json, string signature)
		{
			var data = JObject.Parse(json);
			ItemType = itemType;
			OrderId = (string)data["orderId"];
			Sku = (string)data["productId"];
			Token = (string)data["purchaseToken"];
			PurchaseTime = (long)data["purchaseTime"];
			OriginalJson = json;
			Signature = signature;
		}

		public string ItemType { get; set; }

		public string OrderId { get; set; }

		public string Sku { get; set; }

		public string Token { get; set; }

		/// <summary>Milliseconds since 1970-01-01 UTC.</summary>
		public long PurchaseTime { get; set; }

		internal string OriginalJson { get; private set; }

		internal string Signature { get; private set; }
	}

	public abstract class BillingRequest<T> where T : Response
	{
		protected BillingRequest(int requestId)
		{
			RequestId = requestId;
		}

		/// <summary>For a buy, the request code the store's purchase screen answers with.</summary>
		internal int RequestId { get; private set; }

		internal abstract Task<T> Send(BillingService service);
	}

	public class Buy : BillingRequest<Response>
	{
		public Buy(string sku, int requestId, string itemType = "inapp", string extraData = "") : base(requestId)
		{
			Sku = sku;
			ItemType = itemType;
			ExtraData = extraData;
		}

		internal string Sku { get; private set; }

		internal string ItemType { get; private set; }

		internal string ExtraData { get; private set; }

		internal override Task<Response> Send(BillingService service)
		{
			return service.Buy(this);
		}
	}

	public class GetPurchases : BillingRequest<GetPurchasesResponse>
	{
		public GetPurchases(string itemType, int requestId) : base(requestId)
		{
			ItemType = itemType;
		}

		internal string ItemType { get; private set; }

		internal override Task<GetPurchasesResponse> Send(BillingService service)
		{
			return service.GetPurchases(this);
		}
	}

	/// <summary>Only in-app items can be consumed.</summary>
	public class ConsumePurchase : BillingRequest<Response>
	{
		public ConsumePurchase(Purchase item, int requestId) : base(requestId)
		{
			if (item.ItemType != "inapp")
			{
				throw new ArgumentException("Only in-app items can be consumed: " + item.ItemType, "item");
			}
			Item = item;
		}

		internal Purchase Item { get; private set; }

		internal override Task<Response> Send(BillingService service)
		{
			return service.Consume(this);
		}
	}
}
