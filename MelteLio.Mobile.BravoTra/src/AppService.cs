/*
 * A bare Android service; OnBind returns null, so a bind request gets no interface to talk to.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace MelteLio.Mobile.BravoTra
{
    public class AppService : Service
    {

        #region implemented abstract members of Service

        public override IBinder OnBind (Intent intent)
        {
            return null;
        }

        #endregion
    }
}
