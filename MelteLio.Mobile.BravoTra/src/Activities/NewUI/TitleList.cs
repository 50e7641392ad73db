/*
 * Lists the configured publications, one row per title, and lets the user expand a row's
 * description, open a title's detail screen or see a help overlay. OnCreate builds the publication
 * list in config.Titles order and gives TitleListAdapter a function that returns it. The adapter
 * caches each row's banner drawable id by position; in GetView it sizes the banner by orientation
 * and display width and attaches click listeners. A banner click starts TitleDetail with the row
 * position and finishes this activity, while a toggle click calls ToggleDescription, which
 * animates that row's description scroll view with ExpandAnimation.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang.Ref;
using ValvoLin.Utilities;
using Torritix.PrintStand.Mobile.ViewModels;
using System.Collections.Generic;
using Android.Text;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities.Services;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Services.Utils;
using static Android.Views.View;
using System.Linq;
using System.Collections;

namespace MelteLio.Mobile.BravoTra.Activities.NewUI
{
    /// <summary>
    /// Orientation, screen-size and keyboard changes do not recreate the activity;
    /// OnConfigurationChanged is called instead.
    /// </summary>
    [Activity(Label = "Title List", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class TitleList : BaseActivity
    {
        private TorritixConfiguration config;
        private TitleListAdapter adapter;
        private ListView titleListView;
        private List<Publication> publications;
        
        /// <summary>
        /// The configuration is read at construction, so it is available before OnCreate builds the
        /// list.
        /// </summary>
        public TitleList()
        {
            this.config = Factory.Configuration.GetConfig();
        }


        protected override void OnPause()
        {
            base.OnPause();
            
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Phones are locked to portrait.
            if (State.isPhone.Equals(true))
            {
                this.RequestedOrientation = ScreenOrientation.Portrait;
            }
            SetContentView(Resource.Layout.TitleList);
            this.titleListView = FindViewById<ListView>(Resource.Id.lvTitleList);
            // Publications are added in config.Titles order, so a row's position is the same index
            // that TitleDetailItem uses into config.Titles.
            this.publications = new List<Publication>(config.Titles.Count);
            foreach (int id in this.config.Titles)
            {
                this.publications.Add(Factory.Publications.ById(id));
            }

            // The adapter receives a function that returns the field, not a copy of the list.
            this.adapter = new TitleListAdapter(this, () => this.publications);
            this.titleListView.Adapter = this.adapter;

            var message = Intent.GetStringExtra("PublisherMessage");
            // The optional "PublisherMessage" extra is logged and then shown in a dialog.
            if (message != null)
            {
                Log.Info("TitlesList Custom message", message);
                this.ShowDialog("PublisherMessage", null, message);
            }
        }


        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            
            // Detaching, disposing and replacing the adapter makes every row be inflated and sized
            // again, since GetView reads the current orientation.
            this.titleListView.Adapter = null;
            this.adapter.Dispose();
            this.adapter = new TitleListAdapter(this, () => this.publications);
            this.titleListView.Adapter = this.adapter;
            // A visible help overlay is positioned again for the new layout.
            if (rlHelp!=null && rlHelp.Visibility == ViewStates.Visible)
           {
                SetHelpScreenImage();
           }
           
        }

        /// <summary>
        /// Works only for a row currently on screen: ListView children are the visible rows, so
        /// position 5 with first visible position 3 is child 2. An empty scroll view expands to the
        /// description container's height; otherwise it animates back to 0 over 150 ms, starting
        /// from its current layout height.
        /// </summary>
        public void ToggleDescription(int position)
        {
            var container = titleListView.GetChildAt(position - titleListView.FirstVisiblePosition);

            var scrollView = container.FindViewById<ScrollView>(Resource.Id.titleDescriptionScrollView);
            var titleDescriptionContainer = container.FindViewById<LinearLayout>(Resource.Id.titleDescriptionContainer);
            var imageBanner = container.FindViewById<ImageView>(Resource.Id.titleDescriptionImage);
            var imageBannerContainer = imageBanner.Parent as LinearLayout;
           
            var titleDescContainer = titleDescriptionContainer.Parent as LinearLayout;

            titleDescriptionContainer.Visibility = ViewStates.Visible;
            
            titleDescriptionContainer.Measure(0, 0);
            titleDescriptionContainer.Measure(0, 0);
            scrollView.Measure(0, 0);
            imageBannerContainer.Measure(0, 0);

            int animatingHeight=0;
                if (scrollView.Height == 0)
                {
                    animatingHeight = titleDescriptionContainer.Height;
                }
                else
                {
                    animatingHeight = 0;
                }  

            var animation = new ExpandAnimation(scrollView, animatingHeight);
            animation.Duration = 150;
            scrollView.StartAnimation(animation);
            container.RequestLayout();                               
        }

        /// <summary>
        /// Both help images are hidden first and are shown again only once HelpScreen has
        /// positioned them.
        /// </summary>
        public void SetHelpScreen()
        {
            var imageHelpArrow = (ImageView)FindViewById(Resource.Id.ivHelpArrow);
            var imageHelpScreen = (ImageView)FindViewById(Resource.Id.ivHelpScreen);
            imageHelpArrow.Visibility = ViewStates.Gone;
            imageHelpScreen.Visibility = ViewStates.Gone;

            // When helpShowed is set, positioning waits 550 ms on a background task. The
            // continuation runs off the UI thread, so it posts HelpScreen back through
            // RunOnUiThread.
            if (helpShowed)
            {
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(550);
                    return titleListView;
                }).ContinueWith((res) =>
                {
                    RunOnUiThread(()=>
                    {
                        HelpScreen(res.Result);
                    });
                   
                });
            }
            else
                HelpScreen(this.titleListView);  
        }

        /// <summary>
        /// Positions the help images against the first list row. 0 - FirstVisiblePosition is row
        /// 0's child index, which is out of range once the list is scrolled (first visible 2 gives
        /// -2). GetChildAt then returns null, and the method returns with the images still hidden.
        /// </summary>
        private void HelpScreen(ListView listView)
        {
            var childrenContainer = listView.GetChildAt(0 - listView.FirstVisiblePosition);
            if (childrenContainer == null)
                return;

            var imageHelpArrow = (ImageView)FindViewById(Resource.Id.ivHelpArrow);
            var imageHelpScreen = (ImageView)FindViewById(Resource.Id.ivHelpScreen);

            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                int[] location = new int[2];
                var toggleDescriptionBtn = childrenContainer.FindViewById(Resource.Id.toggleDescription);
                toggleDescriptionBtn.GetLocationOnScreen(location);
                // Centers the arrow under the toggle button: a button at x 100, 80 wide, with an
                // arrow 40 wide gives 100 + 40 - 20 = 120. The arrow's y is the button's bottom
                // edge less the status bar height.
                imageHelpArrow.SetX(location[0] + toggleDescriptionBtn.Width / 2 - imageHelpArrow.Drawable.IntrinsicWidth / 2);
                imageHelpArrow.SetY(location[1] + toggleDescriptionBtn.Height - StatusBarHeight);
            }
     
            var imageBanner=childrenContainer.FindViewById<ImageView>(Resource.Id.titleDescriptionImage);
            int[] locationImage = new int[2];
            DisplayMetrics displaymetrics = new DisplayMetrics();
           
            WindowManager.DefaultDisplay.GetMetrics(displaymetrics);


            imageBanner.GetLocationOnScreen(locationImage);

            var container = imageBanner.Parent as LinearLayout;
            // The help image sits at 8% of the display width from the left, e.g. 86 px on a 1080
            // px display, since the cast truncates 86.4.
            imageHelpScreen.SetX((int)(displaymetrics.WidthPixels * 0.08));
            imageHelpScreen.SetY((locationImage[1] - ConvertInPixels(StatusBarHeight)) + (ConvertInPixels(container.Height) - locationImage[1]) / 2 - imageHelpScreen.Drawable.IntrinsicHeight / 2);

            // The arrow is shown only in portrait, the only orientation in which its position is
            // computed.
            imageHelpArrow.Visibility = Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait ? ViewStates.Visible : ViewStates.Gone;
            imageHelpScreen.Visibility = ViewStates.Visible;
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {           
            // Consuming Back on key down keeps the default handling from running; OnKeyUp does the
            // real work.
            if (keyCode.Equals(Keycode.Back))
                return true;
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Back first closes a visible help overlay and clears helpShowed; otherwise the task
            // moves to the background rather than finishing the activity.
            if (keyCode.Equals(Keycode.Back))
            {
                if (this.rlHelp.Visibility == ViewStates.Visible)
                {
                    this.rlHelp.Visibility = ViewStates.Gone;
                    helpShowed = false;
                }
                else
                    this.MoveTaskToBack(true);
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {

            base.OnActivityResult(requestCode, resultCode, data);
            // Only request code 4 returning OK changes the button text to the logout label; the
            // popup menu is toggled after any result.
            if (requestCode.Equals(4)
                && resultCode.Equals(Result.Ok))
            {
                this.buttonLoginLogout.Text = this.Resources.GetString(Resource.String.logout_btn_text);
            }

            this.TogglePopupMenu();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Disposing the adapter clears the click listeners it set.
            this.adapter.Dispose();
        }


        /// <summary>
        /// Binds publications to row views. Each row's banner id is cached by position when the
        /// adapter is constructed.
        /// </summary>
        public class TitleListAdapter : TorritixBaseAdapter<Publication>
        {
            private Activity context;
            private Button buttonToggleDescription;
            private ImageView imageBanner;
            private Dictionary<int, int> mMemoryCache;

            public TitleListAdapter(Activity context, Func<IEnumerable<Publication>> dataProvider)
                : base(ServiceFactory.Instance, dataProvider)
            {
                this.context = context;
                InitializeMemoryCache();
            }

            /// <summary>
            /// Maps each position to the drawable named "banner_" plus the publication id,
            /// lower-cased, in data order. GetIdentifier yields 0 for a title with no such
            /// drawable. The map is built only here, so GetView relies on positions matching the
            /// data at construction time.
            /// </summary>
            public void InitializeMemoryCache()
            {
                mMemoryCache = new Dictionary<int, int>();
                int counter = 0;
                foreach (var publication in data)
                {
                    int bannerId= context.Resources.GetIdentifier(("banner_"+publication.Id).ToLower(), "drawable", context.PackageName);
                    mMemoryCache.Add(counter, bannerId);
                    counter++;
                }
            }
                      

            public override Java.Lang.Object GetItem(int position)
            {
                return base.GetItem(position);
            }

            /// <summary>
            /// Both click listeners are replaced on every call with new objects holding this
            /// position, so a recycled row acts on the title it now shows.
            /// </summary>
            public override View GetView(int position, View v, ViewGroup parent)
            {

               // A row is inflated only when no recycled view is given, and either one is set up for
               // this position: a recycled row still shows the title it was last set up for.
               if (v == null)
                    {
                        LayoutInflater inflater  = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                        v = inflater.Inflate(Resource.Layout.TitleDetailItem, null);              
                    }
                        // imageBanner and buttonToggleDescription keep only the views of the most
                        // recently bound row.
                        this.imageBanner = v.FindViewById<ImageView>(Resource.Id.titleDescriptionImage);

                            imageBanner.SetWillNotCacheDrawing(false);                          
                            imageBanner.SetWillNotDraw(false);
                        // Positions beyond those cached at construction are not in the dictionary,
                        // and its indexer throws for them.
                        imageBanner.SetImageResource(mMemoryCache[position]);
                       
                        var titleDescription = v.FindViewById<TextView>(Resource.Id.titleDescription);
                    var titleDescriptionContainer = v.FindViewById<ScrollView>(Resource.Id.titleDescriptionScrollView);

                    var windowManager = context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();

                        imageBanner.Measure(0, 0);
                    //Arbitrary set values
                    if (context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                    {
                        Drawable drawable = imageBanner.Drawable;
                        // In landscape the banner is 60% of the display width, e.g. 648 px on a
                        // 1080 px display.
                        imageBanner.LayoutParameters.Width = Convert.ToInt32(windowManager.DefaultDisplay.Width * 0.6);
                        // A title with no banner drawable has no ratio to keep.
                        if (drawable != null)
                            imageBanner.LayoutParameters.Height = System.Convert.ToInt32(imageBanner.LayoutParameters.Width * drawable.IntrinsicHeight / drawable.IntrinsicWidth);
                        // This fixed value is the height the banner keeps in landscape; the
                        // description scroll view copies it.
                        imageBanner.LayoutParameters.Height = 220;

                        titleDescriptionContainer.LayoutParameters.Height = imageBanner.LayoutParameters.Height;
                    }
                    else
                    {
                        // A title with no banner drawable keeps the layout's height.
                        if (imageBanner.Drawable != null && windowManager.DefaultDisplay.Width < 600)
                            imageBanner.LayoutParameters.Height = Convert.ToInt32(Math.Floor((windowManager.DefaultDisplay.Width - 4) * (float)imageBanner.Drawable.IntrinsicHeight / imageBanner.Drawable.IntrinsicWidth));
                        else if (imageBanner.Drawable != null)
                        {
                            // Wider displays scale the measured width by the drawable's ratio,
                            // floor it, divide by density and subtract 8. For example, a measured
                            // width of 1000 with an 800x200 drawable at density 2 gives 250 / 2 =
                            // 125, then 117.
                            imageBanner.LayoutParameters.Height = Convert.ToInt32(Math.Floor((imageBanner.MeasuredWidth * (float)imageBanner.Drawable.IntrinsicHeight / imageBanner.Drawable.IntrinsicWidth))/context.Resources.DisplayMetrics.Density);
                            //To add padding
                            imageBanner.LayoutParameters.Height = imageBanner.LayoutParameters.Height - 8;
                        }
                            // The toggle button gets a listener only in portrait.
                            buttonToggleDescription = v.FindViewById<Button>(Resource.Id.toggleDescription);
                            buttonToggleDescription.SetOnClickListener(new ToggleButtonClickListener(context, position));
                    }
                    windowManager.Dispose();
                        // The description text comes from data at the same position as the cached
                        // banner id.
                        titleDescription.Text = data[position].Description;
                        imageBanner.SetOnClickListener(new ImageBunnerClickListener(context, position));
                                           
               
                return v;
            }

            /// <summary>
            /// After base disposal, the listeners on the last bound banner and toggle button are
            /// cleared; listeners on other rows are not touched here.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (buttonToggleDescription != null)
                    this.buttonToggleDescription.SetOnClickListener(null);
                if(imageBanner != null)
                    imageBanner.SetOnClickListener(null);
            }


            /// <summary>
            /// Row ids are publication ids, not positions.
            /// </summary>
            public override long GetItemId(int position)
            {
                return this.data[position].Id;
            }

            /// <summary>
            /// Opens the detail screen for the row position captured when the row was bound.
            /// </summary>
            public class ImageBunnerClickListener : Java.Lang.Object, IOnClickListener
            {

                private Context context;
                private int position;
                public ImageBunnerClickListener(Context context, int position)
                {
                    this.context = context;
                    this.position = position;
                }
                public void OnClick(View v)
                {

                    System.GC.Collect();
                    // The row position is passed as the "TitleDetailItem" extra. The list then
                    // finishes itself, so context must be a TitleList or the cast throws.
                    Intent intent = new Intent(context, typeof(TitleDetail));
                    intent.PutExtra("TitleDetailItem", position);
                    context.StartActivity(intent);
                    ((TitleList)context).Finish();
                }
            }

            /// <summary>
            /// Sends the toggle back to TitleList with the row position captured when the row was
            /// bound.
            /// </summary>
            public class ToggleButtonClickListener : Java.Lang.Object, IOnClickListener
            {
                private Context context;
                private int position;

                public ToggleButtonClickListener(Context context,int position)
                {
                    this.context = context;
                    this.position = position;
                }

                /// <summary>
                /// context must be the TitleList that owns this adapter, otherwise the cast throws.
                /// </summary>
                public void OnClick(View v)
                {
                    ((TitleList)context).ToggleDescription(position);

                }
            }
        }
    }
}
