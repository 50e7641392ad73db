/*
 * Registers an identifier with a user mode, or unregisters it, each either as a blocking call
 * returning a bool or as an awaitable task.
 */
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IMCMHanshakeService
	{
		bool Register (string registerId, string userMode);
		bool Unregister (string registerId);

		Task<bool> RegisterAsync (string registerId, string userMode);
		Task<bool> UnregisterAsync (string registerId);
	}
}
