/*
 * Gathers every application service, together with the URLs and storage paths they use, behind
 * read-only properties on one object. Code that holds a factory reaches storage, users, purchases,
 * logging and the other services through it instead of creating them itself. Bootstrap is the only
 * method declared here.
 */
using System;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Logers;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IServiceFactory
	{
		#region Properties

		IStorageService Storage {get;}
		IUsersService Users {get;}
		IDeviceService Device {get;}
		ICategoriesService Categories {get;}
		IPublicationsService Publications {get;}
		IIssuesService Issues {get;}
		IContentDeliveryService CDN {get;}
		IConfigurationService Configuration {get;}
		IBookmarksService Bookmarks{ get;}
		IPurchaseService Purchases { get;}
		IProductsService Products { get; }
		IReachabilityService Reachability { get; }
		INetworkStateListener NetworkStateListener { get; }
		IStatisticsService Statistics { get; }
		IVersionCheckService VersionCheck { get; }
		/// <summary>
		/// The notification entry point is typed as the registration handshake service.
		/// </summary>
		IMCMHanshakeService Notifications { get; }
		IApplicationLocale ApplicationLocale { get; }
		IAppSharedPreferences SharedPreferences { get; }
		ILoger Loger { get; }
		IAdministrationService Administration { get; }
		ITableOfContentsService TableOfContents { get; }

		String CDNUrl { get;}
		String ServiceUrl { get;}
		/// <summary>
		/// Unlike every other member here, this path also has a setter, so the files location can
		/// be assigned on an existing factory.
		/// </summary>
		String FilesDir { get; set;}
		String DatabaseName {get;}
		String DatabasePath {get;}
		String StorageRootPath {get;}
		#endregion

		void Bootstrap ();
	}
}
