/*
 * Talks to the remote user service over REST. Login, AutoLogin and Register each POST to an svc
 * endpoint and keep the returned string as AuthorisationToken. GetUser and LogoutUser then send
 * that token back as a cookie. GetUser caches the fetched User in a field until LogoutUser clears
 * it, and GetUserAsync runs the same call on a task. The three sign-in calls hand this class's
 * error and invalid events to ExecuteRest, while GetUser and logout catch exceptions themselves.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using System.Net;
using ValvoLin.Utilities.Logers;


using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Services.Utils;
namespace Torritix.PrintStand.Mobile.Services
{
    public class UsersService : ServiceBase, IUsersService
	{
		private string baseUrl;
		private IServiceFactory factory;
		private string authorisationToken;

		public string AuthorisationToken {
			get {
				return	authorisationToken;
			}
			protected set {
				authorisationToken = value;
			}
		}

		/// <summary>
		/// Cached result of GetUser; null makes the next GetUser ask the server again. Only
		/// LogoutUser resets it, since Login, AutoLogin and Register leave it alone.
		/// </summary>
		private User user;


		public UsersService (IServiceFactory factory,string baseUrl)
		{
			this.factory = factory;
			this.baseUrl = baseUrl;
        }

		public User GetUser ()
		{
			if (user== null) {
				var getUserRequest = new RestRequest (Method.POST);
				getUserRequest.Service = this;
				getUserRequest.Resource = "svc/user";
				// The session is identified to the server by sending the current token as a
				// cookie.
				getUserRequest.AddParameter ("mwr.sid", AuthorisationToken, ParameterType.Cookie);
				getUserRequest.RequestFormat = DataFormat.Json;
                // On success the user is cached. Any exception is swallowed and turned into a null
                // result, which leaves the cache empty so the next call retries.
                try
                {
                    user = PrintStandReponse<User>.ExecuteRest(getUserRequest, baseUrl, null, null, true);
                }
                catch (Exception ex)
                {

                    return null;
                }
			}
			return user;
		}

		public event PrintStandEventHandler OnInvalidLogin;

		public event PrintStandEventHandler OnInvalidRegister;

		public event PrintStandEventHandler OnInvalidAutoLogin;

		public event PrintStandEventHandler OnLoginError;

		public event PrintStandEventHandler OnRegisterError;

		public event PrintStandEventHandler OnAutoLoginError;

		public string Login (UserCredential credential, string provider)
		{
		
			var loginRequest = new RestRequest (Method.POST);
			loginRequest.Service = this;
			loginRequest.Resource = "svc/login/" + provider;
			loginRequest.RequestFormat = DataFormat.Json;
			// Credentials go under the field names c1 and c2, email first, then password.
			loginRequest.AddBody (new   {
				c1= credential.Email,
				c2 = credential.Password
			});

            string res = PrintStandReponse<string>.ExecuteRest(loginRequest, baseUrl, this.OnLoginError, this.OnInvalidLogin, false);
            // Every space in the returned token becomes '+' before it is stored and returned. A
            // null result stays null and clears the stored token.
            if (res != null)
                res = res.Replace(" ", "+");
           
			this.AuthorisationToken = res;

            return res;
		}

		public string AutoLogin (PhoneIdentification phoneId)
		{
			var autoLoginRequest = new RestRequest (Method.POST);
			autoLoginRequest.Service = this;
			autoLoginRequest.Resource = "svc/login/auto";
			autoLoginRequest.RequestFormat = DataFormat.Json;
			autoLoginRequest.AddBody (phoneId);

			// An existing token is sent as a cookie; without one, the request carries no session
			// cookie.
			if (AuthorisationToken != null) {
				autoLoginRequest.AddParameter ("mwr.sid", AuthorisationToken, ParameterType.Cookie);
			}

            // The result, null included, replaces the stored token.
            return AuthorisationToken = PrintStandReponse<string>.ExecuteRest(autoLoginRequest, baseUrl, OnAutoLoginError, OnInvalidAutoLogin, false);
		}

		public void SaveUser (User user)
		{
			throw new NotSupportedException ();
		}

		public string Register (User user, UserCredential credential, string provider)
		{
		
			var registerRequest = new RestRequest (Method.POST);
			registerRequest.Service = this;
			registerRequest.Resource = "svc/register/" + provider;
			registerRequest.RequestFormat = DataFormat.Json;
			// Gender is sent as the enum's ToString text; PreferedCategories is sent as it is.
			registerRequest.AddBody (new {
	
				firstName = user.FirstName,
				lastName = user.LastName,
				email = user.Email,
				password = credential.Password,
				gender = user.Gender.ToString(),
				preferedCategories =user.PreferedCategories
			});

           return AuthorisationToken = PrintStandReponse<string>.ExecuteRest(registerRequest, baseUrl, OnRegisterError, OnInvalidRegister, false);

		}


		public void LogoutUser(User u,bool fallbackToAutoLogin=true)
		{
            // Dropping the cache first makes the next GetUser fetch the user for whatever session
            // follows.
            user = null;
			if (fallbackToAutoLogin) {			
                    // The new auto-login token replaces the old one, and no logout request is sent
                    // on this path.
                    AuthorisationToken = AutoLogin ( new PhoneIdentification{ Id = factory.Device.DeviceId, PlatformType = factory.Device.PlatformType });			
			}
			else {
                   var logoutRequest = new RestRequest (Method.POST);
                    logoutRequest.Service = this;
                    logoutRequest.Resource = "svc/logout";
                
                    logoutRequest.AddParameter ("mwr.sid", AuthorisationToken, ParameterType.Cookie);

                try
                {
                    // The boolean result is not used. An exception is logged with the user's id
                    // instead of propagating.
                    var result = PrintStandReponse<bool>.ExecuteRest(logoutRequest, baseUrl, null, null, true);
                }
                catch (Exception ex)
                {

                    FactoryFacade.Factory.Loger.LogExceptionAsync("LOGOUT_ERROR", ex, new Dictionary<string, string> { {"CurrentUsedId",u.Id } });
                }
			}
		}

		#region AsyncDefaults
		
		public Task<Domain.User> GetUserAsync ()
		{
			// Runs the synchronous GetUser on a task-pool thread and shares the same cached user
			// field.
			return Task.Factory.StartNew (()=> {
				return GetUser ();
			});
		}

		#endregion
	}
}
