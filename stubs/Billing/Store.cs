// Stand-in for the Google Play store app behind the play.billing.v3 library: what each account owns
// (kept in shared preferences, so per data folder), its purchase screen, and its answers. The store
// answers UNPAID: its purchase screen cancels unless a test has set PayNextPurchases. It holds no
// developer key and signs nothing: every purchase it returns carries an empty signature.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace play.billing.v3
{
	public static class Store
	{
		internal const int Ok = 0;
		internal const int UserCanceled = 1;
		internal const int ItemAlreadyOwned = 7;
		internal const int ItemNotOwned = 8;
		const string Preferences = "com.android.vending.billing";
		static readonly object gate = new object();
		static readonly Random random = new Random();

		/// <summary>Host-facing, for tests only: while true, the purchase screen pays instead of cancelling.</summary>
		public static bool PayNextPurchases { get; set; }

		internal static string Describe(int response)
		{
			switch (response)
			{
				case Ok: return "0:OK";
				case UserCanceled: return "1:User Canceled";
				case ItemAlreadyOwned: return "7:Item Already Owned";
				default: return "8:Item not owned";
			}
		}

		/// <summary>An owned item cannot be bought again until it is consumed.</summary>
		internal static int GetBuyIntent(Context context, string sku, string itemType)
		{
			lock (gate)
			{
				return Owned(context, itemType).Any(d => (string)JObject.Parse(d)["productId"] == sku) ? ItemAlreadyOwned : Ok;
			}
		}

		/// <summary>Charges the item and keeps it as owned; gives back its purchase data.</summary>
		internal static string Pay(Context context, string sku, string itemType, string payload)
		{
			var data = new JObject
			{
				["orderId"] = "GPA." + Digits(4) + "-" + Digits(4) + "-" + Digits(4) + "-" + Digits(5),
				["packageName"] = context.PackageName,
				["productId"] = sku,
				["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				["purchaseState"] = 0,
				["developerPayload"] = payload,
				["purchaseToken"] = Guid.NewGuid().ToString("N")
			}.ToString(Formatting.None);
			lock (gate)
			{
				var owned = Owned(context, itemType);
				owned.Add(data);
				Keep(context, itemType, owned);
			}
			return data;
		}

		internal static List<(string Data, string Signature)> GetPurchases(Context context, string itemType)
		{
			lock (gate)
			{
				return Owned(context, itemType).Select(d => (d, string.Empty)).ToList();
			}
		}

		internal static int Consume(Context context, string token)
		{
			lock (gate)
			{
				var owned = Owned(context, "inapp");
				if (owned.RemoveAll(d => (string)JObject.Parse(d)["purchaseToken"] == token) == 0)
				{
					return ItemNotOwned;
				}
				Keep(context, "inapp", owned);
				return Ok;
			}
		}

		static List<string> Owned(Context context, string itemType)
		{
			var kept = context.GetSharedPreferences(Preferences, FileCreationMode.Private).GetString(itemType, "[]");
			return JArray.Parse(kept).Select(d => (string)d).ToList();
		}

		static void Keep(Context context, string itemType, List<string> owned)
		{
			var editor = context.GetSharedPreferences(Preferences, FileCreationMode.Private).Edit();
			editor.PutString(itemType, new JArray(owned).ToString(Formatting.None));
			editor.Commit();
		}

		static string Digits(int count)
		{
			lock (random)
			{
				return string.Concat(Enumerable.Range(0, count).Select(i => random.Next(10)));
			}
		}
	}

	/// <summary>The store's purchase screen: it answers at once, cancelled unless a test set PayNextPurchases.</summary>
	[Activity(Label = "Google Play")]
	public class PurchaseActivity : Activity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			var result = new Intent();
			if (Store.PayNextPurchases)
			{
				var data = Store.Pay(this, Intent.GetStringExtra("ITEM_ID"), Intent.GetStringExtra("ITEM_TYPE"), Intent.GetStringExtra("DEVELOPER_PAYLOAD"));
				result.PutExtra("RESPONSE_CODE", Store.Ok);
				result.PutExtra("INAPP_PURCHASE_DATA", data);
				result.PutExtra("INAPP_DATA_SIGNATURE", string.Empty);
				SetResult(Result.Ok, result);
			}
			else
			{
				result.PutExtra("RESPONSE_CODE", Store.UserCanceled);
				SetResult(Result.Canceled, result);
			}
			Finish();
		}
	}
}
