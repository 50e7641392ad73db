/*
 * Supplies a support-library fragment base whose Factory property falls back to the shared
 * ServiceFactory.Instance the first time it is read, unless a derived class has already assigned
 * its own factory.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Widget;
using Torritix.PrintStand.Mobile.Services;

namespace MelteLio.Mobile.BravoTra
{
    public class BaseFragment : Android.Support.V4.App.Fragment, IFactoryEnabled
    {
        private IServiceFactory factory;
        public IServiceFactory Factory
        {
            get
            {
                if (factory == null)
                    factory = ServiceFactory.Instance;
                return factory;
            }
            protected set { factory = value; }
        }
    }
}
