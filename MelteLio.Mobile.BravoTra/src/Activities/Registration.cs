/*
 * Runs a three-page registration flow in a ViewPager that is created in code. OnCreate builds
 * three indicator images, adds the pager to the content layout, and gives it an adapter that
 * creates one RegistrationItem fragment per position. Every page selection calls LoadIndicator,
 * which updates the heading text and the highlighted dot from the page position. Back steps one
 * page back, or finishes from the first page. While started, the activity listens for login events
 * from Factory.Users and shows toasts.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra.Fragments;
using MelteLio.Mobile.BravoTra.Utils;
using Torritix.PrintStand.Mobile.Domain;

using ValvoLin.Utilities.Services;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Provider;
using Android.Views.InputMethods;
using Java.Util;
using Java.Text;
using Torritix.PrintStand.Mobile.ViewModels;

using ValvoLin.Utilities;
using Android.Views.Animations;
using Android.Support.V4.View;



namespace MelteLio.Mobile.BravoTra.Activities
{
    /// <summary>
    /// Orientation and keyboard changes are delivered to OnConfigurationChanged instead of
    /// recreating the activity.
    /// </summary>
    [Activity(Label = "Registratin", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class Registration : BaseFragmentActivity, ViewPager.IOnPageChangeListener
    {
        private LinearLayout IndicatorContainer;
        private Dictionary<int, Drawable> pageFlags;
        private TextView textViewRegistration;
        private String[] registrationInfo;

        private RegistrationViewPager pager;
        private RegistrationPagerAdapter adapter;

        public bool registrationError = false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // On phones the screen is locked to portrait before the layout is set.
            if (State.isPhone)
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            SetContentView(Resource.Layout.RegistrationLayout);

            IndicatorContainer = this.FindViewById<LinearLayout>(Resource.Id.indicators);

            // Key 0 is the drawable for the current page's dot and key 1 is the drawable for all
            // other dots, as LoadIndicator uses them.
            this.pageFlags = new Dictionary<int, Drawable>(2);

            pageFlags[0] = Resources.GetDrawable(Resource.Drawable.indicate_six);
            pageFlags[1] = Resources.GetDrawable(Resource.Drawable.indicate_seven);

            // One layout-params object gives a 7-pixel left margin to dots 2 and 3 only. The first
            // dot keeps default params, so spacing appears only between dots.
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent,
                LinearLayout.LayoutParams.WrapContent);
            lp.SetMargins(7, 0, 0, 0);

            for (int i = 0; i < 3; i++)
            {
                ImageView imView = new ImageView(this);
                if (i == 0)
                {
                    imView.SetImageDrawable(pageFlags[0]);
                }
                else
                {
                    imView.SetImageDrawable(pageFlags[1]);
                    imView.LayoutParameters = lp;
                }
                IndicatorContainer.AddView(imView);
            }

            lp.Dispose();
            lp = null;

            pager = new RegistrationViewPager(this);
            // A pager created in code has no id, and FragmentPagerAdapter needs its container's id
            // to attach and tag fragments.
            pager.Id = 100;
            LinearLayout content = this.FindViewById<LinearLayout>(Resource.Id.content);
            content.AddView(pager);

            adapter = new RegistrationPagerAdapter(SupportFragmentManager);
            pager.Adapter = adapter;
            pager.SetOnPageChangeListener(this);

            textViewRegistration = this.FindViewById<TextView>(Resource.Id.textViewRegistration);

            String info = Resources.GetString(Resource.String.registration);
            String terms = Resources.GetString(Resource.String.termsAndConditions);
            String policy = Resources.GetString(Resource.String.privacyPolicy);

            // Indexed by page position: 0 is the registration text, 1 the terms, 2 the privacy
            // policy.
            registrationInfo = new String[3] { info, terms, policy };

            this.pager.Touch += new EventHandler<View.TouchEventArgs>(pager_Touch);
            Button buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel2);
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Finish();
        }

        private void pager_Touch(object sender, View.TouchEventArgs e)
        {
        }

        /// <summary>
        /// Example for position 1: the heading shows the terms text, dot 1 gets the current
        /// drawable, and dots 2 and 0 get the other drawable. At position 0 or 2, GetChildAt(-1) or
        /// GetChildAt(3) returns null, which the null checks skip.
        /// </summary>
        public void LoadIndicator(int position)
        {
            this.textViewRegistration.Text = registrationInfo[position];

            ImageView child = (ImageView)this.IndicatorContainer.GetChildAt(position);
            child.SetImageDrawable(pageFlags[0]);
            child = null;

            child = (ImageView)this.IndicatorContainer.GetChildAt(position + 1);
            if (child != null) 
            {
                child.SetImageDrawable(pageFlags[1]);
            }
            child = null;

            child = (ImageView)this.IndicatorContainer.GetChildAt(position - 1);
            if (child != null)
            {
                child.SetImageDrawable(pageFlags[1]);
            }
        }

        /// <summary>
        /// Back is consumed on key down; the page stepping happens in OnKeyUp.
        /// </summary>
        public override bool OnKeyDown(Android.Views.Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
            {                
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// On Back key up, page 2 goes to 1, page 1 goes to 0, and page 0 finishes the activity.
        /// Back is always consumed.
        /// </summary>
        public override bool OnKeyUp(Android.Views.Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
            {
                if (this.pager.CurrentItem == 0)
                {
                    this.pager = null;
                    this.Finish();
                }
                else if (this.pager.CurrentItem == 1)
                {
                    this.pager.CurrentItem = 0;
                }
                else if (this.pager.CurrentItem == 2)
                {
                    this.pager.CurrentItem = 1;
                }

                return true;
            }

            return base.OnKeyUp(keyCode, e);
        }

        #region IOnPageChangeListener

        public void OnPageScrollStateChanged(int state)
        {

        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {

        }

        public void OnPageSelected(int position)
        {
            this.LoadIndicator(position);
        }

        #endregion

        #region RegistrationPagerAdapter
        /// <summary>
        /// Reports a fixed count of 3. FragmentPagerAdapter calls GetItem only when it holds no
        /// fragment for a position, and each call creates a new RegistrationItem.
        /// </summary>
        public class RegistrationPagerAdapter : FragmentPagerAdapter
        {
            private int count = 3;

            public RegistrationPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm) { }

            public override int Count
            {
                get
                {
                    return this.count;
                }
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return new RegistrationItem(position);
            }
        }

        #endregion

        /// <summary>
        /// Shows only the status string in a long toast.
        /// </summary>
        private void InvalidLogin(List<string> messages, string status)
        {
            Toast.MakeText(this, string.Join("\n", new[] { status }), ToastLength.Long).Show();
        }

        /// <summary>
        /// Shows a fixed resource message, whatever messages or status are passed.
        /// </summary>
        private void LoginError(List<string> messages, string status)
        {
            Toast.MakeText(this, Resources.GetString(Resource.String.creatingUpdatingMessage), ToastLength.Long).Show();
        }

        /// <summary>
        /// Handlers are added in OnStart and removed in OnStop, so each start holds one
        /// subscription.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            Factory.Users.OnInvalidLogin += this.InvalidLogin;
            Factory.Users.OnLoginError += this.LoginError;
        }

        protected override void OnStop()
        {
            base.OnStop();
            Factory.Users.OnInvalidLogin -= this.InvalidLogin;
            Factory.Users.OnLoginError -= this.LoginError;
        }

        /// <summary>
        /// Runs only on pages 1 or 2. It saves the current locale and page, detaches and disposes
        /// the old adapter, and builds a new one. It then writes the saved locale back before
        /// reattaching the adapter and reselecting the saved page. On page 0 the existing fragments
        /// are kept.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (this.pager.CurrentItem == 1 || this.pager.CurrentItem == 2)
            {
                String locale = Factory.ApplicationLocale.CurrentLocale;
                int position = this.pager.CurrentItem;
                this.pager.Adapter = null;
                adapter.Dispose();
                this.adapter = new RegistrationPagerAdapter(this.SupportFragmentManager);

                Factory.ApplicationLocale.CurrentLocale = locale;
                this.pager.Adapter = this.adapter;
                this.pager.CurrentItem = position;
            }
        }
    }
}
