/*
 * Runs a Play billing flow for the activity that started it. After the billing service connects,
 * the intent extras choose the path: consume then buy, buy, or restore purchases. Every billing
 * reply is handled on the UI thread, and the successful paths end by passing order ids, token or
 * product data back through SetResult before Finish. The fields item, orderIds and token are
 * shared. OnActivityResult fills them from purchase data, the buy and owned-item paths put
 * orderIds and token into the result intent, and the consume step falls back to item when no token
 * is given.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Torritix.PrintStand.Mobile.Services.Utils;
using play.billing.v3;



namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "BuyingActivity", Name = "torritix.printstand.mobile.presentation.PurchaseHandler", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class BuyingActivity : Activity, IPlayListener
    {
        private BillingService m_service;
        private Purchase item;

        private bool subscription;

        private String productId;

        private String orderId;
		private String [] orderIds;
        private String token;

        private int purchaseItemCode = 1;
        private int restoreItemsCode = 2;

        protected override void OnCreate(Bundle bundle)
        {
            // Registered before base.OnCreate so that exceptions from unobserved tasks and the app
            // domain are logged for the whole of this activity's work.
            TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(this.TaskScheduler_UnobservedTaskException);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.BuyingActivity);
            

            Security.ExpectSignature = true;

            var config = FactoryFacade.Factory.Configuration.GetConfig();
            var billingKey = config.BillingKey;
            // load billie via casting it to the interface on these object
            m_service = new BillingService(this, this, billingKey);

            // Connect yields a task of bool, and the continuation reads t.Result once it
            // completes. Its UI work is marshalled with RunOnUiThread because Toast and Finish
            // need the UI thread.
            var billListener = m_service.Connect();
                                       
            billListener.ContinueWith(t =>
            {
                if (t.Result)
                {
                    productId = Intent.GetStringExtra("ProductId");
                    var restorePurchases = Intent.GetBooleanExtra("RestorePurchases", false);
                    // ProductId takes precedence over RestorePurchases. If neither is set, no
                    // request is sent and the activity stays open.
                    if (productId != null)
                    {
                        subscription = Intent.GetBooleanExtra("IsSubscription", false);
                        var subscriptionToken = Intent.GetStringExtra("Token");
                        // A subscription with a token is consumed first. SendConsumeItemRequest
                        // then calls SendBuyRequest itself, because it sees subscription true and
                        // a non-null token.
                        if (subscription && subscriptionToken != null)
                        {
                            // Make a request to remove the consumable subscription token
                            // Then make a new purchase for the subscription
                            SendConsumeItemRequest(productId, subscriptionToken);
                        }

                        else
                        {
                            SendBuyRequest(productId);
                        }       
                    }
                    else if (restorePurchases)
                    { 
                        SendRestorePurchasesRequest();
                    }
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        Toast.MakeText(this, "Could not connect to the billing service.", ToastLength.Long).Show();
                        Finish();
                    });
                }
            }
                                   );
        }


        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The as cast gives null when ExceptionObject is not an Exception.
            var ex = e.ExceptionObject as Exception;
            FactoryFacade.Factory.Loger.LogException("UNHANDLED_EXCEPTION_BUYING ACTIVITY", ex, true);
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Marking the exception as observed keeps it from being escalated after it is logged.
            e.SetObserved();

            FactoryFacade.Factory.Loger.LogException("UNHANDLED_EXCEPTION_BUYING ACTIVITY", e.Exception, true);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The billing service handles the result first. The base class is called only when the
            // service does not claim it, and the code below runs in either case.
            if (!m_service.HandleActivityResult(requestCode, (int)resultCode, data))
                base.OnActivityResult(requestCode, resultCode, data);

            Log.Info("BuyingActivity Request", requestCode + "");
            Log.Info("BuyingActivity", resultCode + "");
            Log.Info("BuyingActivity productId", productId + "");

            // Only request code 1 with Ok is read. The INAPP_PURCHASE_DATA and signature extras
            // become an "inapp" Purchase, whose order id and token are stored for the result
            // intent and for a later consume.
            if (requestCode.Equals(purchaseItemCode) && resultCode.Equals(Result.Ok))
            {
        
                String purchaseData = data.GetStringExtra("INAPP_PURCHASE_DATA");
                String signature = data.GetStringExtra("INAPP_DATA_SIGNATURE");
                item = new Purchase("inapp", purchaseData, signature);
                Log.Info("BuyingActivity orderId", item.OrderId);

                Log.Info("BuyingActivity Token", item.Token);
         

                orderIds = new string[1];
                orderIds[0] = item.OrderId;
                token = item.Token;

                Log.Info("Buying OrderId", item.OrderId);
            }
        }

        /// <summary>
        /// IPlayListener callback, used only for logging, as is Disconnected.
        /// </summary>
        public void Connected()
        {
            Log.Info("BuyingActivity", "Connected.");

        }

        public void Disconnected()
        {
            Log.Info("BuyingActivity", "Disconnected.");

        }

        private void SendBuyRequest(String sku)
        {
            // Uses purchaseItemCode (1), so the purchase result reaches the OnActivityResult
            // branch above. The fourth argument is an empty string.
            Buy request = new Buy(sku, purchaseItemCode, "inapp", string.Empty);

            m_service.SendRequest<Response>(request).ContinueWith(t => this.RunOnUiThread(() =>
            {
                // Successful Buy request
                if (t.Result.Success)
                {
                    // For App testing this line is needed as the appution would not
                    // be called again with a consumed product id
                    // This will let you purchase the items over and over
                    // Remove for production buid
                    if (FactoryFacade.Factory.Configuration.GetConfig().Debug)
                    {
                        SendConsumeItemRequest(productId);
                    }

                    // SetResult ignores the intent's target component. The caller receives only
                    // these extras, the orderIds and token taken from the fields.
                    var resultIntent = new Intent(this, typeof(MelteLio.Mobile.BravoTra.Activities.NewUI.TitleDetail));
                    resultIntent.PutExtra("OrderIds", orderIds);
                    resultIntent.PutExtra("Token", token);
                    SetResult(Result.Ok, resultIntent);
                    Log.Info("Buying 2", "2");
                    Finish();
                }
                else
                {
                    // The error text must match exactly. This message switches to looking up the
                    // existing purchase instead of reporting a failure.
                    if (t.Result.Message == "7:Item Already Owned")
                    {
                        ItemAlreadyOwned(sku);
                    }
                    else
                    {

                        Toast.MakeText(this, "Purchase failure. Error: " + t.Result.Message, ToastLength.Long).Show();
                        Finish();
                    }
                }
            }));
        }

        /// <summary>
        /// Asks for owned "inapp" purchases under request code 2 and takes the first one whose Sku
        /// equals sku. It returns that purchase's order id and token with a PurchasedAlready
        /// marker. If the request fails, there is no toast, no result and no Finish.
        /// </summary>
        private void ItemAlreadyOwned(String sku)
        {
            m_service.SendRequest<GetPurchasesResponse>(new GetPurchases("inapp", restoreItemsCode)).ContinueWith(
                t => this.RunOnUiThread(() =>
                {
                    if (t.Result.Success)
                    {
                        var purchase = t.Result.PurchasedItems.FirstOrDefault(p => p.Sku == sku);
                        orderIds = new string[1];
                        var productIds = new string[1];
                        var purchaseTimes = new string[1];
                        Log.Info("BuyingActivity Restore", "RSestore");
                        orderIds[0] = purchase.OrderId;
                        productIds[0] = purchase.Sku;
                        purchaseTimes[0] = purchase.PurchaseTime.ToString();
                        token = purchase.Token;

                        var resultIntent = new Intent(this, typeof(MelteLio.Mobile.BravoTra.Activities.NewUI.TitleDetail));
                        resultIntent.PutExtra("PurchasedAlready", "PurchasedAlready");
                        resultIntent.PutExtra("OrderIds", orderIds);
                        resultIntent.PutExtra("Token", token);
                        SetResult(Result.Ok, resultIntent);
                        Log.Info("PurchasedAlready", "PurchasedAlready");
                        Toast.MakeText(this, "Item Already Owned", ToastLength.Long).Show();

                        Finish();
                    }
                })
            );
        }

        /// <summary>
        /// The token parameter hides the token field, so the check at the end tests the parameter.
        /// From the debug path in SendBuyRequest the token is null, so item is consumed and no new
        /// buy is started. With a token, a minimal "inapp" Purchase is built from the sku and token
        /// alone.
        /// </summary>
        private void SendConsumeItemRequest(String productId, String token = null)
        {
            Purchase itemToConsume = item;
            if (token != null)
            {
                itemToConsume = new Purchase
                {
                    Sku = productId,
                    Token = token,
                    ItemType = "inapp"
                };
            }

            // ConsumePurchase is sent with the number 3. On success the sku is also erased from
            // the service's CurrentInventory.
            m_service.SendRequest<Response>(new ConsumePurchase(itemToConsume, 3)).ContinueWith(t => this.RunOnUiThread(() =>
            {
                if (t.Result.Success)
                {
                    m_service.CurrentInventory.ErasePurchase(itemToConsume.Sku);
                    Toast.MakeText(this, "Consume complete. Item: " + itemToConsume.Sku, ToastLength.Long).Show();
                }
                else
                {
                    Toast.MakeText(this, "Consume failure. Error: " + t.Result.Message, ToastLength.Long).Show();
                }

                if (subscription && token != null)
                {
                    SendBuyRequest(productId);
                }
            }));
        }

        /// <summary>
        /// Fills three parallel arrays, one slot per purchase. For example, 2 purchases give arrays
        /// of length 2, with index i holding the order id, sku and time of purchase i; no purchases
        /// give empty arrays. Finish runs on both success and failure.
        /// </summary>
        private void SendRestorePurchasesRequest()
        {
            m_service.SendRequest<GetPurchasesResponse>(new GetPurchases("inapp", restoreItemsCode)).ContinueWith(t => this.RunOnUiThread(() =>
            {
                if (t.Result.Success)
                {
                    var purchaseCount = t.Result.PurchasedItems;
                    orderIds = new string[purchaseCount.Count];
                    var productIds = new string[purchaseCount.Count];
                    var purchaseTimes = new string[purchaseCount.Count];

                    Log.Info("BuyingActivity Restore", "RSestore");
                    for (int i = 0; i < purchaseCount.Count; i++)
                    {
                        orderIds[i] = purchaseCount[i].OrderId;
                        productIds[i] = purchaseCount[i].Sku;
                        purchaseTimes[i] = purchaseCount[i].PurchaseTime.ToString();

                        Log.Info("BuyingActivity Restore", purchaseCount[i].OrderId);
                        Log.Info("BuyingActivity Restore", purchaseCount[i].Sku);
                        Log.Info("BuyingActivity Restore", purchaseCount[i].PurchaseTime.ToString());
                    }

                    var resultIntent = new Intent(this, typeof(MelteLio.Mobile.BravoTra.Activities.NewUI.TitleDetail));
                    resultIntent.PutExtra("OrderIds", orderIds);
                    resultIntent.PutExtra("ProductIds", productIds);
                    resultIntent.PutExtra("PurchaseTimes", purchaseTimes);
                    SetResult(Result.Ok, resultIntent);
                }
                else
                {
                    Toast.MakeText(this, "Purchases request failure. Error: " + t.Result.Message, ToastLength.Long).Show();
                }

                Finish();
            }));
        }



        protected override void OnDestroy()
        {
            Log.Debug("BuyingActivity", "OnDestroy.");
            // The service is created in OnCreate, and Dispose is skipped if it was never created.
            if (m_service != null)
                m_service.Dispose();

            base.OnDestroy();
        }

    }
}
