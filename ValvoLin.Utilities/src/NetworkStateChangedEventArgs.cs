/*
 * Carries a reachability change as the state before and after it, both fixed by the constructor
 * and read-only to everyone else.
 */
using System;

namespace ValvoLin.Utilities
{
    public class NetworkStateChangedEventArgs : EventArgs
    {
        public ReachabilityState PreviousState
        {
            get;
            private set;
        }

        public ReachabilityState CurrentState
        {
            get;
            private set;
        }

        public NetworkStateChangedEventArgs(ReachabilityState previous, ReachabilityState current)
        {
            PreviousState = previous;
            CurrentState = current;
        }
    }
}
