/*
 * Shows the splash layout and logs in as soon as the activity is created, using a fixed
 * credential, then opens HomeScreen when the Users service returns a token. Failed logins reach
 * the user as toasts through handlers that the constructor hooks to the Users service events.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities.Services;
using System.Collections.Generic;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "My Activity")]
    public class AutoLogin : BaseActivity
    {
        /// <summary>
        /// Overwritten by the result of Login in OnCreate; the starting value is not read.
        /// </summary>
        string token = "0";

        public AutoLogin()
        {
            // Hooked in the constructor, before OnCreate runs, so the handlers are in place when
            // Login is called there.
            this.Factory.Users.OnInvalidLogin += this.InvalidLogin;
            this.Factory.Users.OnLoginError += this.LoginError;
        }

        /// <summary>
        /// Handler of OnInvalidLogin event
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="status"></param>
        private void InvalidLogin(System.Collections.Generic.List<string> messages, string status)
        {
            // Joins a one-item list holding only status, so the toast shows just the status text
            // and the messages list is not displayed.
            Toast.MakeText(this, string.Join("\n",new List<string>(){status}), ToastLength.Long).Show();
        }

        /// <summary>
        /// Handler of OnLoginError event
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="status"></param>
        private void LoginError(System.Collections.Generic.List<string> messages, string status)
        {
            // Shows the same fixed text whatever messages or status the service passes in.
            Toast.MakeText(this, "There was some issue with the server, please try later", ToastLength.Long).Show();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            // Phones are locked to portrait; other devices keep their default orientation.
            if (State.isPhone.Equals(true))
                this.RequestedOrientation = ScreenOrientation.Portrait;

            SetContentView(Resource.Layout.SplashScreen);

            this.token = this.Factory.Users.Login(new UserCredential() { Email = "tester@mail.example", Password = "<password>" }, "torritix");

            // A null token means the login did not succeed, so the activity stays on the splash
            // layout and any feedback comes from the event handlers.
            if (this.token != null)
            {
                this.StartActivity(typeof(HomeScreen));
            }
        }
    }
}
