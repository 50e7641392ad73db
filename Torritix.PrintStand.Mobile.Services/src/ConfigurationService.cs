/*
 * Serves the application configuration, loading it through the loader on first request and caching
 * it for the service's lifetime. Loading also applies the configuration's theme as the current
 * theme.
 */
using Torritix.PrintStand.Mobile.Domain.Themes;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Configuration service for Android devices
	/// </summary>
	public class ConfigurationService : IConfigurationService
	{
		private IStorageService storage;
		private IConfigLoader loader;
		private IAppSettings applicationSettings;
		private TorritixConfiguration config;
		private IServiceFactory factory;
		
		#region IConfigurationService implementation
		/// <summary>
		/// Reports online whatever the device's actual connection state.
		/// </summary>
		public bool IsOnline {
			get {
				return true;
			}
		}

		public IAppSettings ApplicationSettings
		{
			get
			{
				return applicationSettings;
			}
		}
		#endregion
		
		public ConfigurationService (IServiceFactory factory, IConfigLoader loader, IAppSettings applicationSettings)
		{
			this.factory = factory;
			this.loader = loader;
			this.applicationSettings = applicationSettings;
		}
		
		
		#region IConfigurationService implementation
		public TorritixConfiguration GetConfig ()
		{
			// The loader and the theme change run only while no configuration is cached, so later
			// calls return the stored object unchanged.
			if (config == null)
			{
				config = loader.LoadConfig();
				Theme.SetCurrentTheme (config.Theme);
			}
			
			return config;
		}

		public void SaveConfig (TorritixConfiguration config)
		{
			
		}
		#endregion
	}
}
