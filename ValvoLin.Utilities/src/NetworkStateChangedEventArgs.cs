using System;

namespace ValvoLin.Utilities
{
    /// <summary>
    /// Carries both reachability values of one transition, so a handler can react to the direction
    /// of the change.
    /// </summary>
    public class NetworkStateChangedEventArgs : EventArgs
    {
        public ReachabilityState PreviosState
        {
            get;
            private set;
        }

        public ReachabilityState CurrentState
        {
            get;
            private set;
        }

        public NetworkStateChangedEventArgs(ReachabilityState previos, ReachabilityState current)
        {
            PreviosState = previos;
            CurrentState = current;
        }
    }
}
