/*
 * Gives access to the app settings and lets callers read or replace the TorritixConfiguration.
 */
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
    public interface IConfigurationService : IService
    {
        IAppSettings ApplicationSettings { get; }

        TorritixConfiguration GetConfig();

        void SaveConfig(TorritixConfiguration config);
    }
}
