namespace Torritix.PrintStand.Mobile.Services {
    /// <summary>
    /// Supplies the app's TorritixConfiguration object.
    /// </summary>
    public interface IConfigLoader {
        Torritix.PrintStand.Mobile.Domain.TorritixConfiguration LoadConfig();
    }
}
