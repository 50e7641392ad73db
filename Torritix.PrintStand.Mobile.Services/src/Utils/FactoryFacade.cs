/*
 * Keeps one process-wide service factory and logger factory in static fields that any code can
 * read or replace; each getter returns the last value assigned, or null until one is set.
 */
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities.Logers;

namespace Torritix.PrintStand.Mobile.Services.Utils
{
    public static class FactoryFacade
    {
        static IServiceFactory _factory;
        static ILogerFactory _logerFactory;

        /// <summary>
        /// Assign this before constructing PurchaseServiceComposite, because its constructor reads
        /// DatabasePath through this property.
        /// </summary>
        public static IServiceFactory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                _factory = value;
            }
        }

        public static ILogerFactory LogerFactory
        {
            get
            {
                return _logerFactory;
            }
            set
            {
                _logerFactory = value;
            }
        }

    }
}
