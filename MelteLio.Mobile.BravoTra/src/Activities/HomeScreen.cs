using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Media.Effects;
using Torritix.PrintStand.Mobile.Domain;
using MelteLio.Mobile.BravoTra.Utils;
using System.Timers;
using Android.Graphics.Drawables;
using Android.Util;

namespace MelteLio.Mobile.BravoTra.Activities
{
    /// <summary>
    /// Handles orientation and keyboard changes itself. Screen size isn't listed, so on newer API
    /// levels a rotation can still recreate the activity.
    /// </summary>
    [Android.App.ActivityAttribute(Label = "HomeScreen", Theme = "@style/Theme.NoTitle", ConfigurationChanges = 
        Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class HomeScreen : BaseActivity
    {
        #region Private Fields

        private ListView listViewHomeCategories;

        private TorritixBaseAdapter<Category> categoriesAdapter;



        private TorritixBaseAdapter<Publication> publicationsAdapter;

        private System.Collections.Generic.List<Publication> publications;

        private Button buttonEditDone;

        private int categoryId;

        /// <summary>
        /// -1 means no category is open, and ReloadData then does nothing.
        /// </summary>
        private int savedPosition = -1;

        /// <summary>
        /// Never changed in the code shown, so every category click updates savedPosition.
        /// </summary>
        private int saved = 0;

        private long id;

        private View view;

        private PublicationFilterTypes filter = PublicationFilterTypes.Free;

        /// <summary>
        /// A one-shot delay of 4000 ms. After a restore it replays the click on the saved category
        /// once the list has had time to populate.
        /// </summary>
        private Timer restoreTimer = new Timer (4000);

        private RelativeLayout layoutBottomToolbar;

        private Gallery galleryPublications;

        private listViewSaveState listState = new listViewSaveState ();

        private TextView textViewPublication;

        private Bundle bundle;

        public class listViewSaveState
        {
            public int position { get; set; }
            public View view { get; set; }
        }
        #endregion

        #region Constructors
        public HomeScreen() : base()
        {
            // Subscribe to the following event to get the progress into UI
            Factory.CDN.DownloadIssueCoverFinished += new System.ComponentModel.AsyncCompletedEventHandler(cdn_DownloadIssueCoverFinished);

            restoreTimer.Elapsed += new ElapsedEventHandler (timer_Elapsed);
        }
        #endregion

        #region Protected methods
        protected override void OnCreate(Bundle bundle)
        {
            // Call the Base method
            base.OnCreate(bundle);

            // Set the view
            SetContentView(Resource.Layout.home);
            listState.position = -1;

            listViewHomeCategories = FindViewById<ListView> (Resource.Id.listview_home_categories);
            categoriesAdapter = AdapterFactory.CreateAdapter<Category>(this, () => Factory.Categories.GetCategories());
            //Adapter that populates the listview
            listViewHomeCategories.Adapter = categoriesAdapter;

            listViewHomeCategories.ItemClick += lv_home_categories_ItemClick;

            ImageButton buttonSettings = (ImageButton)FindViewById(Resource.Id.buttonSettingsMain);
            buttonSettings.Click += new EventHandler(buttonSettings_Click);

            Button buttonFree = (Button)FindViewById(Resource.Id.freeButton);
            Button buttonPaid = (Button)FindViewById(Resource.Id.paidButton);
            Button buttonBookmarks = (Button)FindViewById(Resource.Id.bookmarksButton);


            buttonFree.Click += new EventHandler(buttonFree_Click);
            buttonPaid.Click += new EventHandler(buttonPaid_Click);
            buttonBookmarks.Click += new EventHandler(buttonBookmarks_Click);


            layoutBottomToolbar = FindViewById<RelativeLayout> (Resource.Id.bottomToolbar);

            // A non-null bundle means the activity is being restored, and the saved category (none
            // when -1 was saved) is reopened when the timer fires.
            if (bundle != null && bundle.GetInt ("savedPosition", 1) != -1) {
                this.bundle = bundle;
                restoreTimer.Start ();
            }
        }

        /// <summary>
        /// Fires on a System.Timers thread, not the UI thread, so the click is posted to the UI
        /// thread. It falls back to position 1 and id 1 when nothing was saved, then stops so the
        /// click happens only once.
        /// </summary>
        private void timer_Elapsed (object sender, ElapsedEventArgs e)
        {
            RunOnUiThread (() => listViewHomeCategories.PerformItemClick (listViewHomeCategories.Adapter.GetView(bundle.GetInt("savedPosition", 1 ), null, null), bundle.GetInt("savedPosition", 1 ), bundle.GetLong("Id", 1)));
            restoreTimer.Stop ();
        }
        #endregion

        #region Dealing with events

        // Downloading Issue Covers in the background
        // Function to subscribe to the Event C#
        protected void cdn_DownloadIssueCoverFinished(object sender, System.ComponentModel.AsyncCompletedEventArgs args)
        {
            // The download-finished event is raised off the UI thread, and adapters must be
            // notified on it.
            RunOnUiThread(() => { 
                // Covers also finish for other screens before any gallery is open here.
                if (publicationsAdapter != null)
                    publicationsAdapter.NotifyDataSetChanged (); 
            });
        }

        private void buttonBookmarks_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Bookmarks));
            this.StartActivity(intent);
        }

