using System;
using ValvoLin.Utilities.Services;
namespace ValvoLin.Utilities
{

	/// <summary>
	/// Turns repeated reachability reports into one event per actual change, keeping the last two
	/// distinct states.
	/// </summary>
	public class NetworkStateListener : INetworkStateListener
	{
		public event EventHandler<NetworkStateChangedEventArgs> OnNetworkStateChanged;

		private object stateLocker = new object();

		private ReachabilityState currentState;
		private ReachabilityState previosState;

		public NetworkStateListener(ReachabilityState initialState)
		{
		    lock (stateLocker)
              {currentState = initialState;}
		}

		public void NotifyNeworkStateChanged(IService sender, ReachabilityState changed)
		{
			NetworkStateChangedEventArgs args = null;
			lock (stateLocker)
				{
					// Reports equal to the current state are dropped, so listeners only hear about
					// real transitions.
					if (!changed.Equals(currentState))		
					{
						previosState = currentState;
						currentState = changed;

						args = new NetworkStateChangedEventArgs(previosState, currentState);
					}

				}
			// Raised after the state lock is released, so a handler may report back on this
			// listener from another thread.
			var handler = OnNetworkStateChanged;
			if (args != null && handler != null)
			{
				handler(this, args);
			}

		}
	}
	
}
