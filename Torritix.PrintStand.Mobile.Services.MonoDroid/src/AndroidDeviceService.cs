/*
 * Reports device facts to the domain layer: an identifier, the platform (Android), the SDK version
 * string, and whether a Wi-Fi or mobile data connection is up. The identifier is computed on first
 * read from the telephony device id, SIM serial and hardware serial, using the TelephonyManager
 * held by TorritixApp. It is then cached in a field for the life of this instance. Online state is
 * queried again on every read.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
    public class AndroidDeviceService : IDeviceService
    {
        #region Fields

        private TelephonyManager telManager;
        private string deviceId;

        #endregion

        #region Properties

        /// <summary>
        /// Builds a new object on each read, and the first read triggers the lazy DeviceId
        /// computation.
        /// </summary>
        public PhoneIdentification PhoneIdentification
        {
            get
            {
                return new PhoneIdentification()
                {
                    Id = DeviceId,
                    PlatformType = PlatformType
                };
            }
        }

        public bool IsOnline
        {
            get
            {
                return CheckConnected();
            }
        }

        public string DeviceId
        {
            get
            {
                // Concatenates whichever of the three values are non-null, so "123" + null + "ABC"
                // gives "123ABC". It stores the decimal string of that string's hash rather than
                // the raw values, and the result may be negative, such as "-12345". If the
                // concatenation is empty, a hash of a fresh Guid is used instead, so the id
                // differs between instances.
                if (deviceId == null)
                {
                    string id = string.Empty;

                    id += TorritixApp.TelManager.DeviceId == null ? string.Empty : TorritixApp.TelManager.DeviceId;
                    id += TorritixApp.TelManager.SimSerialNumber == null ? string.Empty : TorritixApp.TelManager.SimSerialNumber;
                    id += Build.Serial == null ? string.Empty : Build.Serial;

                    if (string.IsNullOrEmpty(id))
                    {
                        deviceId = Guid.NewGuid().GetHashCode().ToString();
                    }
                    else
                    {
                        deviceId = id.GetHashCode().ToString();
                    }
                }
                return deviceId;
            }
        }

     
        public PlatformType PlatformType
        {
            get
            {
                return PlatformType.Android;
            }
        }

        public string PlatformVersionNumber
        {
            get
            {
                return Build.VERSION.Sdk;
            }
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// Walks every network the ConnectivityManager lists and returns true when any entry whose
        /// type name is "WIFI" or "MOBILE" is connected. The names are matched without regard to
        /// case. Networks with any other type name do not count.
        /// </summary>
        private bool CheckConnected()
        {
            bool wiFiConnected = false;
            bool mobileConnected = false;
            ConnectivityManager connectivityManager = (ConnectivityManager)TorritixApp.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            NetworkInfo[] connections = connectivityManager.GetAllNetworkInfo();
            foreach (NetworkInfo connection in connections)
            {
                if (connection.TypeName.ToUpper().Equals("WIFI") && connection.IsConnected)
                {
                    wiFiConnected = true;
                }
                if (connection.TypeName.ToUpper().Equals("MOBILE") && connection.IsConnected)
                {
                    mobileConnected = true;
                }
            }
            return wiFiConnected || mobileConnected;
        }

        #endregion
    }
}
