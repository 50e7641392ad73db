/*
 * Entry screen where the user can log in, register or continue as a guest, then be routed to the
 * title screens or back to a caller. Login and Registration are started for a result with request
 * code 1. OnActivityResult then uses their result and the "LoginRegister" extra to open titles or
 * pass the result upward. The guest path runs Factory.Users.AutoLogin with the device id on a
 * background task and continues on the UI thread. Extras of the starting intent drive the routing,
 * and auto-login error events are subscribed only between OnStart and OnStop.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using MelteLio.Mobile.BravoTra.Utils;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Media;
using System.Net.Security;
using Android.Telephony;
using Android.Webkit;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "PrintStand", Theme = "@style/Theme.Registration", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize )]
    public class LoginReg :  BaseActivity
    {
        private Button buttonContinueGuest;

        Intent intent;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Phones are locked to portrait. Other devices keep rotating, and the
            // ConfigurationChanges flags let the activity handle that without restarting.
            if (State.isPhone)
            {
                this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
            }

            SetContentView (Resource.Layout.loginregister);

            Button buttonLogin = FindViewById<Button>(Resource.Id.button_login);
            Button buttonContinuePurchase = FindViewById<Button>(Resource.Id.button_continuepurchase);
            Button buttonRegister = FindViewById<Button>(Resource.Id.button_register);
            buttonContinueGuest = FindViewById<Button>(Resource.Id.button_continueguest);

            // Wraps the localized label in <u> tags and renders it with Html.FromHtml, so the
            // guest button shows as underlined text.
            buttonContinueGuest.SetText (Html.FromHtml ("<u>" + this.Resources.GetString (Resource.String.LoginReg_Button_ContinueGuest) + "</u>"), TextView.BufferType.Spannable);

            buttonRegister.Click += new EventHandler(button_Click);
            buttonContinuePurchase.Click += new EventHandler(button_Click);
            buttonLogin.Click += new EventHandler(button_Click);
            buttonContinueGuest.Click += new EventHandler(button_Click);
        }

        /// <summary>
        /// All four buttons share this handler and are told apart by their view Id.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            // Get the button that was clicked
            Button button = sender as Button;
            int id = button.Id;
            switch(id)
            {
            case Resource.Id.button_login:
                Intent loginActivity = new Intent(this, typeof(Login));
                // The "Purchase" extra is forwarded so Login can decide whether to return a result
                // or open the title screens itself.
                loginActivity.PutExtra ("Purchase", this.Intent.GetStringExtra ("Purchase"));

                // Request code 1 is the code OnActivityResult checks for both Login and
                // Registration.
                this.StartActivityForResult (loginActivity, 1);
                break;
            case Resource.Id.button_continuepurchase:
                break;
            case Resource.Id.button_register:
                Intent registrationActivity = new Intent(this, typeof(Registration));
                registrationActivity.PutExtra ("Purchase", this.Intent.GetStringExtra ("Purchase"));

                this.StartActivityForResult (registrationActivity, 1);
                break;
            case Resource.Id.button_continueguest:
                // AutoLogin runs off the UI thread. Its continuation is posted back with
                // RunOnUiThread because it starts activities and shows dialogs.
                Task.Factory.StartNew(() =>
                {
                    return Factory.Users.AutoLogin(new PhoneIdentification { Id = Factory.Device.DeviceId, PlatformType = Factory.Device.PlatformType});
                }).ContinueWith(res => RunOnUiThread(() =>
                {
                    // A non-null result is a successful guest login.
                    if (res.Result != null)
                    {                      
                        State.autoLogin = true;

                        // With no "Purchase" extra, or "Purchase" together with "LoginRegister",
                        // the title screens open. "Purchase" alone returns Result.FirstUser to the
                        // caller. In every case this screen then finishes.
                        if(this.Intent.GetStringExtra("Purchase") == null)
                        {
                            this.StartTitleActivity();
                        } 
                        else if (this.Intent.GetStringExtra("LoginRegister") != null)
                        {
                            this.StartTitleActivity ();
                        }
                        else if (this.Intent.GetStringExtra("Purchase") != null && this.Intent.GetStringExtra("LoginRegister") == null)
                        {
                            this.SetResult(Result.FirstUser);
                        }

                        Finish();
                    }
                    else
                    {
                        // On failure the activity closes only after the user dismisses the alert.
                        AlertDialog dialog = MelteLio.Mobile.BravoTra.Utils.UIHelpers.CreateAlertDialog (this, this.Resources.GetString (Resource.String.LoginReg_Text_ErrorAutoLogin), this.Resources.GetString (Resource.String.CommonText_AttentionTitle));

                        dialog.DismissEvent +=  (object senders, EventArgs evt) => 
                        {
                            Finish();   
                        };

                        dialog.Show ();
                    }
                }));                
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Opens TitleDetail when there is a notification issue id, a single configured title or an
        /// item number, and TitleList otherwise. TitleDetail gets one extra, chosen in this order:
        /// item number, then issue id, then publisher message. For example, ItemNumber 5 with issue
        /// id 7 passes only "TitleDetailItem" = 5. TitleList gets only the publisher message.
        /// </summary>
        private void StartTitleActivity()
        {
            TorritixConfiguration config = Factory.Configuration.GetConfig();
            int issueId = this.Intent.GetIntExtra ("NewIssueNotification", 0);
            string pubMessage = this.Intent.GetStringExtra ("PublisherMessage");

            // The publisher message is only logged here; it is forwarded further down.
            if (pubMessage != null)
            {
                Android.Util.Log.Info("PublisherMessage LoginReg", pubMessage);
            }
            if (issueId != 0 || config.Titles.Count == 1 || this.Intent.GetIntExtra ("ItemNumber", 0) != 0)
            {
                intent = new Intent (this, typeof(Activities.NewUI.TitleDetail));
                if (this.Intent.GetIntExtra ("ItemNumber", 0) != 0)
                {
                    intent.PutExtra ("TitleDetailItem", this.Intent.GetIntExtra ("ItemNumber", 0));
                }
                else if (issueId != 0)
                {
                    intent.PutExtra ("NewIssueNotification", issueId);
                }
                else if (pubMessage != null)
                {
                    intent.PutExtra ("PublisherMessage", pubMessage);
                }
            }
            else
            {
                intent = new Intent (this, typeof(Activities.NewUI.TitleList));

                if (pubMessage != null)
                {
                    intent.PutExtra ("PublisherMessage", pubMessage);
                }
            }

            // A "LoginRegister" extra asks the title screen to open its popup.
            if(this.Intent.GetStringExtra("LoginRegister") != null)
            {
                intent.PutExtra ("OpenPopup", true);
            }

            // ClearTop closes any activities above an existing title screen in the task.
            intent.AddFlags(ActivityFlags.ClearTop);
            this.StartActivity (intent);
        }

        protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult (requestCode, resultCode, data);

            // Result.Ok from Login or Registration opens the titles when "LoginRegister" was
            // given. Otherwise it is passed on to this activity's caller.
            if (requestCode.Equals (1) && resultCode.Equals (Result.Ok))
            {
                if (this.Intent.GetStringExtra ("LoginRegister") != null)
                {
                    StartTitleActivity ();
                }
                else
                {
                    this.SetResult (Result.Ok);
                }

                this.Finish ();
            }
            else if (requestCode.Equals (1) && resultCode.Equals (Result.FirstUser)) 
            {
                // Result.FirstUser is passed on unchanged to the caller.
                this.SetResult (Result.FirstUser);
                this.Finish ();
            }
        }

        private void Users_OnAutoLoginError (List<string> messages, string status)
        {
            RunOnUiThread (() => { 
                // Only "not-valid" errors are shown, with the messages joined one per line.
                if (status == "not-valid")
                {
                    Toast.MakeText (this, String.Join ("\n", messages), ToastLength.Long).Show ();
                }
            });
        }

        private void Users_OnInvalidAutoLogin (List<string> messages, string status)
        {
            RunOnUiThread (() => { 
                if (status == "not-valid")
                {
                    Toast.MakeText (this, String.Join ("\n", messages), ToastLength.Long).Show ();
                }
            });
        }

        protected override void OnStart ()
        {
            base.OnStart ();

            // Subscribed in OnStart and removed in OnStop, so each start holds one subscription.
            Factory.Users.OnInvalidAutoLogin += new PrintStandEventHandler(Users_OnInvalidAutoLogin);
            Factory.Users.OnAutoLoginError += new PrintStandEventHandler(Users_OnAutoLoginError);
        }

        protected override void OnStop ()
        {
            base.OnStop ();

            Factory.Users.OnInvalidAutoLogin -= Users_OnInvalidAutoLogin;
            Factory.Users.OnAutoLoginError -= Users_OnAutoLoginError;
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            // After the base teardown, disposes the button wrapper held in the field and clears
            // the reference.
            this.buttonContinueGuest.Dispose ();
            this.buttonContinueGuest = null;
        }
    }
}
