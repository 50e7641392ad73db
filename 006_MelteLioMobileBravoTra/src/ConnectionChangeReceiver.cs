using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile;
using Torritix.PrintStand.Mobile.Services;


namespace MelteLio.Mobile.BravoTra
{
    /// <summary>
    /// Reacts to connectivity broadcasts. isConnected and isAvailable are computed, but the
    /// listener is always told the state is Wifi.
    /// </summary>
    public class ConnectionChangeReceiver : BroadcastReceiver
    {
        #region implemented abstract members of BroadcastReceiver

        public override void OnReceive (Context context, Intent intent)
        {
            ConnectivityManager conectivity=((ConnectivityManager)context.GetSystemService(Context.ConnectivityService));
            NetworkInfo info = conectivity.ActiveNetworkInfo;
            NetworkInfo mobileInfo =  conectivity.GetNetworkInfo(ConnectivityType.Mobile);

            bool isConnected = info != null && info.IsConnected;
            bool isAvailable = mobileInfo != null && mobileInfo.IsAvailable;
            ServiceFactory.Instance.NetworkStateListener.NotifyNeworkStateChanged(null,ValvoLin.Utilities.ReachabilityState.Wifi);
        }

        #endregion

    }
    
}
