/*
 * Answers connectivity questions using Android's ConnectivityManager, which is fetched lazily and
 * then reused. GetNetworkStatus classifies the link as Wi-Fi, carrier data or not reachable,
 * checking Wi-Fi first. IsServiceReachable reports whether either link is up and turns Java
 * host-lookup and runtime exceptions into false.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Java.Net;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
    public class ReachabilityService : IReachabilityService
    {
        IServiceFactory factory;
        private ConnectivityManager connectivityManager;

        public ReachabilityService(IServiceFactory factory)
        {
            this.factory = factory;
        }

        #region Properties

        /// <summary>
        /// Fetched from the application context on first use and cached, so later reads return the
        /// same manager.
        /// </summary>
        public ConnectivityManager ConnectivityManager
        {
            get
            {
                if (connectivityManager == null)
                {
                    connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
                }

                return connectivityManager;
            }
        }

        #endregion

        #region IReachabilityService

        /// <summary>
        /// No host is contacted; the answer comes only from local link state. UnknownHostException
        /// and Java RuntimeException become false, while other exception types still propagate to
        /// the caller.
        /// </summary>
        public bool IsServiceReachable
        {
            get
            {
                try
                {
                    return IsConnectedToNetwork();
                }
                catch (UnknownHostException)
                {
                    return false;
                }
                catch (Java.Lang.RuntimeException)
                {
                    return false;
                }
            }
        }


        public bool IsOnline { get { return true; } }

        #endregion

        #region Methods

        /// <summary>
        /// Wi-Fi takes precedence when both links are up, so a phone on Wi-Fi with mobile data also
        /// active reports ReachableViaWiFiNetwork.
        /// </summary>
        public NetworkStatus GetNetworkStatus()
        {
            if (IsConnectedOnWifi())
            {
                return NetworkStatus.ReachableViaWiFiNetwork;
            }
            else if (IsConnectedOnCarrier())
            {
                return NetworkStatus.ReachableViaCarrierDataNetwork;
            }
            else
            {
                return NetworkStatus.NotReachable;
            }
        }

        /// <summary>
        /// Is the carrier data connection active?
        /// </summary>
        /// <returns><c>true</c>, if connected on carrier was ised, <c>false</c> otherwise.</returns>
        private bool IsConnectedOnCarrier()
        {
            NetworkInfo carrier = ConnectivityManager.GetNetworkInfo(ConnectivityType.Mobile);
            // The link counts only when the manager returns info for it, and that info is both
            // available and connected. A device without a mobile network type gets null here and
            // therefore false.
            return carrier != null && carrier.IsAvailable && carrier.IsConnected;
        }

        /// <summary>
        /// Is the WIFI connection active?
        /// </summary>
        /// <returns><c>true</c>, if on wifi was ised, <c>false</c> otherwise.</returns>
        private bool IsConnectedOnWifi()
        {
            NetworkInfo wifi = ConnectivityManager.GetNetworkInfo(ConnectivityType.Wifi);
            // Applies the same three-part test as the carrier check, for the Wi-Fi network type.
            return wifi != null && wifi.IsAvailable && wifi.IsConnected;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="ReachabilityService"/> connected to network.
        /// </summary>
        /// <value><c>true</c> if connected to network; otherwise, <c>false</c>.</value>
        private bool IsConnectedToNetwork()
        {
            // Checks carrier before Wi-Fi, the reverse of GetNetworkStatus; the result is
            // unaffected because either link is enough.
            return IsConnectedOnCarrier() || IsConnectedOnWifi();
        }

        #endregion
    }
}
