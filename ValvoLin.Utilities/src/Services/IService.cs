/*
 * Service contract reporting online state; ServiceBase answers true unless overridden.
 */
namespace ValvoLin.Utilities.Services
{
	public interface IService
	{
		bool IsOnline { get; }
	}
}
