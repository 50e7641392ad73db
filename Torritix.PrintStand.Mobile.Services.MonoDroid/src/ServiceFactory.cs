/*
 * Builds the app's services on first request and caches them in fields, choosing remote-backed
 * composite or cached implementations versus purely local ones by connectivity and an offline-mode
 * setting. The constructor reads configuration for the database name, URLs and the issues update
 * interval. Network-sensitive properties go through ConstructByNetworkState on every access, which
 * replaces the cached instance when the required mode changes and often reuses the local part of
 * the previous composite. The other properties are created once and then reused. A static Instance
 * holds the process-wide factory, which SetInstance can replace, and Bootstrap touches a set of
 * properties to force their creation up front.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.OS;
using Android.Telephony;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.i18n;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Configuration;
using ValvoLin.Utilities.Logers;
using ValvoLin.Utilities.Network;
using ValvoLin.Utilities.Services;
using Environment = Android.OS.Environment;

namespace Torritix.PrintStand.Mobile.Services {
    public class ServiceFactory : IServiceFactory {
		protected IUsersService usersRepo;
		protected IStorageService storageRepo;
		protected IPublicationsService publicationsRepo;
		protected IProductsService productService;
		protected IDeviceService device;
		protected IContentDeliveryService cdn;
		protected ICategoriesService categoriesRepo;
		protected IIssuesService issuesRepo;
		protected IConfigurationService configRepo;
		protected IAppSettings applicationSettings;
		protected IReachabilityService reachabilityService;
		protected IBookmarksService bookmarksRepo;
		protected IPurchaseService purchaseService;
		protected IDownloadManager downloadManager = null;
		protected INetworkStateListener networkStateListener;
		protected IStatisticsService statistics;
		protected IVersionCheckService versionCheck;
		/// <summary>
		/// Loaded once in the constructor; Issues and Loger read configuration again through the
		/// Configuration service on each access.
		/// </summary>
		protected TorritixConfiguration Config;
		protected IApplicationLocale applicationLocale;
		protected IAdministrationService adminService;
		protected IAppSharedPreferences sharedPreferences;
		private string filesDir;
		private string databaseName;
		private string serviceUrl;
		private string cdnUrl;
        private string mcmServicesUrl; 
		/// <summary>
		/// Code of the logger class the cached loger was built for; it starts as null, so the first
		/// Loger access always builds one.
		/// </summary>
		private string currentLogerCode;
		private ILoger loger;
	    protected ITableOfContentsService tableOfContents;

	    public string StorageRootPath {
			get { return Environment.ExternalStorageDirectory.AbsolutePath; }
		}

	    public virtual string FilesDir {
			get { return filesDir; }
			set { filesDir = value; }
		}

	    public virtual string DatabaseName {
			get { return databaseName; }
			protected set { databaseName = value; }
		}

        public virtual string ServiceUrl {
			get { return serviceUrl; }
			private set { serviceUrl = value; }
		}

	    public virtual string CDNUrl {
			get { return cdnUrl; }
			protected set { cdnUrl = value; }
		}

	    public virtual string MCMServicesUrl
	    {
	        get { return mcmServicesUrl; }
	        protected set { mcmServicesUrl = value; }
	    }

        public virtual string DatabasePath {
			get {
				// Goes through Storage, so the first use of DatabasePath also creates the storage
				// service.
				return System.IO.Path.Combine(Storage.StorageRootPath, DatabaseName);
			}
		}

		/// <summary>
		/// 30 * 60 * 1000 = 1,800,000 ms, i.e. 30 minutes; the constructor may overwrite it from
		/// the issues service settings.
		/// </summary>
		protected Int64 issuesUpdateInterval = 30 * 60 * 1000;
		/// <summary>
		/// 1 * 24 * 60 * 60 * 1000 = 86,400,000 ms, i.e. one day.
		/// </summary>
		protected Int64 opensUpdateInterval = 1 * 24 * 60 * 60 * 1000;

		public ServiceFactory() {
			try {
				// This goes through the Configuration property, which also creates
				// ApplicationSettings. A configuration failure surfaces as
				// FactoryInitializationException, including to callers of Instance.
				Config = Configuration.GetConfig();
			} catch (T2SConfigurationException tce) {
				throw new FactoryInitializationException ("Cannot Initialize Factory", tce);
			}

			DatabaseName = Config.DatabaseName;

			ServiceUrl = Config.ServicesUrl;

			CDNUrl = Config.CDNUrl;

		    MCMServicesUrl = Config.Notifications.MCMServicesUrl;

			var issuesSettings = Config.Services.GetSetting(ServiceSettings.Code.ISSUES, ServiceSettings.Mode.REMOTE);
			// The current 30-minute value is passed as the fallback, and the result is cast to
			// Int64.
			issuesUpdateInterval =(Int64) issuesSettings.TryGetValue("UpdateInterval", issuesUpdateInterval);

		}

		public virtual IVersionCheckService VersionCheck {
			get {
				if (versionCheck == null) {
					versionCheck = new VersionCheckService(this);
				}
				return versionCheck;
			}
		}

		public virtual IUsersService Users {
			get {
				// Offline mode is ignored for this type (see ConstructByNetworkState), so only
				// device connectivity decides which implementation is returned.
				return ConstructByNetworkState<IUsersService, UsersServiceComposite, UsersServiceLocal>(target => {
					// When coming back online from a local service, that local instance is wrapped
					// and the last logged-in user is logged in again (with none, the device's guest
					// auto-login, as SplashScreen does), so the session survives the switch.
					if (target is UsersServiceLocal) {
					    var local = target as UsersServiceLocal;
					    var users = new UsersServiceComposite(new UsersService(this, ServiceUrl), local);
					    var lastLogin = users.GetLastLoginUser();
					    if (lastLogin != null) {
					        users.Login(lastLogin.ToUserCredential(), lastLogin.Provider);
					    } else {
					        users.AutoLogin(new PhoneIdentification { Id = Device.DeviceId, PlatformType = Device.PlatformType });
					    }
					    return users;
                    }
					// Reached when nothing local is cached yet (null or another type), so a fresh
					// local store is built on DatabasePath without logging anyone in.
					return new UsersServiceComposite(new UsersService(this, ServiceUrl), new UsersServiceLocal(this, DatabasePath));
				}, target => {
					// Going offline keeps the composite's first slave service instead of opening a
					// new local instance.
					if(target is UsersServiceComposite)
						return ((UsersServiceComposite)target).SlaveServices[0];
					return new UsersServiceLocal(this, DatabasePath);
				}, ref usersRepo);
			}
		}

		public virtual IStatisticsService Statistics {
			get {
				return ConstructByNetworkState<IStatisticsService, StatisticsWithLocalCache, StatisticsServiceLocal>(target=> {
					var statisticsServiceRemote = new StatisticsServiceRemote(this, this.ServiceUrl);
					var statisticsServiceLocal = new StatisticsServiceLocal(this, DatabasePath);
					// updateInterval is 1000 * 60 * 60 * 24 = 86,400,000 ms (one day). Going
					// offline always builds a new local service and does not reuse parts of the
					// cached wrapper.
					return new StatisticsWithLocalCache(this, DatabasePath, statisticsServiceRemote, statisticsServiceLocal, updateInterval:1000 * 60 * 60 * 24, networkState: true);
				}, target => {
					return new StatisticsServiceLocal(this, DatabasePath);
				}, ref statistics);
			}
		}

		public virtual ICategoriesService Categories
		{
		    get
		    {
		        return ConstructByNetworkState<ICategoriesService, CategoriesServiceComposite, CategoriesServiceLocal>(
		            target =>
		            {
		                return new CategoriesServiceComposite(
		                    new CategoriesService(ServiceUrl), new CategoriesServiceLocal(DatabasePath));
		            }, 
		            target =>
		            {
		                if (target is CategoriesServiceComposite)
		                    return ((CategoriesServiceComposite) target).SlaveServices[0];
		                return new CategoriesServiceLocal(DatabasePath);
		            },
		            ref categoriesRepo
                );
		    }
		}

		public virtual IPublicationsService Publications {
			get {
				return ConstructByNetworkState<IPublicationsService, PublicationsServiceComposite, PublicationsServiceLocal>(target => {
					// The remote part pulls in Storage, Users and CDN, so the first online access
					// can create those too and may trigger the Users login.
					return new PublicationsServiceComposite(this, new PublicationsServiceRemote(this.ServiceUrl, Storage, Users, CDN),
                                        new PublicationsServiceLocal(DatabasePath));
				}, target => {
					if(target is PublicationsServiceComposite)
						return ((PublicationsServiceComposite)target).SlaveServices[0];
					return new PublicationsServiceLocal(DatabasePath);
				}, ref publicationsRepo);
			}
		}

		public virtual IProductsService Products {
			get {
				return ConstructByNetworkState<IProductsService, ProductsServiceWithLocalCache, ProductsServiceLocal>(target => {
					return new ProductsServiceWithLocalCache(this, new ProductsService(this),new ProductsServiceLocal(this));
				}, target => {
					if (target is ProductsServiceWithLocalCache)
						return ((ProductsServiceWithLocalCache)target).Local;
					return new ProductsServiceLocal(this);
				},ref productService);
			}
		}

		public virtual IIssuesService Issues {
			get {
				// Read from configuration on every access, even when the cached instance is
				// returned unchanged; it only takes effect when a new online wrapper is built.
				long interval = Configuration.GetConfig().ContentSyncIntervals.IssuesForPublication;
                return ConstructByNetworkState<IIssuesService, IssuesServiceWithLocalCache, IssuesServiceLocal>(target => {
					var remoteInstance = new IssuesService(ServiceUrl, Users, CDN);
					// These use the static Instance rather than this, so after SetInstance they
					// receive the replacement factory.
					var localInstance = new IssuesServiceLocal(Instance, DatabasePath);
					return new IssuesServiceWithLocalCache(Instance, DatabasePath, localInstance, remoteInstance, updateInterval: interval);
				}, target => {
					if(target is IssuesServiceWithLocalCache)
						return ((IssuesServiceWithLocalCache)target).Local;
					return new IssuesServiceLocal(Instance, DatabasePath);
				},ref issuesRepo);				

			}
		}

		public virtual IBookmarksService Bookmarks {
			get {
				return ConstructByNetworkState<IBookmarksService, BookmarksServiceWithLocalCache, BookmarksServiceLocal>(target => {
					// Going offline always builds a new local instance rather than reusing the
					// wrapper's local part.
					return new BookmarksServiceWithLocalCache (this, DatabasePath, new BookmarksService (this, this.ServiceUrl), new BookmarksServiceLocal (this, DatabasePath));
				}, target => {
                    return new BookmarksServiceLocal(this, this.DatabasePath);
				},ref bookmarksRepo);				

			}
		}

	    public ITableOfContentsService TableOfContents
	    {
	        get
	        {
                return ConstructByNetworkState<ITableOfContentsService, TableOfContentsServiceWithLocalCache, TableOfContentsServiceLocal>
	                (
	                    target => new TableOfContentsServiceWithLocalCache(this, new TableOfContentsService(ServiceUrl, Users), new TableOfContentsServiceLocal(this, DatabasePath), this.Loger), 
                        target =>
	                    {
	                        if (target is TableOfContentsServiceWithLocalCache)
	                            return ((TableOfContentsServiceWithLocalCache) target).Local;
	                        return new TableOfContentsServiceLocal(this, DatabasePath);
	                    }, 
                    ref tableOfContents
	                );
	        }
	    }

        public virtual IStorageService Storage {
			get {
                // The security flag only picks which storage class is built. Once storageRepo is
                // set, the cached instance is returned from either branch, so later changes to the
                // flag have no effect.
                if (Config.Security.DataObfuscationEnabled) {
                    return storageRepo ?? 
                    (storageRepo = new FSObfuscatedStorageService(Environment.ExternalStorageDirectory.AbsolutePath,
                        System.IO.Path.GetTempPath(),
                        new AndroidFileSystemAttributesSetter())
                    );
                }
                return storageRepo ?? 
                    (storageRepo = new FSStorageService(Environment.ExternalStorageDirectory.AbsolutePath,
                        System.IO.Path.GetTempPath(),
                        new AndroidFileSystemAttributesSetter())
                    );								
			}
		}

		public virtual IDeviceService Device {
			get {
				return device ?? (device = new AndroidDeviceService());
			}
		}

		public virtual IAppSettings ApplicationSettings {
			get {
				return applicationSettings ?? (applicationSettings = new ApplicationSettingsService());
			}
		}

		public virtual IReachabilityService Reachability {
			get {
				return reachabilityService ?? (reachabilityService = new ReachabilityService(this));
			}
		}

		public virtual IDownloadManager DownloadManager {
			get {
				// Created once; the same instance is handed to CDN.
				return downloadManager ?? (downloadManager = new DownloadManagerMultiThread (1, true));
			}
		}

		public virtual IContentDeliveryService CDN {
			get {
				if (cdn == null) {
					// Storage and DownloadManager are resolved first so CDN receives the same
					// cached instances held by this factory.
					var storage = Storage;

					var downloadManager = DownloadManager;

					cdn = new ContentDeliveryService (this, CDNUrl, storage, ApplicationSettings, Reachability, downloadManager);

				}
				return cdn;
			}
		}

		public virtual IConfigurationService Configuration {
			get {
				// The path to config.json under external storage is computed on each access but
				// used only when the service is first created.
				var remoteConfigPath = System.IO.Path.Combine (StorageRootPath, "config.json");
				return configRepo ?? (configRepo = new ConfigurationService (this, new ConfigLoader (remoteConfigPath), ApplicationSettings));
			}
		}

		public IPurchaseService Purchases {
			get {
				// Cached once and not switched by network state, unlike the services above.
				return purchaseService ?? (purchaseService = new PurchaseServiceComposite(new MWPurchaseService(this, ServiceUrl), new AndroidPurchaseService(this)));
			}
		}
			
		public IApplicationLocale ApplicationLocale {
			get {
				return applicationLocale ?? (applicationLocale = new ApplicationLocale(this));
			}
		}

		public IMCMHanshakeService Notifications
		{
		    get
		    {
		        // Not cached: every access creates a new handshake service against MCMServicesUrl.
		        return new MCMHanshakeService(this, MCMServicesUrl);
		    }
		}

	    public IAppSharedPreferences SharedPreferences {
			get {
				return sharedPreferences ?? (sharedPreferences = new AppSharedPreferences());
			}
		}

		public ILoger Loger {
			get {
				// Re-read on every access; a new logger is built only when the configured code
				// differs from currentLogerCode.
				var classInfo =  this.Configuration.GetConfig().Logging.LogerClass;
				if (this.currentLogerCode != classInfo.Code) {
					var methodParams = new List<MethodParameterSetting>();
					this.currentLogerCode = classInfo.Code;
					// Only the "jsonfile" logger receives a parameter; any other code is created
					// with an empty parameter array.
					if (this.currentLogerCode == "jsonfile")
					{
                        //Test if default value exists or not. If it does not default will be added
					    var fileNameParameter = new MethodParameterSetting
					    {
					        DefaultValue = "logging.log",
					        Name = "fileName",
					        Type = typeof (string).ToString(),
					        Value = "logging.log"
					    };
                        if (classInfo.Parameters.Count > 0)
					    {
                            // A configured first parameter replaces the default, and its Value is
                            // then rewritten on that same object.
                            fileNameParameter = classInfo.Parameters[0];
					    }
                        // For example, with a storage root of /storage/x, "logging.log" becomes
                        // "/storage/x/logging.log". Combining again with an already absolute value
                        // leaves the value unchanged.
                        fileNameParameter.Value = System.IO.Path.Combine(Storage.StorageRootPath, fileNameParameter.Value);
                        methodParams.Add(fileNameParameter);
					}
					this.loger = LogerFactory.Instance.CreateLoger(classInfo.Code, methodParams.ToArray());
				}
				return this.loger;
			}
		}

		public INetworkStateListener NetworkStateListener {
			get {
				if (networkStateListener == null) {
					// Connectivity is sampled only when the listener is first created. The network
					// type is unknown because only an online/offline flag is available.
					ReachabilityState reachability = Device.IsOnline ?
						ReachabilityState.REACHABLE_VIA_UNKNOWN_NETWORK_TYPE :
						ReachabilityState.NOT_REACHABLE;
					networkStateListener = new NetworkStateListener (reachability);
				}
				return networkStateListener;
			}
		}

		public IAdministrationService Administration {
			get {
				return adminService ?? (adminService = new AdministrationService (this, DatabasePath));
			}
		}

		protected static IServiceFactory instance;

		public static IServiceFactory Instance {
			get {
				// Created on first access. SetInstance can replace it, and the field is protected
				// static so subclasses can also set it.
				if (instance == null) {
					instance = new ServiceFactory ();
				}
				return instance;
			}
		}


		public void Bootstrap() {
			// Each property is read only for its creation side effects; the local variables are
			// discarded. Users comes first, so when online it may log in before the other services
			// are built.
			IService service = Users;
			service = Configuration;
			service = Device;
			service = Statistics;
			service = Categories;
			service = Publications;
			service = Issues;
			service = Bookmarks;
			service = Statistics;
			service = Storage;
			service = Purchases;
			var settings = ApplicationSettings;
			service = null;
			settings = null;
		}

        /// <summary>
        /// When service is Online constructs target with the online constructor or just pass the instance if it's the same as the expected
        /// When service is Offline the service is constructed with the offline constructor or just left as is when the constructed service type
        /// is compatible with the offline service.
        /// </summary>
        /// <typeparam name="T">Target type</typeparam>
        /// <typeparam name="Online">Online version of the target type</typeparam>
        /// <typeparam name="Offline">Offline version of the target type</typeparam>
        /// <param name="onlineMode">Onlien constructor delegate</param>
        /// <param name="offlineMode">Offline constructor delegate</param>
        /// <param name="target">Reference to the target to construct or leave as it is when already constructed with the correct service</param>
        /// <returns>The target service constructed with the correct service type</returns>
		private T ConstructByNetworkState<T, Online, Offline>(Func<T,T> onlineMode, Func<T,T> offlineMode, ref T target) where T : IService {
            // With offline mode set, every service type except IUsersService is forced to its
            // local implementation regardless of connectivity.
            var offlineModeApplies = this.ApplicationSettings.OfflineMode && !typeof(T).Equals(typeof (IUsersService));
            if ((!offlineModeApplies) && Device.IsOnline)
            {
				// If the cached instance already has the required type, it is returned unchanged.
				// Otherwise the delegate receives the current instance, which may be null or the
				// other mode's object, so it can reuse parts, and the result is written back to
				// the caller's field through ref. For example, with a cached
				// PublicationsServiceLocal and the device online, a composite is built and stored
				// in publicationsRepo.
				if (!(target is Online)) {
					target = onlineMode(target);
				}
				return target;
			} else {
				// Offline branch mirrors the online one: the cached instance is kept if it is
				// already of the offline type, otherwise offlineMode builds one.
				if (!(target is Offline)) {
					target = offlineMode(target);}
				return target;
			}
		}

		public static void SetInstance(IServiceFactory factoryInstance) {
			// Replaces the factory returned by Instance, including for the services that pass
			// Instance to their constructors.
			ServiceFactory.instance = factoryInstance;
		}

	}
}
