// Stand-in for the play.billing.v3 library (a wrapper over Google Play's in-app billing v3 service):
// BillingService, its listener, the inventory it keeps and the signature check. Requests go to the
// store stand-in (Store.cs); a buy shows the store's purchase screen and ends in HandleActivityResult.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace play.billing.v3
{
	public interface IPlayListener
	{
		void Connected();

		void Disconnected();
	}

	/// <summary>
	/// Play signs purchase data with the developer's private key and the app checks it against its
	/// public key. This stand-in holds no developer key, so its answers carry no signature and fail
	/// the check whenever the app expects one.
	/// </summary>
	public static class Security
	{
		/// <summary>When set, a purchase without a signature is refused.</summary>
		public static bool ExpectSignature { get; set; }

		internal static bool Verify(string key, Purchase purchase)
		{
			return string.IsNullOrEmpty(purchase.Signature) && !ExpectSignature;
		}
	}

	/// <summary>The purchases this connection has seen, by sku.</summary>
	public class Inventory
	{
		readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();

		internal void AddPurchase(Purchase purchase)
		{
			lock (purchases)
			{
				purchases[purchase.Sku] = purchase;
			}
		}

		public void ErasePurchase(string sku)
		{
			lock (purchases)
			{
				purchases.Remove(sku);
			}
		}
	}

	public class BillingService : IDisposable
	{
		const string SignatureFailed = "Signature verification failed";
		readonly Activity activity;
		readonly IPlayListener listener;
		readonly string appKey;
		TaskCompletionSource<Response> pendingBuy;
		Buy pendingRequest;

		public BillingService(Activity act, IPlayListener listener, string appKey)
		{
			activity = act;
			this.listener = listener;
			this.appKey = appKey;
			CurrentInventory = new Inventory();
		}

		public Inventory CurrentInventory { get; private set; }

		/// <summary>Binds to the store; the listener hears of it on the main thread.</summary>
		public Task<bool> Connect()
		{
			var connected = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			activity.RunOnUiThread(() =>
			{
				listener.Connected();
				connected.SetResult(true);
			});
			return connected.Task;
		}

		public Task<T> SendRequest<T>(BillingRequest<T> request) where T : Response
		{
			return request.Send(this);
		}

		/// <summary>Takes the result of the store's purchase screen; false for any other request code.</summary>
		public bool HandleActivityResult(int requestCode, int resultCode, Intent data)
		{
			var buy = pendingBuy;
			if (buy == null || requestCode != pendingRequest.RequestId)
			{
				return false;
			}
			pendingBuy = null;
			int response = data == null ? Store.UserCanceled : data.GetIntExtra("RESPONSE_CODE", Store.Ok);
			if (resultCode != (int)Result.Ok || response != Store.Ok)
			{
				buy.SetResult(new Response(false, Store.Describe(response == Store.Ok ? Store.UserCanceled : response)));
				return true;
			}
			var purchase = new Purchase(pendingRequest.ItemType, data.GetStringExtra("INAPP_PURCHASE_DATA"), data.GetStringExtra("INAPP_DATA_SIGNATURE"));
			if (!Security.Verify(appKey, purchase))
			{
				buy.SetResult(new Response(false, SignatureFailed));
				return true;
			}
			CurrentInventory.AddPurchase(purchase);
			buy.SetResult(new Response(true, Store.Describe(Store.Ok)));
			return true;
		}

		internal Task<Response> Buy(Buy request)
		{
			int response = Store.GetBuyIntent(activity, request.Sku, request.ItemType);
			if (response != Store.Ok)
			{
				return Task.FromResult(new Response(false, Store.Describe(response)));
			}
			pendingRequest = request;
			var buy = new TaskCompletionSource<Response>(TaskCreationOptions.RunContinuationsAsynchronously);
			pendingBuy = buy;
			var intent = new Intent(activity, typeof(PurchaseActivity));
			intent.PutExtra("ITEM_ID", request.Sku);
			intent.PutExtra("ITEM_TYPE", request.ItemType);
			intent.PutExtra("DEVELOPER_PAYLOAD", request.ExtraData);
			activity.RunOnUiThread(() => activity.StartActivityForResult(intent, request.RequestId));
			// The store may have answered (and cleared pendingBuy) before this line runs.
			return buy.Task;
		}

		/// <summary>Everything owned of the item type; refused whole when one signature fails the check.</summary>
		internal Task<GetPurchasesResponse> GetPurchases(GetPurchases request)
		{
			return Task.Run(() =>
			{
				var items = Store.GetPurchases(activity, request.ItemType).Select(p => new Purchase(request.ItemType, p.Data, p.Signature)).ToList();
				if (!items.All(p => Security.Verify(appKey, p)))
				{
					return new GetPurchasesResponse(false, SignatureFailed, new List<Purchase>());
				}
				items.ForEach(CurrentInventory.AddPurchase);
				return new GetPurchasesResponse(true, Store.Describe(Store.Ok), items);
			});
		}

		internal Task<Response> Consume(ConsumePurchase request)
		{
			return Task.Run(() =>
			{
				int response = Store.Consume(activity, request.Item.Token);
				return new Response(response == Store.Ok, Store.Describe(response));
			});
		}

		/// <summary>Unbinds; a buy still waiting for the store is left unanswered.</summary>
		public void Dispose()
		{
			pendingBuy = null;
		}
	}
}

namespace play.billing.v32
{
	public class Resource
	{
		public class String
		{
			// Set by the app's Resource.UpdateIdValues.
			public static int library_name;
		}
	}
}
