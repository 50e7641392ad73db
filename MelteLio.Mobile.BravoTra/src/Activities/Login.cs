/*
 * Signs a user in with email and password, then leaves the screen. A login tap checks the two
 * fields and calls Factory.Users.Login on a background task. The returned token goes to GetToken,
 * which opens the title screens or, when the caller passed a "Purchase" extra, returns Result.Ok
 * to it. Failures come through the OnInvalidLogin and OnLoginError events and are shown as toasts.
 * These events are subscribed only while the activity is started. Back is swallowed on key down
 * and, on key up, returns to LoginReg.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using MelteLio.Mobile.BravoTra.Utils;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Utils;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "Login", Theme = "@style/Theme.Registration", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class Login : BaseActivity
    {
        private string token = string.Empty;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

           SetContentView(Resource.Layout.Login);

            Button button_login = FindViewById<Button>(Resource.Id.button_login);
            Button button_cancel = FindViewById<Button>(Resource.Id.button_cancel);
            button_login.Click += new EventHandler(buttonLogin_Click);
            button_cancel.Click += new EventHandler(buttonCancel_Click);
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            EditText editTextEmail = FindViewById<EditText> (Resource.Id.edittext_email);
            EditText editTextPassword = FindViewById<EditText> (Resource.Id.edittext_password);

            // Both fields empty gives one combined prompt, so the checks below can assume that at
            // least one field has text.
            if (editTextPassword.Text == string.Empty && editTextEmail.Text == string.Empty)
            {
                this.ShowToast (this.Resources.GetString (Resource.String.Login_Text_EnterLoginData));
            }
            else
            {
                // The email format is checked only once a password is present, so an email with no
                // password falls through to the password prompt instead.
                if (editTextPassword.Text != string.Empty)
                {

                    if (editTextEmail.Text.IsValidEmail ().Equals(false)) 
                    {
                        this.ShowToast (this.Resources.GetString (Resource.String.Login_Text_InvalidEmail));
                        return;
                    }
                }

                if (editTextPassword.Text == string.Empty && editTextEmail.Text != string.Empty)
                {
                    this.ShowToast (this.Resources.GetString (Resource.String.Login_Text_EnterPassword));
                }
                else
                {
                    // The login call runs off the UI thread. Its result is stored in token and
                    // handed to GetToken from the continuation, and the email is sent in lower
                    // case.
                    Task.Factory.StartNew(() => { return token = Factory.Users.Login(new UserCredential {
                            Email = editTextEmail.Text.ToLower (),
                            Password = editTextPassword.Text
                        }, AuthProviders.torritix.ToString()); })
                        .ContinueWith(res => GetToken(res.Result));
                }
            }
        }

        private void ShowToast(string message)
        {
            Toast.MakeText(this, message, ToastLength.Long).Show ();
        }

        private bool GetToken(string token)
        {
            // A null token means no login happened: GetToken returns false and the screen stays
            // open for another try.
            if (token == null) 
            {
                return false;
            }

            // With no "Purchase" extra this is a normal sign-in, so the title screens open.
            // Otherwise the caller started Login for a result and gets Result.Ok.
            if (this.Intent.GetStringExtra ("Purchase") == null) 
            {
                TorritixConfiguration config = Factory.Configuration.GetConfig();
                Intent titleActivity;

                int issueId = this.Intent.GetIntExtra ("NewIssueNotification", 0);

                // A nonzero "NewIssueNotification" id or exactly one configured title goes
                // straight to TitleDetail. For example, id 0 with three titles opens TitleList.
                if (issueId != 0 || config.Titles.Count == 1) 
                {
                    titleActivity = new Intent(this, typeof(Activities.NewUI.TitleDetail));

                    if (issueId != 0) 
                    {
                        titleActivity.PutExtra ("NewIssueNotification", issueId);
                    }
                } 
                else 
                {
                    titleActivity = new Intent(this, typeof(Activities.NewUI.TitleList));
                }

                // ClearTop closes any activities above an existing title screen in the task, so
                // the back stack doesn't hold the login screens.
                titleActivity.AddFlags(ActivityFlags.ClearTop);
                this.StartActivity(titleActivity);
            } 
            else 
            {
                this.SetResult (Result.Ok);
            }

            // Clears the guest flag that LoginReg sets after a guest auto-login, since this is now
            // a real account.
            State.autoLogin = false;
            Finish ();

            return true;
        }

        void buttonCancel_Click (object sender, EventArgs e)
        {
            this.StartActivity (typeof(Activities.LoginReg));
            Finish ();
        }

        public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
        {
            // Back is consumed here so the navigation runs only once, in OnKeyUp.
            if (keyCode.Equals(Keycode.Back))
            {
                return true; 
            }
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
            {
                StartActivity (typeof(Activities.LoginReg));
                Finish ();
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }


        private void InvalidLogin(List<string> messages, string status)
        {
            RunOnUiThread (() => { 
                // Only the "not-valid" status is shown, with each message on its own line.
                if (status == "not-valid")
                {
                    Toast.MakeText (this, String.Join ("\n", messages), ToastLength.Long).Show ();
                }
            });
        }

        private void LoginError(List<string> messages, string status)
        {
            // The passed messages are ignored, and any login error shows the same services-offline
            // text.
            RunOnUiThread (() => Toast.MakeText (this, this.Resources.GetString (Resource.String.ServicesOffline), ToastLength.Long).Show ());
        }

        protected override void OnStart ()
        {
            base.OnStart ();

            // Handlers are added in OnStart and removed in OnStop, so each start holds one
            // subscription.
            Factory.Users.OnInvalidLogin += new PrintStandEventHandler(InvalidLogin);
            Factory.Users.OnLoginError += new PrintStandEventHandler(LoginError);
        }

        protected override void OnStop ()
        {
            base.OnStop ();

            Factory.Users.OnInvalidLogin -= InvalidLogin;
            Factory.Users.OnLoginError -= LoginError;
        }
    }
}
