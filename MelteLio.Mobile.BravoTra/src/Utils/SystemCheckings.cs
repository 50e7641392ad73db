/*
 * Reports whether the device has a connected Wi-Fi or mobile network, reaching Android's
 * connectivity service through the Context given at construction.
 */
using Android.Content;
using System;
using Android.Content.Res;
using Java.Net;
using Android.Net;
using System.Net.NetworkInformation;

namespace MelteLio.Mobile.BravoTra.Utils
{
    public class SystemCheckings
    {
        Context context;
        /// <summary>
        /// SystemUtils
        /// </summary>
        public SystemCheckings(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Check if the device has internet connection
        /// </summary>
        /// <returns>if connected</returns>
        public bool CheckConnected()
        {
            bool wifi = false;
            bool mobile = false;

            ConnectivityManager cm = (ConnectivityManager)
            this.context.GetSystemService(Context.ConnectivityService);

            NetworkInfo[] netInfo = cm.GetAllNetworkInfo();

            foreach (NetworkInfo ni in netInfo)
            {
                // Type names are compared in upper case, so "wifi" and "WIFI" both match. Other
                // network types are ignored.
                if (ni.TypeName.ToUpper().Equals("WIFI") && ni.IsConnected)
                    wifi = true;
                if (ni.TypeName.ToUpper().Equals("MOBILE") && ni.IsConnected)
                    mobile = true;

            }

            // True if either flag is set; with no matching connected network both flags stay
            // false.
            return wifi ? true : mobile;
        }

    }
}
