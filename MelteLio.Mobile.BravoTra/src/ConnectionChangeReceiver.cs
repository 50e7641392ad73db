/*
 * Maps the device's connectivity state onto the shared network state listener in ServiceFactory.
 * Every connectivity broadcast produces exactly one notification, computed fresh from
 * ConnectivityManager with no stored state.
 */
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
    /// Reacts to connectivity broadcasts: the listener is told Wifi while a network is connected,
    /// else not reachable.
    /// </summary>
    public class ConnectionChangeReceiver : BroadcastReceiver
    {
        #region implemented abstract members of BroadcastReceiver

        public override void OnReceive (Context context, Intent intent)
        {
            ConnectivityManager connectivity=((ConnectivityManager)context.GetSystemService(Context.ConnectivityService));
            NetworkInfo info = connectivity.ActiveNetworkInfo;
            NetworkInfo mobileInfo =  connectivity.GetNetworkInfo(ConnectivityType.Mobile);

            // ActiveNetworkInfo is null when there is no network, which counts as not connected.
            bool isConnected = info != null && info.IsConnected;
            bool isAvailable = mobileInfo != null && mobileInfo.IsAvailable;
            // Any connected active network, mobile included, is reported as Wifi. The sender
            // passed on is null.
            ServiceFactory.Instance.NetworkStateListener.NotifyNetworkStateChanged(null,isConnected ? ValvoLin.Utilities.ReachabilityState.Wifi : ValvoLin.Utilities.ReachabilityState.NOT_REACHABLE);
        }

        #endregion

    }
    
}
