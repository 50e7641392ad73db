/*
 * Handles sign-in for the app. It logs a user in with credentials and a provider, logs in
 * automatically from a phone identification, or registers a new user; each of these calls returns
 * a string. It also exposes the authorisation token and reads or saves the current user. Failures
 * are reported through events.
 */
using System;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
    public interface IUsersService : IService
    {
		#region Delegates

		#region elements
		/// <summary>
		/// The events come in three pairs, one per flow (login, register, auto-login): an Invalid
		/// event and an Error event for each.
		/// </summary>
		event PrintStandEventHandler OnInvalidLogin;
		event PrintStandEventHandler OnInvalidRegister;
		event PrintStandEventHandler OnInvalidAutoLogin;

		event PrintStandEventHandler OnLoginError;
		event PrintStandEventHandler OnRegisterError;
		event PrintStandEventHandler OnAutoLoginError;
		#endregion

		#endregion

		string AuthorisationToken {get;}
		User GetUser ();
		void SaveUser (User user);

		Task<User> GetUserAsync ();

		#region Login and register
		string Login (UserCredential credential, String provider);

		string AutoLogin (PhoneIdentification phoneId);

		string Register (User user, UserCredential credential, string provider);
		#endregion

		/// <summary>
		/// fallbackToAutoLogin defaults to true, so a plain logout call passes true unless the
		/// caller says otherwise.
		/// </summary>
		void LogoutUser (User u, bool fallbackToAutoLogin = true);
	}
}
