/*
 * Adds recording of register and login actions received from a master source. Each action carries
 * a token, a user, credentials and a provider name.
 */
namespace Torritix.PrintStand.Mobile.Services
{
	public interface IUserServiceMasterDependend: IUsersService
	{
		void SaveRegisterActionFromMaster (string token, Domain.User user, Domain.UserCredential credentials, string provider);
		void SaveLoginActionFromMaster (string token, Domain.User user, Domain.UserCredential credentials, string provider);
	}
}
