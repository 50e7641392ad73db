/*
 * Marks an object that exposes a service factory, which gives it access to every service through
 * one property.
 */
namespace Torritix.PrintStand.Mobile.Services
{
	public interface IServiceFactoryEnabled
	{
		IServiceFactory Factory {get;}
	}
}
