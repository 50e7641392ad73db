/*
 * Holds two fixed messages, one for an unreachable network and one for a download refused over a
 * carrier connection.
 */
using System;

namespace Torritix.PrintStand.Mobile.Services
{
	public static class ServiceStrings
	{
		public const String NETWORK_NOT_REACHABLE= "Network is not reachable!";
		public const String DOWNLOAD_USING_CARRIER_NOT_PERMITTED= "Cannot download using carrier!";
	}
}
