using System;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Content;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra.Activities
{
    /// <summary>
    /// Pages through the configured titles, one MultititleFragment per title.
    /// </summary>
    [Activity (ConfigurationChanges = ConfigChanges.KeyboardHidden
        , Label="fragment_pager_support", Theme="@style/Theme.NoTitle")]
    public class MultititleFragmentPager : BaseFragmentActivity
    {
        #region Private Fields

        private int NUM_ITEMS;

        private PublicationPagerAdapter adapter;

        private ViewPager pager;

        private TorritixConfiguration config;

        #endregion

        #region Protected Methods

        protected override void OnCreate (Bundle bundle)
        {
            /*“Base.OnCreate(Bundle)” Invokes the inherited “OnCreate” method and sets up the activity for creation.
            We will do this for almost all activities that we create.*/
            base.OnCreate (bundle);
            //We set up our Adapter with the number of items we want to use
            Factory = ServiceFactory.Instance;

            config = Factory.Configuration.GetConfig ();

            // The page count is fixed from the configuration at creation; the adapter doesn't
            // update it later.
            NUM_ITEMS= config.Titles.Count;

            //We set our layout that we created in our Activity
            this.SetContentView (Resource.Layout.fragment_pager_support);
            //We set our view pager id in the pager variable.
            pager = FindViewById<ViewPager> (Resource.Id.viewPagerMultititle);

            // The context argument is accepted by the adapter but not stored.
            adapter = new PublicationPagerAdapter (this, this.SupportFragmentManager, NUM_ITEMS);
            //We then link the ViewPager to our adapter so it can display our fragments correctly
            pager.Adapter = adapter;
            //We get the button id that takes us back to the begining of the list
            Button btnFirst = FindViewById<Button> (Resource.Id.go_first);
            //We assign an event to the button.
            btnFirst.Click += (object sender, EventArgs e) => { pager.CurrentItem = 0; };
            //We get the last item button id
            Button btnLast = FindViewById<Button> (Resource.Id.go_last);
            //We assign an event to the button
            btnLast.Click += delegate { pager.CurrentItem = NUM_ITEMS-1; };

            ImageButton buttonSettings = (ImageButton)FindViewById(Resource.Id.buttonSettingsMain);
            buttonSettings.Click += new EventHandler(buttonSettings_Click);

            // With a single title, the first/last buttons and the page number labels have nothing
            // to do, so they are hidden.
            if(config.Titles.Count == 1)
            {
                btnFirst.Visibility = Android.Views.ViewStates.Gone;
                btnLast.Visibility = Android.Views.ViewStates.Gone;
                TextView textViewShowNumberLeft = FindViewById<TextView> (Resource.Id.textView_showNumberLeft);
                TextView textViewShowNumberRight = FindViewById<TextView> (Resource.Id.textView_showNumberRight);

                textViewShowNumberLeft.Visibility = Android.Views.ViewStates.Gone;
                textViewShowNumberRight.Visibility = Android.Views.ViewStates.Gone;
                // Disposing releases only the managed peers; the views stay in the layout, hidden.
                textViewShowNumberLeft.Dispose ();
                textViewShowNumberRight.Dispose ();
            }
        }

        void buttonSettings_Click (object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SettingsMain));
            this.StartActivity(intent);
        }

        #endregion

        #region Public Methods

        public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged (newConfig);

            // Orientation changes don't recreate the activity, so the adapter is told to refresh
            // its pages.
            pager.Adapter.NotifyDataSetChanged ();
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// Creates a fresh fragment for each position index, which MultititleFragment receives in
        /// its constructor.
        /// </summary>
        protected class PublicationPagerAdapter : FragmentPagerAdapter 
        {
            int count;

            public PublicationPagerAdapter(Context context, Android.Support.V4.App.FragmentManager fm, int count) : base(fm)
            {
                this.count = count;
            }

            public override int Count
            {
                get { return count; }
            }

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return new MultititleFragment(position);
            }
        }

        #endregion
    }
}
