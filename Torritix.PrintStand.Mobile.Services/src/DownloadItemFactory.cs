/*
 * Holds one lazily created DownloadItemFactory, reached through Instance; the private constructor
 * stops other code from creating more, and the class has no other members.
 */
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
    public class DownloadItemFactory
    {
        static DownloadItemFactory factory;
        public static DownloadItemFactory Instance
        {
            get
            {
                if (factory == null)
                {
                    factory = new DownloadItemFactory();
                }
                return factory;
            }

        }
        DownloadItemFactory()
        {

        }
    }
}
