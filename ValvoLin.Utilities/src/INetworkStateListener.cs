/*
 * Contract for taking reachability reports from a service and raising an event when the state
 * changes.
 */
using System;
using ValvoLin.Utilities.Services;
using ValvoLin.Utilities;
namespace ValvoLin.Utilities
{
	public interface INetworkStateListener
	{
		event EventHandler<NetworkStateChangedEventArgs> OnNetworkStateChanged;

		void NotifyNetworkStateChanged(IService sender, ReachabilityState changed);
	}
}
