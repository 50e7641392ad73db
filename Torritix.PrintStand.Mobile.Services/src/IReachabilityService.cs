using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Serivce supposed to check whether we have access to remote services or not
	/// </summary>
	public interface IReachabilityService:IService
	{
		/// <summary>
		/// Whether the remote services can be reached, which differs from plain device
		/// connectivity.
		/// </summary>
		bool IsServiceReachable {get;}
		/// <summary>
		/// Telling carrier from WiFi lets callers refuse downloads over a carrier network.
		/// </summary>
		NetworkStatus GetNetworkStatus ();
	}
}
