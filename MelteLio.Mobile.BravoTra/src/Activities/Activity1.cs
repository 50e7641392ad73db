/*
 * A test screen with one button. The button starts the activity registered under the given Java
 * class name, BuyingActivity's manifest name, and passes a fixed ProductId. When that request
 * returns Ok, it toasts the first returned order id and the number of order ids.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "InAppBilling", Icon = "@drawable/icon")]
    public class Activity1 : Activity
    {
        /// <summary>
        /// Request code for the buy launch. OnActivityResult checks the literal 1, which matches
        /// this starting value.
        /// </summary>
        int requestCode = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.InAppBilling);

            var buyButton = FindViewById<Button>(Resource.Id.buyButton);
            // Resolved by name, so the intent targets whichever class registers this Java name.
            var buyIntent = new Intent(this, Java.Lang.Class.ForName("torritix.printstand.mobile.presentation.PurchaseHandler"));
            buyIntent.PutExtra("ProductId", "android.test.purchased");

            buyButton.Click += (object sender, EventArgs e) => {
                StartActivityForResult(buyIntent, requestCode);
            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode.Equals(1) && resultCode.Equals(Result.Ok))
            {
                String[] orderIds = data.GetStringArrayExtra("OrderIds");
                Toast.MakeText(this, orderIds[0] + " length: " + orderIds.Length, ToastLength.Long).Show();
            }
   
        }
    }
}
