/*
 * Fronts one master users service and a list of slave services, and picks which one answers each
 * call. Logins and registrations go to the master first. When the master returns a token, slaves
 * are brought in line through SyncAuthenticationIfSet. When a login or auto-login returns none,
 * the first slave is asked instead, and loggedInWithSlave routes later GetUser and
 * AuthorisationToken reads to it. Only the master's events are relayed, and sync failures are
 * wrapped in ServiceSyncException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Logers;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace Torritix.PrintStand.Mobile.Services
{
	public class UsersServiceComposite : CompositeServiceBase<IUsersService>,IUsersAutoLoginEnabled
	{
		/// <summary>
		/// Set to true when Login or AutoLogin fell back to the first slave. Only those two methods
		/// change it, so Register keeps the previous value.
		/// </summary>
		private bool loggedInWithSlave = false;
		#region Events
		public event PrintStandEventHandler OnInvalidLogin;
		public event PrintStandEventHandler OnInvalidRegister;
		public event PrintStandEventHandler OnInvalidAutoLogin;
		public event PrintStandEventHandler OnLoginError;
		public event PrintStandEventHandler OnRegisterError;
		public event PrintStandEventHandler OnAutoLoginError;

		#endregion
		#region Override Properties
		public string AuthorisationToken {
			get {
				if (this.loggedInWithSlave) {
					// This path needs at least one slave whenever the flag is set.
					return this.SlaveServices [0].AuthorisationToken;
				}

				return this.MasterService.AuthorisationToken;
			}
		}

		#endregion

		

		public UsersServiceComposite (IUsersService master) :base(master)
		{
			// Only the master's events are subscribed, so slave events never reach subscribers of
			// this class.
			this.InitializeHandlers (master);
		}
		public UsersServiceComposite (IUsersService master, params IUsersService[] slaves) :base(master, slaves)
		{
			this.InitializeHandlers (master);
		}

		private void InitializeHandlers (IUsersService master)
		{
			master.OnInvalidLogin += new PrintStandEventHandler (master_OnInvalidLogin);
			master.OnLoginError += new PrintStandEventHandler (master_OnLoginError);

			master.OnInvalidAutoLogin += new PrintStandEventHandler (master_OnInvalidAutoLogin);

			master.OnInvalidRegister += new PrintStandEventHandler (master_OnInvalidRegister);
			master.OnRegisterError += new PrintStandEventHandler (master_OnRegisterError);

			master.OnAutoLoginError += new PrintStandEventHandler (master_OnAutoLoginError);
		}


		#region Events Handling

		/// <summary>
		/// Each of these handlers re-raises the master's event unchanged and does nothing when no
		/// one is subscribed.
		/// </summary>
		private void master_OnAutoLoginError (List<string> messages, string status)
		{
			if (this.OnAutoLoginError != null) {
				this.OnAutoLoginError (messages, status);
			}
		}
		private void master_OnRegisterError (List<string> messages, string status)
		{
			if (this.OnRegisterError != null) {
				this.OnRegisterError (messages, status);
			}
		}

		private void master_OnInvalidRegister (List<string> messages, string status)
		{
			if (this.OnInvalidRegister != null) {
				this.OnInvalidRegister (messages, status);
			}
		}


		private void master_OnInvalidAutoLogin (List<string> messages, string status)
		{
			if (this.OnInvalidAutoLogin != null) {
				this.OnInvalidAutoLogin (messages, status);
			}
		}

		private void master_OnLoginError (List<string> messages, string status)
		{
			if (this.OnLoginError != null) {
				this.OnLoginError (messages, status);
			}
		}

		private void master_OnInvalidLogin (List<string> messages, string status)
		{
			if (this.OnInvalidLogin != null) {
				this.OnInvalidLogin (messages, status);
			}
		}
		#endregion
		#region Operations
		public Domain.User GetUser ()
		{
			if (this.loggedInWithSlave) {
				return this.SlaveServices [0].GetUser ();
			}

			return this.MasterService.GetUser ();
		}

		public Task<Domain.User> GetUserAsync ()
		{
			return Task.Factory.StartNew (() => {
				return GetUser ();
			});
		}

		public string Login (UserCredential credential, string provider)
		{
			//0. Check if User Is Already Logged In
			if (this.AuthorisationToken != null) {
				// GetUser can return null here, and LogoutUser then does nothing, so the old
				// session may stay as it was.
				this.LogoutUser (GetUser (), false);
			}

            //1. Make login on master
			string authToken = this.MasterService.Login (credential, provider);
				
			// A null token from the master counts as a failed login and triggers the slave
			// fallback.
			if (authToken != null) {
				//3. Check if there is something to update
				this.loggedInWithSlave = false;
				// The flag is cleared before syncing so reads go to the master again. Slaves that
				// are not master-dependent repeat the same login themselves.
				this.SyncAuthenticationIfSet (authToken, credential, provider, (IUsersService svc) => {
					svc.Login (credential, provider);
				});
							
			} else {
				//Else Login With the Slaves                 
				this.loggedInWithSlave = true;
				// The slave's token, possibly null, becomes the result.
				authToken = this.SlaveServices [0].Login (credential, provider);
			}

			return authToken;
		}

		public string AutoLogin (PhoneIdentification phoneId)
		{
			//0. Check if User Is Already Logged In
			if (this.AuthorisationToken != null) {
				var currentUser = this.GetUser ();
				if (currentUser != null) {
					this.LogoutUser (currentUser, false);
				}
			}

			//1. Make login on master
			string authToken = this.MasterService.AutoLogin (phoneId);

			if (authToken != null) {

				//2. Check if there is something to update
				this.loggedInWithSlave = false;
                // The phone id is passed as AccessToken under the autologin provider, the same
                // pair UsersServiceLocal searches by for auto-login records.
                this.SyncAuthenticationIfSet(authToken, new UserCredential { AccessToken = phoneId.Id, Email = null, Password = null }, AuthProviders.autologin.ToString(), (IUsersService svc) => {
                                svc.AutoLogin (phoneId);
					});
			} else {
				//Else Login With the Slaves     
                //Try to login with the same phone id on slaves
                //Since there is a cache system this does not affect the performance this much
				this.loggedInWithSlave = true;
				authToken = this.SlaveServices [0].AutoLogin (phoneId);
			}



			return authToken;
		}



		public string Register (User user, UserCredential credential, string provider)
		{
			//0. Check if User Is Already Logged In
			if (this.AuthorisationToken != null) {
				var currentUser = this.GetUser ();
				if (currentUser != null) {
					this.LogoutUser (currentUser, false);
				}
			}

			//1. Regiser on master
			string authToken = this.MasterService.Register (user, credential, provider);

			// Registration has no slave fallback and leaves loggedInWithSlave unchanged; a null
			// token is simply returned.
			if (authToken != null) {
				//2. Check if there is something to update
				this.SyncAuthenticationIfSet (authToken, credential, provider, (IUsersService svc) => {
					svc.Register (user, credential, provider);
				});
			}

			return authToken;
		}

		public void LogoutUser (User u,bool fallbackToAutoLogin = true)
		{
			// A null user makes logout a no-op, including any auto-login fallback.
			if (u != null) {
				u.IsLogedIn = false;
				// Slaves are logged out before the master, each with the same fallback setting. An
				// exception from any of them stops the rest.
				foreach (var svc in this.SlaveServices) {
					svc.LogoutUser (u,fallbackToAutoLogin);
				}

				this.MasterService.LogoutUser (u,fallbackToAutoLogin);
			}
		}

        public void SaveUser(User user)
        {
            // The master is written first; if it throws, no slave is touched.
            this.MasterService.SaveUser(user);

            foreach (var svc in this.SlaveServices)
            {
                using (var context = new ServiceSyncContext(MasterService, svc))
                {
                    try
                    {
                        svc.SaveUser(user);
                    }
                    catch (Exception ex)
                    {

                        // The first failing slave aborts the loop with its sync context attached,
                        // and slaves saved earlier keep the change.
                        throw new ServiceSyncException(context, "Sync Error", ex);
                    }
                }

            }
        }
		#endregion

		#region Syncing
		/// <summary>
		/// Acts only when the master now reports a user and SyncMasterWithSlaves is on.
		/// Master-dependent slaves receive the token, user, credential and provider to store
		/// directly, while other slaves replay the operation through independentSync.
		/// </summary>
		private void SyncAuthenticationIfSet (string token, UserCredential credential, string provider, Action<IUsersService> independentSync)
		{
			//if login was sucessfull (userid is Set)
			var user = this.MasterService.GetUser ();
			if (user != null) {
			  
				if (this.SyncMasterWithSlaves) {
					foreach (var svc in this.SlaveServices) {
						using (var context = new ServiceSyncContext(MasterService, svc)) {

							try {
								if (svc is IUserServiceMasterDependend) {
									var masterDependent =  svc  as IUserServiceMasterDependend;
									masterDependent.SaveLoginActionFromMaster (token, user, credential, provider);
								} else {
									independentSync (svc);
								}
							
							} catch (Exception ex) {
								// The first failing slave stops the sync of all remaining ones.
								throw new ServiceSyncException(context, "Sync Error", ex);


							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies the user to every slave when syncing is on. A null user throws instead of being
		/// skipped.
		/// </summary>
		private void SyncUserIfSet (User user)
		{
			if (user!= null) {
				if (this.SyncMasterWithSlaves) {
					foreach (var svc in this.SlaveServices) {

						using (var context = new ServiceSyncContext(MasterService, svc)) {

							try {
								svc.SaveUser (user);

							} catch (Exception ex) {
								throw new ServiceSyncException(context, "Sync Error for User", ex);

							}
						}
					}
				}
			}else{
				throw new InvalidOperationException("User cannot be null");
			}
		}
		#endregion

		#region UsersAutoLoginEnabled
		public LoginLogItem GetLastLoginUser ()
		{
			try {
				// If the first slave does not implement IUsersAutoLoginEnabled, the cast yields
				// null and the call fails. That failure, like any other error here, is logged and
				// ends in null.
				return (this.SlaveServices [0] as IUsersAutoLoginEnabled).GetLastLoginUser ();

			} catch (Exception ex) {
                FactoryFacade.Factory.Loger.LogException("USERS_SERVICE_LOCAL", ex, true, null);
			}

			return null;
		}
		#endregion
	}
}
