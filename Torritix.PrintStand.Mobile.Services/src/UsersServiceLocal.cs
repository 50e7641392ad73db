/*
 * Keeps users and their login tokens in a local SQLite database. Each LoginLogItem row ties a
 * token to a user id, a provider and the credential fields it was found by. Login and AutoLogin
 * look such a row up, adopt its token and stamp the login time, and GetUser resolves the current
 * token to its User row. New token rows are inserted only through SaveRegisterActionFromMaster,
 * and LogoutUser deletes them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.SQLite;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	public class UsersServiceLocal : ServiceBase, IUserServiceMasterDependend,IUsersAutoLoginEnabled
	{
		private string authorisationToken;
	
		private IServiceFactory factory;
		private string dbPath;
		private SQLiteFluent db;

		#region ServiceBase Overrides
		public event PrintStandEventHandler OnInvalidLogin;
		public event PrintStandEventHandler OnInvalidRegister;
		public event PrintStandEventHandler OnInvalidAutoLogin;
		public event PrintStandEventHandler OnLoginError;
		public event PrintStandEventHandler OnRegisterError;
		public event PrintStandEventHandler OnAutoLoginError;

		public string AuthorisationToken {
			get {
				return	this.authorisationToken;
			}
			protected set {
				this.authorisationToken = value;
			}
		}
		#endregion

		public UsersServiceLocal(IServiceFactory factory,string dbPath)
		{
			this.factory = factory;
			this.dbPath = dbPath;
			// One SQLiteFluent is shared by most methods, and both tables are created before any
			// query runs.
			this.db = new SQLiteFluent(dbPath);

			this.db.OpenConnection ((conn) => {
				conn.CreateTable<User>();
				conn.CreateTable<LoginLogItem>();
			});
		}


		public User GetUser ()
		{
			if (this.AuthorisationToken == null) {
				throw new NotAuthorizedServiceException ("Must be Authenticated to Get the User");
			} else {
				try {
                    return this.db.Transaction<User> ((conn) => {
                        // The LoginLogItem fetched by the current token supplies the UserId used
                        // to load the User.
                        var tokenItem = conn.Get<LoginLogItem> (this.AuthorisationToken);
						var user = conn.Get<User> (tokenItem.UserId);

						if (user == null) {
							//This should not be possible except if data somehow wiped
							throw new ServiceException ("Cannot find user in sqllite");
						}

						return user;
					});

				} catch (Exception ex) {



					// The error is logged and then rethrown, so callers still see it.
					this.factory.Loger.LogException ("GET_USER",ex,true,null);

					throw ex; 
				}
			}
		}

		private bool Exists(string userId)
		{
			return this.db.OpenConnection<bool> ((conn) => {
				var foundUsers = conn.Query<User> ("select * from User where Id = ?", userId);

				return foundUsers.Count != 0;

			});
		}
		/// <summary>
		/// Upserts by Id: an existing row is updated, otherwise a new row is inserted, using two
		/// separate connections.
		/// </summary>
		public void SaveUser(User user)
		{
			var exists = this.Exists(user.Id);

			if (exists)
			{
				this.db.OpenConnection<int> ((conn) => conn.Update (user));
			}
			else
			{
				this.db.OpenConnection<int> ((conn) => conn.Insert (user));
			}


		}

		public void DeleteUser(User user)
		{



			this.db.OpenConnection<int> ((conn) => conn.Delete (user));
		}

		

		public string Login (UserCredential credential, string provider)
		{
			try {


				//Load AuthKey By Provider
				var loginToken = this.GetTokenFromDatabase (credential,provider);

				this.AuthorisationToken = loginToken.Token;

				if (this.AuthorisationToken != null) {
					//If it was found then update last login time
					this.UpdateLastLoginTime (loginToken);
				} else { 
					if (this.OnInvalidLogin != null) {
						this.OnInvalidLogin (new List<string> (){"Invalid Username or Password"}, "not-valid");
					}
				}

				return this.AuthorisationToken;

			} catch (Exception ex) {

				// Any failure clears the token, including an unknown provider string or a provider
				// with no lookup rule. The error event gets only the exception's message, and the
				// exception is rethrown only when no handler exists.
				this.AuthorisationToken = null;

				if (this.OnLoginError != null) {
					this.OnLoginError (new List<string> (){ ex.Message }, "error");;
				} else {
					throw ex;
				}


			}

			return null;
		}

		public string AutoLogin (PhoneIdentification phoneId)
		{
			try {

				// Auto-login reuses the token lookup, with the phone id as AccessToken under the
				// autologin provider.
				var credential = new UserCredential {
					AccessToken =  phoneId.Id,
					Email = null,
					Password = null,

				};

				string provider = AuthProviders.autologin.ToString ();
				var loginToken = this.GetTokenFromDatabase (credential,provider);

				this.AuthorisationToken = loginToken.Token;

				if (this.AuthorisationToken != null) {
					//If it was found then update last login time
					this.UpdateLastLoginTime (loginToken);

					return this.AuthorisationToken;
				} else { 
					if (this.OnInvalidAutoLogin != null) {
						this.OnInvalidAutoLogin (new List<string> (){"Autologin cannot be done offline for the first time"}, "not-valid");
					}
				}

			} catch (Exception ex) {
				

				if (this.OnAutoLoginError != null) {
					this.OnAutoLoginError (new List<string> (){ ex.Message }, "error");;
				} else {
					throw ex;
				}


			}

			// Returned for misses and handled errors; unlike Login, this catch does not reset
			// AuthorisationToken.
			return null;
		}
	
		public string Register (User user, UserCredential credential, string provider)
		{
			throw new NotSupportedException ("Registration is not supported on Local Storage");
			

		}

		#region AsychronousDefaults
		public Task<User> GetUserAsync ()
		{
			return Task.Factory.StartNew<User> (() => {
				return GetUser ();
			});
		}
		#endregion

		#region SyncFromMaster
		/// <summary>
		/// Mirrors a master login or registration. The user gets the provider and is upserted, and
		/// its earlier token records are replaced by one new record holding the given token and
		/// credential fields. That token then becomes current.
		/// </summary>
		public void SaveRegisterActionFromMaster (string token, User user, UserCredential credentials, string provider)
		{
			//Set Provider and Save User
			user.Provider = provider;
			this.SaveUser (user);

			this.SaveUserAuthorisationTokenRecord (new LoginLogItem {
				AccessToken = credentials.AccessToken,
				Email = credentials.Email,
				IsRememberCredential = false,
				LastLoginTime = DateTime.Now,
				Password = credentials.Password,
				Provider = provider,
				Token = token,
				UserId = user.Id

			});

			this.AuthorisationToken = token;
		}

		public void SaveLoginActionFromMaster(string token,User user,UserCredential credentials,string provider)
		{
			this.SaveRegisterActionFromMaster(token,user,credentials,provider);
		}

		private void UpdateLastLoginTime(LoginLogItem tokenRecord)
		{
			tokenRecord.LastLoginTime = DateTime.Now;
			// Writes through a separate SQLiteFluent on the same path rather than the shared db
			// field.
			new SQLiteFluent(dbPath).OpenConnection ((conn) => {
				conn.Update(tokenRecord);
			});

		}

		private void SaveUserAuthorisationTokenRecord (LoginLogItem tokenRecord)
		{
			// Deleting first keeps at most one token record per user.
			this.DeleteTokenRecordsForUser (tokenRecord.UserId);

			db.OpenConnection((conn) => {
				conn.Insert (tokenRecord);
			});
		}

		private void DeleteTokenRecordsForUser (string UserId)
		{
			db.OpenConnection ((conn) => {
				conn.Execute ("delete from LoginLogItem where UserId=?", UserId);
			});
		}
			
		private LoginLogItem GetTokenFromDatabase (UserCredential credential,string providerString)
		{
			// The string must name an AuthProviders member, matched case-sensitively, or
			// Enum.Parse throws.
			var provider = (AuthProviders)Enum.Parse (typeof(AuthProviders), providerString);
			LoginLogItem token = null;
			string query = null;
			object[] args = null;
			switch (provider) {
			case AuthProviders.facebook:
			case AuthProviders.autologin:
				//AccessToken used as key - phone id here is the access token
				 query = "select * from LoginLogItem where Provider=? and AccessToken=?";
				 args = new object[] { provider.ToString (), credential.AccessToken };
				break;
			case AuthProviders.torritix:
				 // Password logins match on email and password together; if several rows match,
				 // the first one returned wins.
				 query = "select * from LoginLogItem where Provider=? and Email=? and Password=?";
				 args = new object[] { provider.ToString (), credential.Email, credential.Password };
				break;

			default://Throw Exception
				throw new NotSupportedException ("This authorisation type is not yet supported");
				
			}

			return db.OpenConnection<LoginLogItem> ((conn) => {
				token = conn.Query<LoginLogItem> (query, args).FirstOrDefault ();

				if (token == null) {
					return new LoginLogItem ();
				}

				return token;
			});
		}


		#endregion
		#region LogoutAction
		public void LogoutUser (User u,bool fallbackToAutoLogin = true)
		{
			// Token rows are removed first, then the user is saved as logged out, so u must not be
			// null.
			this.DeleteTokenRecordsForUser (u.Id);
			this.AuthorisationToken = null;
			u.IsLogedIn = false;

			this.SaveUser (u);

			//Auto Local Login
			if (fallbackToAutoLogin)
				this.AutoLogin (new PhoneIdentification { Id = factory.Device.DeviceId,PlatformType = factory.Device.PlatformType });			
		}

		#endregion

		#region UsersAutoLoginEnabled
		public LoginLogItem GetLastLoginUser ()
		{

		 return this.db.OpenConnection<LoginLogItem> ((conn) => {
                // Skips autologin rows, so the result is the most recent explicit login, or null
                // when there is none.
                var logins = conn.Query<LoginLogItem>("select * from LoginLogItem where Provider <> 'autologin' order by LastLoginTime desc limit 1");

				if (logins.Count > 0) {
					return logins [0];
				} else {
					return null;
				}
			});
		}
		#endregion
	}
}
