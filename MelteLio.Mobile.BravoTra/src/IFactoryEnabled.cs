/*
 * Lets a type expose the service factory it works with.
 */
using Torritix.PrintStand.Mobile.Services;

namespace MelteLio.Mobile.BravoTra
{
	public interface IFactoryEnabled
	{
		IServiceFactory Factory { get;}
	}
}
