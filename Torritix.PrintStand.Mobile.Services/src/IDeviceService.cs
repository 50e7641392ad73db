/*
 * Reports the device id, the phone identification, the platform type and the platform version.
 */
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services {
    public interface IDeviceService: IService {
       
        string DeviceId { get; }
        PhoneIdentification PhoneIdentification { get; }

		PlatformType PlatformType { get; }
		string PlatformVersionNumber { get; }

    }
}
