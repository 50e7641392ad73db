using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Publications store that can also be written, such as the local cache the composite syncs into.
	/// </summary>
	public interface IPublicationsServiceEditEnabled : IPublicationsService, IEditEnabled<Publication>
	{
	}
}
