using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// Interface demands to remember last logged in user, to allow perfomr automatic login 
	/// in the application
	/// </summary>
	public interface IUsersAutoLoginEnabled: IUsersService
	{
		/// <summary>
		/// Returns the last login record, used to log that user in again automatically.
		/// </summary>
		LoginLogItem GetLastLoginUser ();
	}
}
