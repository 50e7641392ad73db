/*
 * Tracks the last reported reachability state and raises a change event only when a report differs
 * from it, keeping the old state as previous.
 */
using System;
using ValvoLin.Utilities.Services;
namespace ValvoLin.Utilities
{

	public class NetworkStateListener : INetworkStateListener
	{
		public event EventHandler<NetworkStateChangedEventArgs> OnNetworkStateChanged;

		private object stateLocker = new object();

		private ReachabilityState currentState;
		private ReachabilityState previousState;

		public NetworkStateListener(ReachabilityState initialState)
		{
		    lock (stateLocker)
              {currentState = initialState;}
		}

		public void NotifyNetworkStateChanged(IService sender, ReachabilityState changed)
		{
			lock (stateLocker)
				{
					// Example: reports A then A raise nothing; A then B raise one event with
					// previous A and current B. The event fires while the lock is still held.
					if (!changed.Equals(currentState))		
					{
						previousState = currentState;
						currentState = changed;

						if (OnNetworkStateChanged != null)		
						{
							OnNetworkStateChanged(this, new NetworkStateChangedEventArgs(previousState, currentState));
						}
					}

				}
			
		}
	}
	
}
