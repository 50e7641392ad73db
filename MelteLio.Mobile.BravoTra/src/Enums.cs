/*
 * Enumerates connection states and the two kinds of network connection.
 */
namespace MelteLio.Mobile.BravoTra
{
	public enum ConnectionStatus
	{
		Connected,
		Connecting,
		Disconnected
	};

	public enum NetworkConnectionType
	{
		Carrier,
		Wifi
	}
}