        private void buttonPaid_Click(object sender, EventArgs e)
        {
            // The "paid" tab uses the All filter, so it lists free and paid titles together.
            filter = PublicationFilterTypes.All;
            ReloadData ();
            layoutBottomToolbar.SetBackgroundResource (Resource.Drawable.backShopSegmentTabsPaid);
        }

        private void buttonFree_Click(object sender, EventArgs e)
        {
            filter = PublicationFilterTypes.Free;
            ReloadData ();
            layoutBottomToolbar.SetBackgroundResource (Resource.Drawable.backShopSegmentTabs);
        }

        /// <summary>
        /// Re-queries the open category with the current filter. Row 0 (My Library) has no
        /// publications, so only a category from row 1 on, whose adapter ShowListData created, is
        /// re-queried.
        /// </summary>
        private void ReloadData()
        {
            if (savedPosition > 0) 
            {
                publications = Factory.Publications.GetPublicationsByCategory (categoryId, filter);
                publicationsAdapter.DataProvider = () => 
                { 
                    return publications; 
                };
                publicationsAdapter.RefreshData ();
            }
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SettingsMain));
            this.StartActivity(intent);
        }

        /// <summary>
        /// This method is the event handler for the ListView Lv_home_categories.
        /// When assigned to the ListView and when fired runs this code.
        /// </summary>
        /// <param name="sender">Sender. The sender of the event.</param>
        /// <param name="e">Event parameter.</param>
        public void lv_home_categories_ItemClick (Object sender, AdapterView.ItemClickEventArgs e)
        {
            // The last click is also stored in shared State for use by other screens.
            Torritix.PrintStand.Mobile.Services.Utils.State.savedSender = sender;
            Torritix.PrintStand.Mobile.Services.Utils.State.savedArgs = e;

            view = e.View;
            id = e.Id;

            textViewPublication = (TextView) e.View.FindViewById(Resource.Id.textView_publication);
            galleryPublications = (Gallery)e.View.FindViewById(Resource.Id.gallery_publications);

            // Spacing between gallery items, in pixels.
            galleryPublications.SetSpacing(30);

            if (saved == 0)
            {
                savedPosition = e.Position;
            }

            // Forces a collection before new gallery views are inflated, to limit pressure from
            // cover bitmaps.
            GC.Collect ();
            // Only one category stays expanded: the previously clicked row's gallery is collapsed
            // first, unless that row is the one clicked now.
            if (listState.view != null && listState.view != e.View)
            {
                View previousGallery = listState.view.FindViewById(Resource.Id.gallery_publications);
                View previousTextView = listState.view.FindViewById (Resource.Id.textView_publication);            
                if (previousGallery.Visibility.Equals (ViewStates.Visible))
                {
                    previousGallery.Visibility = ViewStates.Gone;
                    previousTextView.Visibility = ViewStates.Gone;
                }
            }

            if (galleryPublications.Visibility.Equals (ViewStates.Gone)) 
            {
                if (Torritix.PrintStand.Mobile.Services.Utils.State.isPhone.Equals (false)) 
                {
                    // Tablets use a fixed 800-pixel-wide gallery and show the title caption.
                    galleryPublications.LayoutParameters.Width = 800;
                    textViewPublication.Visibility = ViewStates.Visible;
                }
                galleryPublications.Visibility = ViewStates.Visible;
                ShowListData (textViewPublication, galleryPublications, e.View, savedPosition);
                listState.position = e.Position;
            } else 
            {
                // Clicking an already open row collapses the selection instead of reloading it.
                listViewHomeCategories.DispatchSetSelected (false);
                ((CategoriesListAdapter)listViewHomeCategories.Adapter).NotifyDataSetChanged ();
            }

            listState.view = e.View;
        }

        private void categoryListButton_Click(object sender, EventArgs e)
        {
            if (galleryPublications.Visibility.Equals (ViewStates.Visible)) 
            {
                galleryPublications.Visibility = ViewStates.Gone;
                listViewHomeCategories.DispatchSetSelected (false);
                ((CategoriesListAdapter)listViewHomeCategories.Adapter).NotifyDataSetChanged ();
            }
            savedPosition = -1;
        }

        private void ShowListData(TextView textViewPublication, Gallery galleryPublications, View view, int position)
        {
            // Row 0 isn't a category gallery. It toggles the restore and edit buttons, whose Click
            // handlers are removed before they are added so each runs once per tap.
            if (position.Equals (0))
            {
                Button buttonRestorePurchased = (Button)view.FindViewById (Resource.Id.button_restore_purchased);
                buttonEditDone = (Button)view.FindViewById (Resource.Id.buttonEditDone);

                if (buttonRestorePurchased.Visibility.Equals (ViewStates.Gone))
                {
                    buttonRestorePurchased.Visibility = ViewStates.Visible;
                    buttonEditDone.Visibility = ViewStates.Visible;
                }
                else
                {
                    buttonRestorePurchased.Visibility = ViewStates.Gone;
                    buttonEditDone.Visibility = ViewStates.Gone;
                }
                buttonRestorePurchased.Click -= buttonRestorePurchased_Click;
                buttonRestorePurchased.Click += buttonRestorePurchased_Click;
                buttonEditDone.Click -= buttonEditDone_Click;
                buttonEditDone.Click += buttonEditDone_Click;

            }
            else
            {
                if (galleryPublications.Visibility.Equals (ViewStates.Gone)) 
                {
                    if (Torritix.PrintStand.Mobile.Services.Utils.State.isPhone.Equals (false)) 
                    {
                        textViewPublication.Visibility = ViewStates.Visible;
                    }
                    galleryPublications.Visibility = ViewStates.Visible;
                }
                // The clicked row position indexes the categories adapter.
                categoryId = categoriesAdapter [position].Id;

                publications = Factory.Publications.GetPublicationsByCategory (categoryId, filter);

                publicationsAdapter = new PublicationsListAdapter (this, () => 
                { 
                    return publications; 
                });
                // Each publication cover is fetched on request. Completion is handled in
                // cdn_DownloadIssueCoverFinished.
                publicationsAdapter.OnDownloadRequested += (Publication pub) => 
                { 
                    Factory.CDN.DownloadIssueCoverAsync (pub.LastIssue);
                };

                galleryPublications.Adapter = publicationsAdapter;                

                galleryPublications.SetCallbackDuringFling (true);
                // Handlers are removed before they are added, so reopening a category keeps one
                // ItemSelected and one ItemClick handler.
                galleryPublications.ItemSelected -= gallery_ItemSelected;
                galleryPublications.ItemSelected += gallery_ItemSelected;
                galleryPublications.ItemClick -= gallery_ItemClick;
                galleryPublications.ItemClick += gallery_ItemClick;
            }
        }

        private void buttonEditDone_Click(object sender, EventArgs e)
        {
            // Toggles on the displayed text, so the button must start with "Edit" or "Done".
            if (buttonEditDone.Text.Equals ("Edit"))
            {
                buttonEditDone.Text = "Done";
            }
            else 
            {
                buttonEditDone.Text = "Edit";
            }
        }

        private void buttonRestorePurchased_Click(object sender, EventArgs e)
        {
        }

        private void gallery_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            GC.Collect ();
            Intent activityPublication = new Intent(this, typeof(IssueView));
            // Gallery positions index the same list the adapter returns, so e.Position lines up
            // with publications.
            activityPublication.PutExtra ("Title", publications[e.Position].Title);
            activityPublication.PutExtra ("Position", e.Position);
            activityPublication.PutExtra ("PublicationId", publications[e.Position].Id);
            this.StartActivity (activityPublication);
        }

        /// <summary>
        /// This method is the event handler for the Gallery gallery_publications.
        /// When assigned to the gallery and when fired it puts the new string into the textViewPublication view.
        /// </summary>
        /// <param name="sender">Sender. The sender of the event.</param>
        /// <param name="e">Event parameter.</param>
        private void gallery_ItemSelected (Object sender, AdapterView.ItemSelectedEventArgs e)
        {
            textViewPublication.Text = publications [e.Position].Title;
        }
        #endregion

        #region Public methods

        public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged (newConfig);

            // Rebuilds the open category after rotation; listState.position is -1 when none has
            // been opened, and then there is nothing to rebuild.
            if (listState.position != -1)
                ShowListData (textViewPublication, galleryPublications, view, listState.position);
        }

        protected override void OnDestroy ()
        {
            // Pairs with the subscription in the constructor, so a destroyed screen is released.
            Factory.CDN.DownloadIssueCoverFinished -= cdn_DownloadIssueCoverFinished;
            base.OnDestroy ();
        }

        protected override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState (outState);
            // Restored in timer_Elapsed to replay the category click.
            outState.PutInt ("savedPosition", savedPosition);
            outState.PutLong ("Id", id);
        }

        public override Java.Lang.Object OnRetainNonConfigurationInstance ()
        {
            // Keeps the last clicked row view across a configuration change.
            return view;
        }
        #endregion
    }
}
