/*
 * Implemented by services that expose an authorisation token.
 */
namespace Torritix.PrintStand.Mobile.Services
{
	public interface IAuthorisationEnabled
	{
		string AuthorisationToken { get; }
	}
}
