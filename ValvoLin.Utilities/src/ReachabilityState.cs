namespace ValvoLin.Utilities
{
	/// <summary>
	/// How the device reaches the network; the names are shown to the user as they are.
	/// </summary>
	public enum ReachabilityState
	{
		NOT_REACHABLE = 0,
		REACHABLE_VIA_UNKNOWN_NETWORK_TYPE = 1,
		Wifi = 2
	}
}
