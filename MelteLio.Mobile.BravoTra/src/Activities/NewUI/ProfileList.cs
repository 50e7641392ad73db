/*
 * Shows one publication per page of a ViewPager and lets the user expand that page's description
 * with an animation. PublicationPagerAdapter builds a TitleDetailItem for each position up to a
 * fixed count. The fragment maps its position through the configured title list to a publication,
 * inflates its layout and sizes the banner by orientation and display width. OnViewCreated then
 * finds the enclosing pager, sets it to the collapsed height and stores that height. Each touch-up
 * on the toggle button (wired only in portrait) uses ExpandAnimation to animate the pager and the
 * description scroll view between collapsed and expanded heights, and flips the toggle flag.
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
using Android.Text;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Views.Animations;
using static MelteLio.Mobile.BravoTra.Activities.NewUI.TitleList;

namespace MelteLio.Mobile.BravoTra.Activities.NewUI
{
    public class PublicationPagerAdapter: FragmentPagerAdapter
    {
        /// <summary>
        /// Number of pages, fixed at construction; the context argument passed alongside it is not
        /// kept.
        /// </summary>
        private int count;
        public PublicationPagerAdapter(Context context, Android.Support.V4.App.FragmentManager fm,int count) : base(fm)
        {
            this.count = count;
        }

        public override int Count
        {
            get
            {
                return this.count;
            }
        }

        /// <summary>
        /// FragmentPagerAdapter calls this only when it holds no fragment for the position yet; the
        /// position becomes the fragment's index into the configured title list.
        /// </summary>
        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return new TitleDetailItem(position);
        }

    }

    /// <summary>
    /// Fragment for one title page. position indexes config.Titles, while pager, pagerHeight and
    /// toggle carry state from OnViewCreated into the description toggle.
    /// </summary>
    [Activity(Label = "")]
    public class TitleDetailItem : BaseFragment
    {
        private ImageView imageViewTitle;
        private Publication publication;
        private TorritixConfiguration config;
        private int position;
        Context context;
        private int requestPublicationCode = 1;
        

        private TextView titleDescription;
        private LinearLayout titleDescriptionContainer;

        /// <summary>
        /// Collapsed pager height computed in OnViewCreated; the expand branch of ToggleDescription
        /// adds the shown description height to it.
        /// </summary>
        private int pagerHeight;
        private int scrollViewHeight;
        Button toggleDescription;
        ScrollView scrollView;
        ViewPager pager;
        public int height;
        /// <summary>
        /// True while the description is expanded; flipped at the end of each ToggleDescription
        /// call.
        /// </summary>
        bool toggle;


        /// <summary>
        /// The framework recreates fragments through this constructor, so position then comes from
        /// the saved bundle in OnCreate.
        /// </summary>
        public TitleDetailItem()
        {
        }

        public TitleDetailItem(int position)
        {
            this.position = position;
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            context = Activity.BaseContext;
            // A restored fragment takes its position from the saved state instead of the default
            // 0, so it maps to the same title as before.
            if (bundle != null)
                position = bundle.GetInt("position");
          
            config = Factory.Configuration.GetConfig();
            // The position is an index into the configured title ids; that id selects the
            // publication whose description is shown.
            this.publication = Factory.Publications.ById(config.Titles[this.position]);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Saved under the same key that OnCreate reads back.
            outState.PutInt("position", position);
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.TitleDetailItem, container, false);
            view.Tag = position;
            this.imageViewTitle = view.FindViewById<ImageView>(Resource.Id.titleDescriptionImage);
            context = Activity.BaseContext;     

            // Banner drawables are looked up by name: "banner_" plus the title id, lower-cased.
            // Android's GetIdentifier returns 0 when no such drawable exists.
            int identifier = Resources.GetIdentifier(("banner_"+config.Titles[position]).ToLower(), "drawable", context.PackageName);
            imageViewTitle.SetImageResource(identifier);

            
            // Measuring with unspecified specs fills MeasuredWidth, which the wide-portrait branch
            // below reads before any layout pass.
            imageViewTitle.Measure(0, 0);

            var windowManager = context.GetSystemService(Context.WindowService).JavaCast<IWindowManager>();
           


            this.titleDescription = view.FindViewById<TextView>(Resource.Id.titleDescription);
            titleDescription.SetText(publication.Description, TextView.BufferType.Normal);
            titleDescriptionContainer = view.FindViewById<LinearLayout>(Resource.Id.titleDescriptionContainer);
            scrollView = view.FindViewById<ScrollView>(Resource.Id.titleDescriptionScrollView);
            toggleDescription = view.FindViewById<Button>(Resource.Id.toggleDescription);
            
            if(Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                //LANDSCAPE
                var drawable = imageViewTitle.Drawable;
                // In landscape the banner takes 60% of the display width, e.g. 768 px on a 1280 px
                // wide display.
                imageViewTitle.LayoutParameters.Width = Convert.ToInt32(windowManager.DefaultDisplay.Width * 0.6);
               
                decimal relation = 1;
                if (drawable != null)
                {
                    relation = drawable.IntrinsicHeight / drawable.IntrinsicWidth;
                }
                imageViewTitle.LayoutParameters.Height = Convert.ToInt32(imageViewTitle.LayoutParameters.Width * relation);

                // This fixed value is the height the banner keeps in landscape; the scroll view
                // copies it on the next line.
                imageViewTitle.LayoutParameters.Height = 220; //Arbitrary value

                scrollView.LayoutParameters.Height = imageViewTitle.LayoutParameters.Height;
                              

            }
            else
            {
                // On narrow portrait screens the banner spans the display width minus 4 px,
                // keeping its aspect ratio. For example, width 480 with an 800x200 drawable gives
                // floor(200*476/800) = 119. A title with no banner drawable keeps the layout's height.
                if (imageViewTitle.Drawable != null && windowManager.DefaultDisplay.Width < 600)
                    imageViewTitle.LayoutParameters.Height = Convert.ToInt32(Math.Floor((imageViewTitle.Drawable.IntrinsicHeight * (windowManager.DefaultDisplay.Width - 4) / (float)imageViewTitle.Drawable.IntrinsicWidth)));
                else if (imageViewTitle.Drawable != null)
                    imageViewTitle.LayoutParameters.Height = Convert.ToInt32(Math.Floor((imageViewTitle.MeasuredWidth * imageViewTitle.Drawable.IntrinsicHeight / (float)imageViewTitle.Drawable.IntrinsicWidth))/Resources.DisplayMetrics.Density);

                var titleDescContainer = toggleDescription.Parent as LinearLayout;
                titleDescContainer.Measure(0, 0);
                // Only portrait pages get the handler. Otherwise ToggleDescription is reached only
                // through pager_PageScrolled, which needs toggle already set.
                toggleDescription.Touch += toggleDescription_Touch;

            }
            // Releases the managed wrapper obtained by JavaCast; the display width has already
            // been read.
            windowManager.Dispose();
            return view;
        }

        void toggleDescription_Touch(object sender, View.TouchEventArgs e)
        {
            // Acting on the Up action only gives one toggle per tap rather than one per touch
            // event.
            if (e.Event.Action == MotionEventActions.Up)
            {   
                this.ToggleDescription();
            }
        }

        /// <summary>
        /// Expands when the description scroll view has zero height, otherwise collapses. It relies
        /// on pager and pagerHeight from OnViewCreated, so it must not run before that method has
        /// found the pager.
        /// </summary>
        void ToggleDescription()
        {
            

            var imageBannerContainer = imageViewTitle.Parent as LinearLayout;

            var titleDescContainer = toggleDescription.Parent as LinearLayout;

            titleDescriptionContainer.Visibility = Android.Views.ViewStates.Visible;
            titleDescContainer.Measure(0, 0);
            titleDescriptionContainer.Measure(0, 0);
            scrollView.Measure(0, 0);

            imageBannerContainer.Measure(0, 0);

            int animatingHeight = 0;
            var initialHeight = 0;
            // Zero height means the description is collapsed, so this branch expands it.
            if (scrollView.Height == 0)
            {
                animatingHeight = titleDescContainer.MeasuredHeight + titleDescContainer.PaddingBottom
                    + imageBannerContainer.PaddingBottom + imageBannerContainer.PaddingTop
                    + titleDescriptionContainer.Height
                    + imageViewTitle.LayoutParameters.Height
                    + pager.PaddingBottom + pager.PaddingTop;

                var maxAllowedHeight = 500;
                var barHeight=((TitleDetail)base.Activity).TitleBar.MeasuredHeight;
                initialHeight = titleDescriptionContainer.Height;
                // On phones the shown description is capped at 500 px; e.g. a 650 px description
                // expands the scroll view only to 500.
                if (State.isPhone && titleDescriptionContainer.Height > maxAllowedHeight)
                {
                    initialHeight = maxAllowedHeight;
                }
                   // The expanded pager is the collapsed height plus the shown description:
                   // pagerHeight 400 and initialHeight 500 give a target of 900.
                   animatingHeight = pagerHeight + initialHeight;
                
            }
            else
            {
                // Collapsing returns the pager to the same sum OnViewCreated uses for the
                // collapsed height, recomputed from current measurements.
                animatingHeight = titleDescContainer.MeasuredHeight + titleDescContainer.PaddingBottom
                   + imageBannerContainer.PaddingBottom + imageBannerContainer.PaddingTop
                   + imageViewTitle.LayoutParameters.Height
                   + pager.PaddingBottom + pager.PaddingTop;

                // ExpandAnimation reads its start height from the layout parameters when it is
                // built. Zeroing them here makes the scroll view drop to 0 at once, while only the
                // pager animates down.
                scrollView.LayoutParameters.Height = 0;

                initialHeight = 0;
            }
            imageBannerContainer = null;    
            titleDescContainer = null;

            // Both animations run for 150 ms and start together; each one starts from its view's
            // current layout height.
            var pagerAnimation = new ExpandAnimation(pager, animatingHeight);
            pagerAnimation.Duration = 150;
            var scrollViewAnimation = new ExpandAnimation(scrollView, initialHeight);
            scrollViewAnimation.Duration = 150;

            scrollView.StartAnimation(scrollViewAnimation);
            pager.StartAnimation(pagerAnimation);

            toggle = !toggle;
        }

        /// <summary>
        /// Collapses an expanded description; does nothing while it is collapsed.
        /// </summary>
        public void pager_PageScrolled()
        {
            if (toggle)
            {
                this.ToggleDescription();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
        }

      
        /// <summary>
        /// Any exception while releasing the banner and context is swallowed, so base.OnDestroy
        /// still runs.
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                imageViewTitle.SetImageDrawable(null);
                imageViewTitle.Dispose();
                context.Dispose();
            }
            catch { }
            finally { base.OnDestroy(); }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Searched from the root view rather than from this fragment's view. If it is not
            // found, no height is set and pagerHeight stays 0.
            pager = imageViewTitle.RootView.FindViewById<ViewPager>(Resource.Id.pager);
            if (pager != null)
            {
                var imageBannerContainer = imageViewTitle.Parent as LinearLayout;
                imageBannerContainer.Measure(0, 0);

                var titleDescContainer = toggleDescription.Parent as LinearLayout;
                titleDescContainer.Measure(0, 0);
                scrollViewHeight = scrollView.LayoutParameters.Height;
                if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    // In landscape the scroll view matches the banner height, as in OnCreateView.
                    scrollView.LayoutParameters.Height = imageViewTitle.LayoutParameters.Height;
                    // Collapsed height is the toggle row's measured height and bottom padding,
                    // plus the banner container's vertical padding, the banner height and the
                    // pager's vertical padding. Both orientations use the same sum.
                    height = titleDescContainer.MeasuredHeight + titleDescContainer.PaddingBottom
                    + imageBannerContainer.PaddingBottom + imageBannerContainer.PaddingTop
                    + imageViewTitle.LayoutParameters.Height
                    + pager.PaddingBottom + pager.PaddingTop;
                }
                else
                    height = titleDescContainer.MeasuredHeight + titleDescContainer.PaddingBottom
                    + imageBannerContainer.PaddingBottom + imageBannerContainer.PaddingTop
                    + imageViewTitle.LayoutParameters.Height
                    +pager.PaddingBottom+pager.PaddingTop;

                // Setting the pager height and keeping it in pagerHeight gives ToggleDescription
                // the base it adds the description to.
                pager.LayoutParameters.Height = height;
                pagerHeight = height;
                imageBannerContainer.Dispose();
            }
        }

    }

    /// <summary>
    /// Animates a view's layout height linearly from a start value to a target value, requesting a
    /// new layout on each frame.
    /// </summary>
    internal class ExpandAnimation : Animation
    {
        private int targetHeight;
        private int initialHeight;
        private int difference;
        private View view;
        public ExpandAnimation(View view, int targetHeight)
        {
            this.Initialize(view, targetHeight);
        }

        public ExpandAnimation(View view, int targetHeight, int initialHeight)
        {
            this.Initialize(view, targetHeight, initialHeight);
        }

        void Initialize(View view, int targetHeight)
        {
            // Without an explicit start, the view's layout-parameter height at construction time
            // is used.
            this.Initialize(view, targetHeight, view.LayoutParameters.Height);
        }


        void Initialize(View view, int targetHeight, int initialHeight)
        {

            this.view = view;
            this.targetHeight = targetHeight;
            this.initialHeight = initialHeight;
            // The difference may be negative, in which case the view shrinks.
            this.difference = targetHeight - initialHeight;
        }

        protected override void ApplyTransformation(float interpolatedTime, Android.Views.Animations.Transformation t)
        {
            
            // E.g. start 300, target 800, interpolated time 0.5: 300 + (int)(500 * 0.5) = 550.
            // RequestLayout makes the new height take effect on that frame.
            int height = this.initialHeight + (int)(this.difference * interpolatedTime);
            view.LayoutParameters.Height = height;
            view.RequestLayout();

        }
    }
}
