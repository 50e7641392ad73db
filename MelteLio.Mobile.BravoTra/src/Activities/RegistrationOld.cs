/*
 * Collects the first registration step (email, first name, surname and a password typed twice) and
 * then hands off to RegistrationTwo. OnCreate binds the fields and wires three handlers. The
 * password field's focus change warns about short passwords, each edit of the repeat field reports
 * the strength once both fields match, and the continue button runs the full validation. On
 * success the values go into the shared State, which RegistrationTwo keeps filling, and
 * RegistrationTwo is started for a result. An Ok result coming back closes this screen as well, so
 * a finished registration unwinds the chain.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Text;
using Torritix.PrintStand.Mobile.Domain.Utils;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "PrintStand", Theme = "@style/Theme.NoTitle")]
    public class RegistrationOld : BaseActivity
    {
        //UI--------------------------------------------->>
        private EditText ed_email;
        private EditText ed_name;
        private EditText ed_surname;
        private EditText ed_password;
        private EditText ed_re_password;
        /// <summary>
        /// Set when the password field loses or gains focus, and again when continue is tapped.
        /// </summary>
        private Boolean passLength = false;
        //UI---------------------------------------------<<

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Phones are locked to portrait, and other devices keep the orientation the system
            // chooses; State.isPhone is filled in by SplashScreen from the telephony phone type.
            if (State.isPhone)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }
            SetContentView(Resource.Layout.RegistrationOne);

            Button bt_next = FindViewById<Button>(Resource.Id.RegistrationOne_ContinueButton);
            bt_next.Click += bt_next_Click;


            ed_email = FindViewById<EditText>(Resource.Id.RegistrationOne_EmailTextBox);
            ed_name = FindViewById<EditText>(Resource.Id.RegistrationOne_NameTextBox);
            ed_surname = FindViewById<EditText>(Resource.Id.RegistrationOne_SurnameTextBox);
            ed_password = FindViewById<EditText>(Resource.Id.RegistrationOne_PasswordTextBox);
            ed_re_password = FindViewById<EditText>(Resource.Id.RegistrationOne_RepeatPasswordTextBox);
           
            // The length check runs on every focus change, so it fires when the user enters the
            // field as well as when they leave it.
            ed_password.FocusChange +=Password_FocusChange;

            // This fires on every keystroke in the repeat field, but the strength toast only
            // appears while both texts are equal.
            ed_re_password.AfterTextChanged += Re_Password_AfterTextChanged;
        }
        
        private void Password_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // An empty password skips the warning and counts as long enough here. For example, 5
            // characters shows the toast and clears passLength, while 0 or 8 or more characters
            // sets it.
            if (!ed_password.Text.Equals(string.Empty) && ed_password.Text.Length < 8)
            {
                MinPasswordLengthMsg();
                passLength = false;
            }
            else
            {
                passLength = true;
            }
        }

        private void MinPasswordLengthMsg()
        {
            Toast.MakeText(this, "Minimum 8 characters required", ToastLength.Long).Show();
        }

        
        private void Re_Password_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Strength is reported only for a non-empty pair that matches exactly. Typing "abc"
            // against "abcd" shows nothing until the last character makes them equal.
            if (!ed_password.Text.Equals(string.Empty) && !ed_re_password.Text.Equals(string.Empty) && ed_re_password.Text.Equals(ed_password.Text))
            {
                String str_message = string.Empty;
                // A score outside the five cases leaves the message empty, so the toast reads just
                // "Password strength: ".
                switch (PasswordAdvisor.CheckStrength(ed_re_password.Text))
                {
                    case PasswordScore.VeryWeak:
                        str_message = "Very weak";
                        break;
                    case PasswordScore.Weak:
                        str_message = "Weak";
                        break;
                    case PasswordScore.Medium:
                        str_message = "Medium";
                        break;
                    case PasswordScore.Strong:
                        str_message = "Strong";
                        break;
                    case PasswordScore.VeryStrong:
                        str_message = "Very strong";
                        break;
                }

                Toast.MakeText(this, "Password strength: " + str_message, ToastLength.Long).Show();
            }
        }

        private void bt_next_Click(object sender, EventArgs e)
        {
            // Any single empty field stops here with one generic toast, before the email or
            // password checks run.
            if (ed_email.Text == string.Empty || ed_name.Text == string.Empty || ed_surname.Text == string.Empty ||
                ed_password.Text == string.Empty || ed_re_password.Text == string.Empty)
            {
                //This fields ared required
                Toast.MakeText(this, "All Fields are required", ToastLength.Long).Show();
            }
            else
            {
                if(!ed_email.Text.Equals(string.Empty))
                {
                    
                    // The email format is judged by FormValidation.IsValidEmail, and a false
                    // result ends the click here.
                    if(FormValidation.IsValidEmail(ed_email.Text).Equals(false))
                    {
                        Toast.MakeText(this, "Insert valid Email", ToastLength.Long).Show();
                    }
                    else
                    {
                        // Checks run in order (email format, match, length) and stop at the first
                        // failure, so only one toast shows per click.
                        // Read again: the password may have changed since its last focus change.
                        passLength = ed_password.Text.Length >= 8;
                        if (!ed_re_password.Text.Equals(ed_password.Text))
                        {
                            Toast.MakeText(this, "Password do not mach", ToastLength.Long).Show();
                        }
                        else if (passLength.Equals(false))
                        {
                            MinPasswordLengthMsg();

                        }
                        else
                        {
                            // The repeat field is stored as the password; the match check above
                            // guarantees it equals the first field.
                            State.user.Email = ed_email.Text;
                            State.user.FirstName = ed_name.Text;
                            State.user.LastName = ed_surname.Text;
                            State.password = ed_re_password.Text;

                            Intent intent = new Intent(this, typeof(RegistrationTwo));
                            // Request code 1 is not examined in OnActivityResult; only the result
                            // code decides what happens.
                            StartActivityForResult(intent, 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RegistrationTwo returns Ok only after its own child finished with Ok, so completing the
        /// last step closes each registration screen in turn. Backing out leaves this screen open
        /// with the values already entered.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode.Equals(Result.Ok))
            {
                this.Finish();
            }
        }
    }
}
