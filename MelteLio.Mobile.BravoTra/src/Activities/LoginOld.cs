/*
 * Login screen that takes a username and password and calls the Users service's Login. When it
 * gets a non-null token it opens IssueView for magazine-publication configurations, or HomeScreen
 * otherwise, and then finishes itself. OnCreate runs the same token check, so a token passed in
 * the starting Intent under the Token extra skips the form. Login failures reported through the
 * service's events show toasts; the constructor adds the handlers and OnDestroy removes them.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Domain;
using System;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "PrintStand", Theme = "@style/Theme.NoTitle")]
    public class LoginOld : BaseActivity
    {
        private IDeviceService Device;
        string token = "0";

        public LoginOld()
        {
            this.Factory.Users.OnInvalidLogin +=  this.InvalidLogin;
            this.Factory.Users.OnLoginError += this.LoginError;
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="bundle"></param>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (State.isPhone.Equals(true))
                this.RequestedOrientation = ScreenOrientation.Portrait;

            SetContentView(Resource.Layout.Login);

            var btnLogin = FindViewById<Button>(Resource.Id.loginButton);
            var btnRegister = FindViewById<Button>(Resource.Id.registerButton);
            btnLogin.Click += this.btnLogin_Click;
            btnRegister.Click += this.btnRegister_Click;
            // GetStringExtra yields null when the extra is absent; GetToken below then returns
            // false and the form stays on screen.
            token = Intent.GetStringExtra("Token");

            GetToken();
        }

        /// <summary>
        /// Removes the handlers added in the constructor
        /// </summary>
        protected override void OnDestroy()
        {
            // Removing the handlers stops the Users service from holding this destroyed activity
            // and calling into it.
            base.OnDestroy();
            this.Factory.Users.OnInvalidLogin -= this.InvalidLogin;
            this.Factory.Users.OnLoginError -= this.LoginError;
        }

        /// <summary>
        /// Handler of OnInvalidLogin event
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="status"></param>
        private void InvalidLogin(System.Collections.Generic.List<string> messages, string status)
        {
            // The toast shows only status; the messages list is not displayed.
            Toast.MakeText(this, string.Join("\n", new string[] { status }), ToastLength.Long).Show();
        }

        /// <summary>
        /// Handler of OnLoginError event
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="status"></param>
        private void LoginError(System.Collections.Generic.List<string> messages, string status)
        {
            Toast.MakeText(this, "There was some issue with the server, please try later", ToastLength.Long).Show();
        }

        /// <summary>
        /// Login button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            var txtusername = FindViewById<EditText>(Resource.Id.usernameEditText);
            var txtpassword = FindViewById<EditText>(Resource.Id.passwordEditText);

            var check = FindViewById<CheckBox>(Resource.Id.checkBox1);
            // The checkbox choice is stored on the shared user state before the fields are
            // checked, so it is kept even when a field turns out to be empty.
            State.user.AutoLogin = check.Checked;
            // Only a field that is exactly empty is rejected; input made only of whitespace goes
            // on to Login.
            if (txtusername.Text == string.Empty)
            {
                Toast.MakeText(this, "Edit Username", ToastLength.Long).Show();
            }
            else if (txtpassword.Text == string.Empty)
            {
                Toast.MakeText(this, "Edit Password", ToastLength.Long).Show();
            }
            else
            {
                // The username is lowercased before it is sent as the email; the password is sent
                // exactly as typed.
                token = this.Factory.Users.Login(new UserCredential() { Email = txtusername.Text.ToLower() , Password = txtpassword.Text }, "torritix");

                // GetToken both checks the new token and navigates away when the token is set.
                if (GetToken().Equals(false))
                {
                    Toast.MakeText(this, "Invalid username or password", ToastLength.Long).Show();
                }
            }
        }
        
        /// <summary>
        /// This is use to perform action after login button click
        /// </summary>
        private bool GetToken()
        {
            // Returns false and does nothing else when no token is held; otherwise it navigates
            // and returns true.
            if (this.token == null)
            {
                return false;
            }
            else
            {
                TorritixConfiguration config = this.Factory.Configuration.GetConfig();
                if (config.ApplicationType == ApplicationTypes.MagazinePublication)
                {
                    // Only the IssueView start is posted through RunOnUiThread; HomeScreen is
                    // started directly on the calling thread.
                    RunOnUiThread(() =>
                    {
                        this.StartActivity(typeof(IssueView));
                    });
                }
                else
                {
                    this.StartActivity(typeof(HomeScreen));
                }
                // Finishing removes the login screen from the back stack, so pressing Back on the
                // next screen does not return here.
                this.Finish();
            }
            return true;
        }

        /// <summary>
        /// Register button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            // The registration screen opens only while the device reports being online.
            if (this.Factory.Device.IsOnline == true)
            {
                this.StartActivity(typeof(RegistrationOld));
            }
            else
            {
                Toast.MakeText(this, "No internet connection", ToastLength.Long).Show();
            }
        }
    }
}
