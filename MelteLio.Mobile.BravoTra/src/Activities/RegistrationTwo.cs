/*
 * Second registration step: picks a gender and a birth date, stores them on the shared State.user
 * and then starts RegistrationThree for a result. On creation the radio group is preset from any
 * gender already in State.user, and CheckGender then copies the current selection back. OnPause
 * repeats that copy, so a choice survives leaving the screen. The continue button requires a
 * gender, writes the date and moves on. When RegistrationThree reports Ok, this screen passes Ok
 * back to its own caller and finishes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra.Activities
{
    [Activity(Label = "PrintStand", Theme = "@style/Theme.NoTitle")]
    public class RegistrationTwo : BaseActivity
    {
        //UI--------------------------------------------->>
        private RadioGroup rg_gender;
        private DatePicker dp_birth_date;
        private Button bt_next_two;
        /// <summary>
        /// Log tag shared by all the lifecycle log lines below.
        /// </summary>
        private string tag = "Events";
        //UI---------------------------------------------<<
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (State.isPhone.Equals(true))
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            SetContentView(Resource.Layout.RegistrationTwo);

            rg_gender = FindViewById<RadioGroup>(Resource.Id.RegistrationTwo_GenderRadioGroup);
            dp_birth_date = FindViewById<DatePicker>(Resource.Id.RegistrationTwo_DatePicker);
            bt_next_two = FindViewById<Button>(Resource.Id.RegistrationTwo_ContinueButton);
            this.bt_next_two.Click += new System.EventHandler(this.bt_next_two_Click);
            // SetFields must run after rg_gender has been found, because it checks a button in
            // that group.
            SetFields();
            CheckGender();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Saving the selection on pause keeps State.user.Gender current even when the user
            // leaves without tapping continue.
            CheckGender();
            Android.Util.Log.Info(tag, "In the OnPause() event");
        }
        public void onStart()
        {
            base.OnStart();
            Android.Util.Log.Info(tag, "In the onStart() event");
        }
        public void onRestart()
        {
            base.OnRestart();
            Android.Util.Log.Info(tag, "In the onRestart() event");
        }
        public void onResume()
        {
            base.OnResume();
            Android.Util.Log.Info(tag, "In the onResume() event");
        }
        public void onStop()
        {
            base.OnStop();
            Android.Util.Log.Info(tag, "In the onStop() event");
        }
        public void onDestroy()
        {
            base.OnDestroy();
            Android.Util.Log.Info(tag, "In the onDestroy() event");
        }
        private void bt_next_two_Click(object sender, System.EventArgs e)
        {
            // CheckGender both validates the selection and stores it, so this one call does both
            // jobs.
            if (!CheckGender())
            {
                Toast.MakeText(this, "Please select your gender", ToastLength.Long).Show();
                
                return;
            }
            
            GetBirthDate();

            Intent intent = new Intent();
            intent.SetClass(this, typeof(RegistrationThree));
            this.StartActivityForResult(intent, 1);
        }

        private Boolean CheckGender()
        {
            // -1 is Android's value for no checked button. A checked id matching neither case
            // still returns true and leaves Gender unchanged.
            if (this.rg_gender.CheckedRadioButtonId != -1)
            {
                switch (this.rg_gender.CheckedRadioButtonId)
                {
                    case Resource.Id.RegistrationTwo_MaleRadioButton:
                        State.user.Gender = Genders.Male;
                        break;
                    case Resource.Id.RegistrationTwo_FemaleRadioButton:
                        State.user.Gender = Genders.Female;
                        break;
                }
                return true;
            }
            return false;
        }

        private void GetBirthDate()
        {
            // DatePicker months run from 0 to 11 while DateTime months run from 1 to 12, so
            // picking March (2) gives month 3.
            DateTime date = new DateTime(dp_birth_date.Year, dp_birth_date.Month + 1, dp_birth_date.DayOfMonth);
            State.user.DOB = date;
        }

        public void SetFields()
        {
            // A gender other than Male or Female leaves the group unchecked.
            switch (State.user.Gender)
            {
                case Genders.Male:
                    rg_gender.Check(Resource.Id.RegistrationTwo_MaleRadioButton);
                    break;
                case Genders.Female:
                    rg_gender.Check(Resource.Id.RegistrationTwo_FemaleRadioButton);
                    break;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Passing Ok upward lets each earlier registration screen close in turn.
            if (resultCode.Equals(Result.Ok))
            {
                this.SetResult(Result.Ok);
                this.Finish();
            }
        }
    }
}
