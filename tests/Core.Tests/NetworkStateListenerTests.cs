using System.Collections.Generic;
using System.Threading;
using ValvoLin.Utilities;
using Xunit;

namespace Core.Tests
{
	public class NetworkStateListenerTests
	{
		[Fact]
		public void OnlyRealChangesAreRaisedAndAHandlerMayReportBackFromAnotherThread()
		{
			INetworkStateListener listener = new NetworkStateListener(ReachabilityState.REACHABLE_VIA_UNKNOWN_NETWORK_TYPE);
			var changes = new List<NetworkStateChangedEventArgs>();
			listener.OnNetworkStateChanged += (s, e) =>
			{
				changes.Add(e);
				if (e.CurrentState == ReachabilityState.NOT_REACHABLE)
				{
					// A handler that waits for another thread reporting to the same listener.
					var reporter = new Thread(() => listener.NotifyNeworkStateChanged(null, ReachabilityState.Wifi));
					reporter.Start();
					Assert.True(reporter.Join(5000), "the report from another thread was blocked");
				}
			};

			listener.NotifyNeworkStateChanged(null, ReachabilityState.REACHABLE_VIA_UNKNOWN_NETWORK_TYPE);
			Assert.Empty(changes);

			listener.NotifyNeworkStateChanged(null, ReachabilityState.NOT_REACHABLE);
			listener.NotifyNeworkStateChanged(null, ReachabilityState.Wifi);

			Assert.Equal(2, changes.Count);
			Assert.Equal(ReachabilityState.REACHABLE_VIA_UNKNOWN_NETWORK_TYPE, changes[0].PreviosState);
			Assert.Equal(ReachabilityState.NOT_REACHABLE, changes[0].CurrentState);
			Assert.Equal(ReachabilityState.NOT_REACHABLE, changes[1].PreviosState);
			Assert.Equal(ReachabilityState.Wifi, changes[1].CurrentState);
		}
	}
}
