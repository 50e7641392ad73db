/*
 * Sets up a self-contained service environment for tests. Each instance gets its own temporary
 * folder, points the global FactoryFacade at itself, and creates the database tables there. It
 * serves as its own configuration loader and device service with fixed values, and leaves the
 * other services for tests to assign. SignIn stores a signed-in user in a local users service.
 * Dispose clears the facade and deletes the folder, so overlapping instances also clear the facade
 * for each other.
 */
using System;
using System.IO;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Logers;

namespace Services.Tests
{
	/// <summary>
	/// The smallest service factory the services under test need: a temporary folder holding the
	/// database (with the tables start-up creates) and log, the configuration, and this device.
	/// Each test sets the services it uses.
	/// </summary>
	public sealed class TestFactory : IServiceFactory, IConfigLoader, IDeviceService, IDisposable
	{
		/// <summary>
		/// The GUID in "N" format gives each instance its own folder, so tests do not share a
		/// database or log file.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
		public readonly TorritixConfiguration Config = new TorritixConfiguration
		{
			ApplicationIdentifier = "printstand",
			Platform = PlatformType.Android,
			ClientVersion = "01.00.00",
			CDNUrl = "http://127.0.0.1/cdn",
			ResourceFormats = new ResourceFormatsSetting { PDFFormat = "/doc.pdf", ThumbFormat = "/thumbs/{0}.jpg" },
			ContentSyncIntervals = new ContentSyncIntervalsSetting(),
			Logging = new LoggingSettings { RequestsTracing = new RequestTracingSetting() }
		};

		public TestFactory(string serviceUrl = null)
		{
			Directory.CreateDirectory(Folder);
			ServiceUrl = serviceUrl;
			// The factory is passed for both of the first two arguments. Settings reached through
			// the explicit LoadConfig below come from the Config field.
			Configuration = new ConfigurationService(this, this, null);
			Loger = new JsonFileLoger(Path.Combine(Folder, "log.json"));
			// The facade is static, so it points at the most recently built factory until Dispose
			// sets it back to null.
			FactoryFacade.Factory = this;
			// The folder and the facade are already set here, so the tables are created in this
			// instance's database file.
			new AdministrationService(this, DatabasePath).EnsureDbTables();
		}

		TorritixConfiguration IConfigLoader.LoadConfig()
		{
			return Config;
		}

		public IStorageService Storage { get; set; }
		public IUsersService Users { get; set; }
		/// <summary>
		/// Device is always this factory, so DeviceId, PlatformType and IsOnline return the fixed
		/// values below.
		/// </summary>
		public IDeviceService Device { get { return this; } }
		public ICategoriesService Categories { get; set; }
		public IPublicationsService Publications { get; set; }
		public IIssuesService Issues { get; set; }
		public IContentDeliveryService CDN { get; set; }
		public IConfigurationService Configuration { get; set; }
		public IBookmarksService Bookmarks { get; set; }
		public IPurchaseService Purchases { get; set; }
		public IProductsService Products { get; set; }
		public IReachabilityService Reachability { get; set; }
		public INetworkStateListener NetworkStateListener { get; set; }
		public IStatisticsService Statistics { get; set; }
		public IVersionCheckService VersionCheck { get; set; }
		public IMCMHanshakeService Notifications { get; set; }
		public IApplicationLocale ApplicationLocale { get; set; }
		public IAppSharedPreferences SharedPreferences { get; set; }
		public ILoger Loger { get; set; }
		public IAdministrationService Administration { get; set; }
		public ITableOfContentsService TableOfContents { get; set; }
		public string CDNUrl { get { return Config.CDNUrl; } }
		public string ServiceUrl { get; set; }
		public string FilesDir { get; set; }
		public string DatabaseName { get { return "printstand.db"; } }
		public string DatabasePath { get { return Path.Combine(Folder, DatabaseName); } }
		public string StorageRootPath { get { return Folder; } }

		public void Bootstrap()
		{
		}

		public string DeviceId { get { return "device-1"; } }
		public PhoneIdentification PhoneIdentification { get { return new PhoneIdentification { Id = DeviceId, PlatformType = PlatformType }; } }
		public PlatformType PlatformType { get { return PlatformType.Android; } }
		public string PlatformVersionNumber { get { return "19"; } }
		public bool IsOnline { get { return true; } }

		/// <summary>
		/// Signs the user in on a local users service the way a server sign-in is copied to it.
		/// </summary>
		public UsersServiceLocal SignIn(string userId, string provider = "torritix")
		{
			// An existing local users service is reused, so a second sign-in writes to the same
			// service. Otherwise a new one is opened on this instance's database.
			var users = Users as UsersServiceLocal ?? new UsersServiceLocal(this, DatabasePath);
			// The "autologin" provider gets a token-only credential holding DeviceId ("device-1").
			// Any other provider gets the email and password from Credential.
			var credential = provider == "autologin" ? new UserCredential { AccessToken = DeviceId } : Credential(userId);
			users.SaveLoginActionFromMaster("token-" + userId, new User { Id = userId, Email = userId + "@example.com" }, credential, provider);
			Users = users;
			return users;
		}

		public static UserCredential Credential(string userId)
		{
			return new UserCredential { Email = userId + "@example.com", Password = "secret" };
		}

		public void Dispose()
		{
			FactoryFacade.Factory = null;
			try
			{
				// Deleting recursively also removes the database and log. An IOException is
				// swallowed so the test still finishes, but the folder may then remain in the temp
				// path.
				Directory.Delete(Folder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
