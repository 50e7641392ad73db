/*
 * Shows one issue's PDF in a TorritixPdfViewer, overlaid with toolbars, a thumbnail gallery, a
 * seek bar, a table-of-contents panel, a bookmark toggle and inline video playback. OnCreate
 * builds the viewer through InitializePdf, loads the path from the intent and then wires the
 * controls so that each one keeps the others in step. Dragging the seek bar selects a gallery
 * item. Selecting a gallery item updates the page label and the seek bar, while clicking one or
 * picking a TOC entry moves the viewer. Each viewer page change can hide the toolbars and
 * refreshes the bookmark icon in the background. The shared flags showed, hideBars and
 * navigationItemClicked decide whether a page change hides the bars, and OnRelease unhooks
 * everything when the activity is destroyed.
 */
namespace MelteLio.Mobile.BravoTra.Activities{    using System;
    using System.Collections.Generic;           
    using System.Threading.Tasks;

    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Net;
    using Android.OS;
    using Android.Provider;
    using Android.Util;
    using Android.Views;
    using Android.Views.Animations;
    using Android.Widget;
    using Android.Support.V4.App;

    using ValvoLin.Utilities;

    using MelteLio.Mobile.BravoTra.Adapters;
    using MelteLio.Mobile.BravoTra.Utils;

    using Torritix.PrintStand.Mobile.Domain;
    using Torritix.PrintStand.Mobile.Services;
    using Torritix.PrintStand.Mobile.Services.Utils;
    using Torritix.PrintStand.Mobile.ViewModels;

    using TorritixPdfViewer = Pdftroncustomizations.TorritixPdfViewer;
    using CustomToolManager = Pdftroncustomtools.CustomToolManager;
    using Orientation = Android.Content.Res.Orientation;

    using Android.Content.PM;
    using Java.Lang;

    using GC = System.GC;

    using US.Torrino.Ecogallery;

	/// <summary>
	/// Because ScreenSize, Orientation and KeyboardHidden are listed as handled, Android does not
	/// recreate the activity on rotation. It calls OnConfigurationChanged instead, which is why
	/// that method rebuilds the orientation-dependent layout by hand.
	/// </summary>
	[Activity (Label = "Torritix Pubpit",
               Icon = "@drawable/icon",
               ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class PublicationDetail : BaseFragmentActivityV4
    {
        #region Members

        /// <summary>
        /// Located by InitializePdf after the content view is set. CurrentPage is 1-based, while
        /// gallery positions and seek bar progress are 0-based, so the code converts with +1 and -1
        /// throughout.
        /// </summary>
        public TorritixPdfViewer _viewer;
        private EcoGallery galleryThumbnails;
        private DocumentThumbnailsAdapter adapter;
        private Button buttonBookmark;
        private SeekBar seekBar;
        private TextView textViewPageNumber;
        private TextView textViewIssueDetails;
		public LinearLayout llToolbarBottom;
		public LinearLayout llOverlay;
        private RelativeLayout rlToolbarTop;
        private RelativeLayout rlBottomBarButtons;
        private VideoView videoView;

        /// <summary>
        /// Assigned by VideoClicked's local of the same name is not this field; this public field
        /// is not written in the code below.
        /// </summary>
        public string url;
        /// <summary>
        /// Suffix appended to the page label, built from the page count; a 24-page document gives
        /// "/24".
        /// </summary>
        public string pages;
        /// <summary>
        /// Single suits portrait; SetPdfOrientation switches it to the facing mode in landscape and
        /// pushes it to the viewer.
        /// </summary>
        private PagePresentationModes pageMode = PagePresentationModes.Single;
        /// <summary>
        /// Starts at -1 so the first page-change event always differs from it and is processed.
        /// </summary>
        private int prevPage = -1;
        /// <summary>
        /// Key 0 holds the bookmark_on drawable and key 1 the bookmark_off drawable; both are
        /// reloaded in OnResume, and the page-change handler compares the button background against
        /// these instances.
        /// </summary>
        private Dictionary<int, Drawable> bookmarkFlags;
        
        private CustomToolManager customToolManager;

        /// <summary>
        /// Runtime total memory in megabytes, used as the base for the rendered-content cache size.
        /// </summary>
        private long allowed_max;
        /// <summary>
        /// Counts the distinct page changes seen. It is zero only for the first one, so the initial
        /// page display after opening never hides the toolbars.
        /// </summary>
        public int hideBars;
        /// <summary>
        /// Static, so the value is shared by every instance; when true, InitializePdf skips both
        /// the viewer library initialization and the cache sizing.
        /// </summary>
        public static bool setRenderedCache;
        /// <summary>
        /// True while the toolbars are visible. The single-tap toggle, video start and TOC close
        /// all read it to decide what to show or hide.
        /// </summary>
        private bool showed;
        /// <summary>
        /// Set when a page change comes from a gallery click or from a TOC pick that leaves the
        /// panel open. The next page-change event then keeps the toolbars up and clears the flag.
        /// </summary>
        private bool navigationItemClicked;
        private bool alleryItemSelected;
        private bool setHelpPdfMenu;
        private string docPath;
        private bool galleryItemSelected;

        private Button buttonTextView;
        private LinearLayout llTocContainer;
        private ListView lvTocList;
        private Animation slideOut;
        private Animation slideIn;
        /// <summary>
        /// View model shared with tocFragment. Its Visible property drives the slide-in panel, and
        /// a change to SelectedToc moves the viewer through TableOfContentModelPropertyChange.
        /// </summary>
        private TableOfContentsViewModel tableOfContentVM;
        /// <summary>
        /// Replaced by a new instance over the same view model on every configuration change.
        /// </summary>
        private TocFragment tocFragment;
        private ToggleButton tbToc;
        private RelativeLayout topMenu;

        #endregion

        #region LifeCycle

        /// <summary>
        /// The order matters. InitializePdf must run before DisplayPublication because it sets the
        /// content view and finds _viewer, and the thumbnail adapter and seek bar range are built
        /// after ShowPdf so that DocPageCount reflects the loaded document.
        /// </summary>
        protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

            UIHelpers.EnsureUserLogin(this, "Not Able to Login. Cannot view Bookmarks!");
            
			InitializePdf();

            // The PDF file path passed by the launching activity.
            docPath = this.Intent.GetStringExtra("documentPath");

            DisplayPublication(docPath);

            buttonBookmark = (Button)this.FindViewById(Resource.Id.buttonBookmark);
            buttonBookmark.Click += buttonBookmark_Click;

            // Capacity 2 because only the on and off icons are stored.
            bookmarkFlags = new Dictionary<int, Drawable>(2);
            bookmarkFlags[0] = Resources.GetDrawable(Resource.Drawable.bookmark_on);
            bookmarkFlags[1] = Resources.GetDrawable(Resource.Drawable.bookmark_off);

            galleryThumbnails = FindViewById<EcoGallery>(Resource.Id.galery_thumbnails);
            seekBar = FindViewById<SeekBar>(Resource.Id.seekBar1);

            // On a phone in landscape, the default seekBar1 is hidden and the field is repointed
            // to seekBarOrientation, which stretches from the left edge to the thumbnail strip.
            // From here on, seekBar always means whichever bar is visible, and
            // OnConfigurationChanged swaps them again on rotation.
            if (Resources.Configuration.Orientation.Equals(Orientation.Landscape) && State.isPhone)
            {
                seekBar.Visibility = ViewStates.Gone;

                seekBar = FindViewById<SeekBar>(Resource.Id.seekBarOrientation);

                var linearLayoutGalleryThumbnails = FindViewById<LinearLayout>(Resource.Id.llgalleryThumbnails);
                var rlpGallery = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                rlpGallery.AddRule(LayoutRules.AlignParentLeft);
                rlpGallery.AddRule(LayoutRules.CenterVertical);
                rlpGallery.AddRule(LayoutRules.LeftOf, linearLayoutGalleryThumbnails.Id);
                seekBar.LayoutParameters = rlpGallery;
                seekBar.Visibility = ViewStates.Visible;

                rlpGallery = null;
                linearLayoutGalleryThumbnails = null;

            }
            

            // The page count sizes the adapter; SetThumbnailsAdapter then picks the image size for
            // this device and orientation and attaches the adapter.
            adapter = new DocumentThumbnailsAdapter(this, _viewer.DocPageCount, 1);
            SetThumbnailsAdapter();

            galleryThumbnails.SetSpacing(20);
            galleryThumbnails.ItemClick += galleryThumbnails_ItemClick;
            galleryThumbnails.ItemSelected += galleryThumbnails_ItemSelected;

            textViewIssueDetails = FindViewById<TextView>(Resource.Id.textViewIssueDetails);
            // One Typeface is loaded from assets and applied to both labels before being disposed
            // below; disposal happens only after both text views have been given it.
            Typeface tf = Typeface.CreateFromAsset(Assets, "Fonts/Roboto-Regular.ttf");
            textViewIssueDetails.Typeface = tf;
			textViewIssueDetails.Text = State.issue.Title;

            textViewPageNumber = FindViewById<TextView>(Resource.Id.textViewPageNumber);
            textViewPageNumber.Typeface = tf;

            pages = "/" + _viewer.DocPageCount;

            tf.Dispose();

            // The gallery's and title's parents are the bottom and top toolbars; toolbar_Touch is
            // attached to both.
            LinearLayout toolbarBottom = galleryThumbnails.Parent as LinearLayout;
            RelativeLayout toolbarTop = textViewIssueDetails.Parent as RelativeLayout; 

            toolbarBottom.Touch += toolbar_Touch;
            toolbarTop.Touch += toolbar_Touch;

            // Gallery positions are 0-based, so page 1 selects index 0.
            galleryThumbnails.SetSelection(_viewer.CurrentPage - 1);

            _viewer.PdfPageChange += _viewer_PageChange;

            seekBar.ProgressChanged += seekBar_ProgressChanged;
            // The range 0 to count-1 matches gallery indexes one to one; a 24-page document gives
            // Max 23.
            seekBar.Max = _viewer.DocPageCount - 1;
           
            llOverlay = FindViewById<LinearLayout>(Resource.Id.gridLayout1);
            llToolbarBottom = FindViewById<LinearLayout>(Resource.Id.toolbarBottom);
            rlToolbarTop = FindViewById<RelativeLayout>(Resource.Id.toolbarTop);

            buttonBookmark = FindViewById<Button>(Resource.Id.buttonBookmark);

            var home = (Button)this.FindViewById(Resource.Id.buttonHome);
            var share = (Button)this.FindViewById(Resource.Id.buttonShare);
            // Share and web buttons are hidden when their ButtonsVisibility entry is false; their
            // click handlers are still attached below.
            var config = Factory.Configuration.GetConfig();

            var blogUrl = (Button)this.FindViewById(Resource.Id.buttonWeb);
            
            var bookmarks = (Button)this.FindViewById(Resource.Id.buttonBookmarks);

            if (!config.ButtonsVisibility["buttonShare"])
            {
                share.Visibility = ViewStates.Gone;
            }
            
            if (!config.ButtonsVisibility["buttonWeb"])
            {
                blogUrl.Visibility = ViewStates.Gone;
            }

            home.Click += buttonHome_Click;
            share.Click += buttonShare_Click;
            blogUrl.Click += buttonWeb_Click;
            bookmarks.Click += buttonBookmarks_Click;

            // A non-null bundle carries what OnSaveInstanceState stored. The page defaults to 1,
            // and the toolbars are shown again only if they were visible when saved.
            if (bundle != null)
            {
                _viewer.CurrentPage = bundle.GetInt("pageNumber", 1);
                if (bundle.GetBoolean("toolbarShowed"))
                {
                    ShowToolBars();
                }
            }
            
            buttonTextView = FindViewById<Button>(Resource.Id.buttonTextView);
            buttonTextView.Click += buttonTextView_Click;

            // The same view as rlToolbarTop; raising it keeps the top toolbar drawn above the TOC
            // container.
            topMenu = FindViewById<RelativeLayout>(Resource.Id.toolbarTop);
            topMenu.BringToFront();

            tbToc = FindViewById<ToggleButton>(Resource.Id.tbToc);
            var issue = State.issue;
            llTocContainer = FindViewById<LinearLayout>(Resource.Id.flTocContainer);
            // The TOC fragment is added hidden and its container is set Gone, so the panel starts
            // closed. The toggle is shown only when the issue has a table of contents, and each
            // click flips Visible and slides the panel.
            tableOfContentVM = TableOfContentsViewModel.Create(Factory, issue, false);
            tableOfContentVM.PropertyChanged += TableOfContentModelPropertyChange;
            var trans = this.SupportFragmentManager.BeginTransaction();
            tocFragment = TocFragment.Create(tableOfContentVM);
            trans.Add(Resource.Id.flTocContainer, tocFragment, "TocFragment");
            trans.Hide(tocFragment);
            trans.Commit();
            llTocContainer.Visibility = ViewStates.Gone;
            tbToc.Visibility = issue.HasTableOfContents ? ViewStates.Visible : ViewStates.Gone;
            tbToc.Click += (sender, e) => 
            { 
                tableOfContentVM.Visible = !tableOfContentVM.Visible;
                ShowTocMenuWithAnimation(tableOfContentVM.Visible, true); 
            };
        }

        /// <summary>
        /// Reacts only to SelectedToc. It looks the entry up by Id and does nothing if it is
        /// missing or already on the current page. On tablets or in landscape the panel stays open,
        /// so navigationItemClicked is set to keep the toolbars through the coming page change; on
        /// a phone in portrait the panel closes at once and the bars hide. The viewer and the
        /// gallery are then moved together, so page 8 selects gallery index 7.
        /// </summary>
        public void TableOfContentModelPropertyChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // selecting a new table of content link/item!
            if (e.PropertyName == "SelectedToc")
            {
                var selectedToc = tableOfContentVM.TocList.Find(p => p.Id == tableOfContentVM.SelectedToc);
                if (selectedToc != null && selectedToc.PageNumber != _viewer.CurrentPage)
                {
                    var isLandscape = this.Resources.Configuration.Orientation == Orientation.Landscape;
                    var isAlwaysOpened = UIHelpers.IsTablet(this) || isLandscape ;
                    if (isAlwaysOpened)
                        navigationItemClicked = true;
                    else
                    {
                        ShowTocMenuWithAnimation(false);
                        HideToolBars();
                    }
                    _viewer.CurrentPage = selectedToc.PageNumber;
                    galleryThumbnails.SetSelection(selectedToc.PageNumber - 1);
                }
            }
        }

        /// <summary>
        /// The body is empty because subscribing is what matters: Xamarin's TouchEventArgs.Handled
        /// defaults to true, so touches on the toolbars are consumed instead of reaching the views
        /// beneath.
        /// </summary>
        void toolbar_Touch (object sender, View.TouchEventArgs e)
        {
            
        }

        /// <summary>
        /// Saves the current page and whether the bottom toolbar is shown; OnCreate reads both keys
        /// back. IsShown is false if the toolbar or any ancestor is hidden.
        /// </summary>
        protected override void OnSaveInstanceState (Bundle outState)
        {
            outState.PutInt("pageNumber", _viewer.CurrentPage);
			outState.PutBoolean("toolbarShowed", llToolbarBottom.IsShown);
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Slides the TOC container in from, or out to, the left edge, and acts only when the panel
        /// is in the opposite state. The offset is the negated width, taken from the container if
        /// it has been measured and from the fragment otherwise, so a 300-pixel panel slides
        /// between -300 and 0. Showing makes the container visible, hides the bottom toolbar and
        /// shows the fragment, then posts the animation 1 ms later.
        /// </summary>
        public void ShowTocMenuWithAnimation(bool showToc, bool useAnimation = false)
        {
            var fragmentSize = (llTocContainer.Width > 0 ? llTocContainer.Width : tocFragment.GetFragmentSize()) * -1;
            // Animated calls take 500 ms; a duration of 0 makes the hide path skip the animation
            // entirely.
            var duration = useAnimation ? 500 : 0;
            if (showToc)
            {
                if (llTocContainer.Visibility == ViewStates.Gone)
                {
                    llTocContainer.Visibility = ViewStates.Visible;
                    llToolbarBottom.Visibility = ViewStates.Gone;
                    var trans = this.SupportFragmentManager.BeginTransaction();
                    trans.Show(tocFragment);
                    trans.Commit();
                    var handler = new Handler();
                    handler.PostDelayed(() => 
                        StartTocMenuAnimation(fragmentSize, 0, duration),
                    1);
                }
            }
            else
            {
                if (llTocContainer.Visibility == ViewStates.Visible)
                {
                    // Runs after the slide-out finishes, or at once when not animated. It unchecks
                    // the toggle and restores the bottom toolbar only while the toolbars are meant
                    // to be showing, then hides the fragment and the container.
                    Action endAction = delegate
                    {
                        tbToc.Checked = false;
                        if (showed)
                        {
                            llToolbarBottom.Visibility = ViewStates.Visible;
                        }
                        var trans = this.SupportFragmentManager.BeginTransaction();
                        trans.Hide(tocFragment);
                        trans.Commit();

                        llTocContainer.Visibility = ViewStates.Gone;
                    };
                    // With no animation there is no AnimationEnd to wait for, so endAction runs
                    // synchronously and the top menu is raised again above the container.
                    if (duration > 0)
                        StartTocMenuAnimation(0, fragmentSize, duration, endAction);
                    else
                    {
                        endAction();
                        topMenu.BringToFront();
                    }
                }
            }
        }

        /// <summary>
        /// Translates the container along x only. FillAfter keeps the end offset applied after the
        /// animation finishes, so a slide-out leaves the panel drawn off-screen until it is hidden.
        /// </summary>
        private void StartTocMenuAnimation(float startX, float endX, int duration, Action endAction = null)
        {
            TranslateAnimation translateAnimationFragment = new TranslateAnimation(startX, endX, 0, 0);
            translateAnimationFragment.Duration = duration;
            translateAnimationFragment.FillAfter = true;
            if (endAction != null)
            {
                translateAnimationFragment.AnimationEnd += (sender, e) =>
                {
                    endAction();
                };
            }
            llTocContainer.StartAnimation(translateAnimationFragment);
        }

        /// <summary>
        /// Picks the thumbnail image size code for the adapter and reattaches it. Tablets use 1 and
        /// phones at xhigh density in portrait use 1. Phones in landscape use 4 at xhigh and 3
        /// otherwise, and there the thumbnail strip is also resized and pinned right. Other phones
        /// in portrait use 2.
        /// </summary>
        private void SetThumbnailsAdapter()
        {
            if (State.isPhone)
            {
                if (Resources.DisplayMetrics.DensityDpi == DisplayMetricsDensity.Xhigh && !Resources.Configuration.Orientation.Equals(Orientation.Landscape))
                {
                    adapter.SetImageSize(1);
                    galleryThumbnails.Adapter = adapter;
                }
                else if (Resources.Configuration.Orientation.Equals(Orientation.Landscape))
                {
                    var linearLayout = FindViewById<LinearLayout>(Resource.Id.llgalleryThumbnails);
                    // The strip wraps its width and is ConvertInPixels(49) tall, aligned to the
                    // parent's right so the landscape seek bar can fill the space to its left.
                    var rlp = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ConvertInPixels(49));
                    rlp.AddRule(LayoutRules.AlignParentRight);
                    linearLayout.LayoutParameters = rlp;
                    if (Resources.DisplayMetrics.DensityDpi == DisplayMetricsDensity.Xhigh)
                    {
                        adapter.SetImageSize(4);
                        galleryThumbnails.Adapter = adapter;
                    }
                    else
                    {
                        adapter.SetImageSize(3);
                        galleryThumbnails.Adapter = adapter;
                    }
                }
                else
                {
                    adapter.SetImageSize(2);
                    galleryThumbnails.Adapter = adapter;
                }
            }
            else
            {
                adapter.SetImageSize(1);
                galleryThumbnails.Adapter = adapter;
            }
        }
        
		/// <summary>
		/// Runs instead of recreation on rotation. It captures the current page and the page point
		/// under the canvas center before the presentation mode changes, re-applies the mode,
		/// re-anchors any zoom in landscape, and on phones rebinds the thumbnails and swaps to the
		/// seek bar for the new orientation. Finally it rebuilds the TOC fragment.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
            base.OnConfigurationChanged (newConfig);

            if (rlHelp.Visibility == ViewStates.Visible)
            {
                _viewer.PurgeMemory();
            }

            var currentPage = _viewer.CurrentPage;
            var centerPt = _viewer.ConvertCanvasPtToPagePoint(_viewer.Height / 2,  _viewer.Width / 2);
            // Below a zoom of 1.5, stepping one page forward and back leaves CurrentPage at the
            // same number but makes the viewer navigate to it again.
            if (_viewer.Zoomed < 1.5)
            {
                _viewer.CurrentPage = _viewer.CurrentPage + 1;
                _viewer.CurrentPage = _viewer.CurrentPage - 1;
                if (currentPage == _viewer.DocPageCount)
                {
                    _viewer.CurrentPage = _viewer.CurrentPage + 1;
                }
            }

            SetPdfOrientation();

			if (Resources.Configuration.Orientation.Equals(Orientation.Landscape))
			{
                // Only odd pages that are zoomed past 1 are re-anchored in facing mode. For
                // example, page 5 at zoom 2.0 becomes page 6 and zoom 2.0 is reapplied at the
                // saved center point, while page 1 is instead revisited in place and zoomed at
                // that point shifted by -50 in x and +120 in y.
                if (_viewer.Zoomed > 1 && currentPage % 2 != 0)
                {
                    var zoomScale = _viewer.Zoomed;
                    if (currentPage == 1)
                    {
                        _viewer.CurrentPage = _viewer.CurrentPage + 1;
                        _viewer.CurrentPage = _viewer.CurrentPage - 1;
                        _viewer.Zoom((int)centerPt[0] - 50, (int)centerPt[1] + 120, zoomScale);
                    }
                    else
                    {
                        _viewer.CurrentPage = _viewer.CurrentPage + 1;
                        _viewer.Zoom((int)centerPt[0], (int)centerPt[1], zoomScale);
                    }
                }
                // Nulling the adapter before SetThumbnailsAdapter makes the gallery rebind with
                // the new image size. The bottom buttons move right with 20 pixels of right
                // padding.
                if (State.isPhone)
				{
                    galleryThumbnails.Adapter = null;

                    SetThumbnailsAdapter();

					rlBottomBarButtons = FindViewById<RelativeLayout>(Resource.Id.rlBottomBarButtons);
					rlBottomBarButtons.SetPadding(0, 0, 20, 0);
					rlBottomBarButtons.SetHorizontalGravity(GravityFlags.Right);
					rlBottomBarButtons.Dispose();

                    // The old bar's progress is read before it is unhooked and disposed. It is
                    // then restored through the gallery selection, whose ItemSelected handler sets
                    // the new bar's progress.
                    var progress = seekBar.Progress;
                    seekBar.Visibility = ViewStates.Gone;
                    seekBar.ProgressChanged -= seekBar_ProgressChanged;
					seekBar.Dispose();
					seekBar = FindViewById<SeekBar>(Resource.Id.seekBarOrientation);

					var linearLayoutGalleryThumbnails = FindViewById<LinearLayout>(Resource.Id.llgalleryThumbnails);
					var rlpGallery = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
					                                                 ViewGroup.LayoutParams.WrapContent);
					rlpGallery.AddRule(LayoutRules.AlignParentLeft);
					rlpGallery.AddRule(LayoutRules.CenterVertical);
					rlpGallery.AddRule(LayoutRules.LeftOf, linearLayoutGalleryThumbnails.Id);                    
					seekBar.LayoutParameters = rlpGallery;
					seekBar.Visibility = ViewStates.Visible;
					seekBar.ProgressChanged += seekBar_ProgressChanged;

                    seekBar.Max = _viewer.DocPageCount - 1;
                    galleryThumbnails.SetSelection(progress);
				}
			}
            else if (Resources.Configuration.Orientation.Equals(Orientation.Portrait) && State.isPhone)
            {
                // Portrait mirror of the landscape branch: the buttons are centered with no
                // padding and seekBar1 takes over from the orientation bar.
                galleryThumbnails.Adapter = null;

                SetThumbnailsAdapter();
                
                rlBottomBarButtons = FindViewById<RelativeLayout>(Resource.Id.rlBottomBarButtons);
				rlBottomBarButtons.SetPadding(0, 0, 0, 0);
                rlBottomBarButtons.SetHorizontalGravity(GravityFlags.Center);
                rlBottomBarButtons.Dispose();

                var progress = seekBar.Progress;
                seekBar.Visibility = ViewStates.Gone;
                seekBar.ProgressChanged -= seekBar_ProgressChanged;
                seekBar.Dispose();
                seekBar = FindViewById<SeekBar>(Resource.Id.seekBar1);
                seekBar.Visibility = ViewStates.Visible;
                seekBar.ProgressChanged += seekBar_ProgressChanged;

                seekBar.Max = _viewer.DocPageCount - 1;
                galleryThumbnails.SetSelection(progress);
            }
            
            // The help overlay, if open, is repositioned for the new layout.
            if (rlHelp != null && rlHelp.Visibility == ViewStates.Visible)
            {
                SetHelpScreenImage();
            }

            // A new fragment over the same view model replaces the old one so that AdjustMenuSize
            // can size it for the new orientation. CommitAllowingStateLoss avoids the exception a
            // plain Commit throws if the state has already been saved.
            var trans = this.SupportFragmentManager.BeginTransaction();
            tocFragment = TocFragment.Create(tableOfContentVM);
            tocFragment.AdjustMenuSize();
            trans.Replace(Resource.Id.flTocContainer, tocFragment, "TocFragment");
            trans.CommitAllowingStateLoss();
        }

        /// <summary>
        /// On the first call _viewer is still null, so SetPdfOrientation only sets pageMode and the
        /// mode is applied to the viewer further down. The layout is inflated, any earlier viewer
        /// is destroyed, and the new one is found and configured. Its tool manager then delivers
        /// single taps and video clicks to this activity.
        /// </summary>
        private void InitializePdf()
        {	
			SetPdfOrientation ();


			if (!setRenderedCache)
            {
            	TorritixPdfViewer.Initialize(TorritixApp.Context, "YOUR_PDFTRON_LICENSE_KEY");
            }

            this.SetContentView(Resource.Layout.GalleryTwoFingerZoomScroll_2);

            if (_viewer != null) _viewer.OnDestroy();

            _viewer = this.FindViewById(Resource.Id.MultipageViewer) as TorritixPdfViewer;

            // TotalMemory is in bytes and 1048576 is 1024 × 1024, so a 67108864-byte heap gives
            // 64.
            allowed_max = Runtime.GetRuntime().TotalMemory() / 1048576;

            // The cache is a share of that figure: 60 percent at xhigh density, 40 percent on
            // other phones and 50 percent otherwise. With 64 MB that gives 38, 25 and 32.
            if (!setRenderedCache)
            {
                if (Resources.DisplayMetrics.DensityDpi == DisplayMetricsDensity.Xhigh)
                {
                    _viewer.SetRenderedContentCacheSize((long)(allowed_max * 0.6));
                }
                else if (State.isPhone)
                {
                    _viewer.SetRenderedContentCacheSize((long)(allowed_max * 0.4));
                }
                else
                {
                    _viewer.SetRenderedContentCacheSize((long)(allowed_max * 0.5));
                }
            }

            customToolManager = new CustomToolManager();

            _viewer.SetCashing(true);

			_viewer.SetPagePresentationMode((int)pageMode);
            
            // Zoom is confined to the range 1 to 10.
            _viewer.ZoomLimits(1, 10);

            if (!State.isPhone)
            {
                _viewer.SetProgressiveRendering(true);
            }

            _viewer.SetPdfToolManager(customToolManager);

            customToolManager.SingleTapConfirmed += OnViewerSingleTap;

            customToolManager.VideoClicked += VideoClicked;
        }

        /// <summary>
        /// Resolves the video file for the current issue from the click arguments and plays it only
        /// if the file exists. It replaces the viewer with the VideoView, hides the toolbars if
        /// they are up and returns to the PDF through CloseVideo when playback completes.
        /// </summary>
        void VideoClicked(object sender, Pdftroncustomizations.VideoClickedEventArgs e)
        {
            var url = Factory.Storage.GetVideoPath(State.issue, e.P1);

            if (System.IO.File.Exists(url.ToString()))
            {
                videoView = FindViewById<VideoView>(Resource.Id.videoView1);
                videoView.Visibility = ViewStates.Visible;
                videoView.SetMediaController(new MediaController(this));
                videoView.SetVideoPath(url);
                videoView.RequestFocus(FocusSearchDirection.Down);

                _viewer.Visibility = ViewStates.Gone;

                if (showed)
                {
                    HideToolBars();
                }

                videoView.Completion += (player, args) =>
                {
                    CloseVideo();
                };

                videoView.Start();
            }
        }

        /// <summary>
        /// Swaps visibility back to the viewer; used by video completion and by the Back key.
        /// </summary>
        private void CloseVideo()
        {
            videoView.Visibility = ViewStates.Gone;
            _viewer.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Landscape selects the facing mode and portrait selects Single; any other orientation
        /// keeps the previous mode. The viewer is updated only once it exists.
        /// </summary>
        private void SetPdfOrientation()
        {
			if (Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
				this.pageMode = PagePresentationModes.LeftFacingFacingFacing;
            }
            else if (Resources.Configuration.Orientation.Equals(Orientation.Portrait))
            {
                this.pageMode = PagePresentationModes.Single;
            }

            if (_viewer != null)
            {
                _viewer.SetPagePresentationMode((int)pageMode);
            }
        }

		/// <summary>
		/// Toggles the toolbars. Hiding them also closes the TOC panel without animation.
		/// </summary>
		private void OnViewerSingleTap (object sender, Pdftroncustomizations.SingleTapConfirmedEventArgs args)
		{
			if(!showed)
			{
				ShowToolBars();
			}
			else
			{
				HideToolBars();
				// close TOC and Toc Menu
				tableOfContentVM.Visible = false;
				ShowTocMenuWithAnimation(tableOfContentVM.Visible);
			}
		}

		/// <summary>
		/// Shows both toolbars and the bookmark button and syncs the gallery to the viewer, so page
		/// 7 selects index 6.
		/// </summary>
		public void ShowToolBars()
		{
			llToolbarBottom.Visibility = ViewStates.Visible;
			rlToolbarTop.Visibility = ViewStates.Visible;
            buttonBookmark.Visibility = ViewStates.Visible;

			galleryThumbnails.SetSelection(_viewer.CurrentPage - 1);
			showed = true;
		}

		/// <summary>
		/// Besides the toolbars and the bookmark button it also hides llOverlay, dismisses
		/// popupMenu and sets clicked; ShowToolBars does not bring llOverlay back.
		/// </summary>
		private void HideToolBars()
		{
			llToolbarBottom.Visibility = ViewStates.Gone;
			llOverlay.Visibility = ViewStates.Gone;
			rlToolbarTop.Visibility = ViewStates.Gone;
            buttonBookmark.Visibility = ViewStates.Gone;

			showed = false;
            popupMenu.Dismiss();
			clicked = true;
		}
		#endregion

        #region EventHandelers
        /// <summary>
        /// Only user drags are forwarded, so the progress set by the gallery's ItemSelected handler
        /// does not feed back into the gallery.
        /// </summary>
        private void seekBar_ProgressChanged (object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if(e.FromUser)
            {
                galleryThumbnails.SetSelection(e.Progress);
            }
        }
		
		/// <summary>
		/// Selecting an item does not move the viewer; it only updates the label and the seek bar.
		/// Position 6 in a 24-page issue shows the Page string followed by "7/24".
		/// </summary>
		private void galleryThumbnails_ItemSelected (object sender, EcoGallery.ItemSelectedEventArgs e)
		{
			textViewPageNumber.Text = this.Resources.GetString(Resource.String.Page) + (e.P2 + 1) + pages;
            seekBar.Progress = e.P2;
            galleryItemSelected = true;
		}
		
		/// <summary>
		/// Converts the 0-based position to a page and flags the change as navigation so the
		/// toolbars stay visible.
		/// </summary>
		private void galleryThumbnails_ItemClick (object sender, EcoGallery.ItemClickEventArgs e)
		{
			_viewer.CurrentPage = e.P2 + 1;
            navigationItemClicked = true;
		}

		/// <summary>
		/// Frees viewer memory before opening Bookmarks; request code 2 is handled in
		/// OnActivityResult, which may load a different document.
		/// </summary>
		private void buttonBookmarks_Click(object sender, System.EventArgs e)
		{
            _viewer.OnLowMemory();
			var intent = new Intent (this, typeof(Bookmarks));
			StartActivityForResult(intent, 2);
		}

		/// <summary>
		/// Opens the BlogUrl intent extra with ACTION_VIEW. The share button uses the configured
		/// BlogUrl instead.
		/// </summary>
		private void buttonWeb_Click(object sender, System.EventArgs e)
		{	
            var uri = Android.Net.Uri.Parse(Intent.GetStringExtra("BlogUrl"));
            var intent = new Intent(Intent.ActionView, uri);
			StartActivity (intent);
		}

		/// <summary>
		/// Sends a plain-text ACTION_SEND with the configured subject and blog URL through a
		/// chooser.
		/// </summary>
		private void buttonShare_Click(object sender, System.EventArgs e)
		{
			var config = Factory.Configuration.GetConfig();
			var sharingIntent = new Intent ();
			sharingIntent.SetAction (Intent.ActionSend);
			sharingIntent.SetType ("text/plain");
			sharingIntent.PutExtra (Intent.ExtraSubject, Factory.Configuration.GetConfig().ShareSubject);
			sharingIntent.PutExtra (Intent.ExtraText, config.BlogUrl);
			StartActivity(Intent.CreateChooser(sharingIntent, "Share using"));
		}

		private void buttonHome_Click(object sender, System.EventArgs e)
		{
			FinishPdf ();
		}

		/// <summary>
		/// Back is consumed on key down so that the default finish never runs; the real handling
		/// happens in OnKeyUp.
		/// </summary>
		public override bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			if (keyCode.Equals(Keycode.Back))
            {
				return true;
			}
			return base.OnKeyDown(keyCode, e);
		}

		/// <summary>
		/// Back closes, in order of priority, the help overlay, then a playing video, and otherwise
		/// leaves the reader through FinishPdf.
		/// </summary>
		public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			if (keyCode.Equals(Keycode.Back))
            {
                if (rlHelp.Visibility == ViewStates.Visible)
                {
                    rlHelp.Visibility = ViewStates.Gone;
                    helpShowed = false;
                }
                else if (videoView != null && videoView.Visibility == ViewStates.Visible)
                {
                    CloseVideo();
                }
                else
                {
				    FinishPdf ();
                }
				return true;
			}
			return base.OnKeyUp (keyCode, e);
		}

		/// <summary>
		/// Returns to TitleDetail, passing the CurrentTitleItem extra (0 if absent) as
		/// TitleDetailItem. ClearTop removes any activities above an existing TitleDetail in the
		/// task, and this activity finishes as well.
		/// </summary>
		private void FinishPdf()
		{
			Intent intentMain = new Intent (this.BaseContext, typeof(MelteLio.Mobile.BravoTra.Activities.NewUI.TitleDetail));
			intentMain.PutExtra ("TitleDetailItem", Intent.GetIntExtra ("CurrentTitleItem", 0));
			intentMain.SetFlags(ActivityFlags.ClearTop);
			StartActivity(intentMain);
			Finish ();
		}

        // displaying page
        void _viewer_PageChange(object sender, Pdftroncustomizations.PdfPageChangeEventArgs args)
        {
        	// P0 is the new page; repeated events for the same page are ignored. Each distinct
        	// page can hide the toolbars and the TOC, updates the text-view button and refreshes
        	// the bookmark icon.
        	if (args.P0 != prevPage)
            {
                int currPage = args.P0;

                prevPage = currPage;

                // only hide tools if page change raised by user!
                if (hideBars != 0 && !navigationItemClicked)
                {
                    HideToolBars();
                    // close TOC and Toc Menu
                    tableOfContentVM.Visible = false;
                    ShowTocMenuWithAnimation(tableOfContentVM.Visible);

                }
                // After the first event hideBars stays non-zero, so hiding depends only on
                // navigationItemClicked, which is cleared here so that it covers a single page
                // change.
                hideBars++;
                navigationItemClicked = false;

                // A null list counts as empty; the text-view button is shown only on the pages
                // listed.
                var textViewedPages = State.issue.TextViewIncludedPages ?? new List<int>();
                buttonTextView.Visibility = !textViewedPages.Contains(currPage) ? ViewStates.Gone : ViewStates.Visible;

                var pageBookmarks = new List<Bookmark>();
                
                // The bookmark query runs on a background task and the icon is set on the UI
                // thread. A faulted query leaves the icon unchanged, and the icon is changed only
                // when the background is not already the matching drawable.
                Task.Factory.StartNew<List<Bookmark>>(
                        () =>
                        {
                            pageBookmarks = Factory.Bookmarks.GetBookmarksByIssueAndPage(State.issue.Id, currPage);
                            return pageBookmarks;
                        }
                    ).ContinueWith(
                        (res) =>
                        {
                            if (res.IsFaulted)
                            {
                                return;
                            }
                            RunOnUiThread(() => {
                                // set bookmark icon - Have bookmark on that page
                                if (pageBookmarks.Count > 0 && buttonBookmark.Background != bookmarkFlags[0])
                                {
                                    buttonBookmark.SetBackgroundDrawable(bookmarkFlags[0]);
                                }
                                // set not bookmark icon - No bookmarks on that page
                                else if (pageBookmarks.Count == 0 && buttonBookmark.Background != bookmarkFlags[1])
                                {
                                    buttonBookmark.SetBackgroundDrawable(bookmarkFlags[1]);
                                }
                            });
                        }
                    );
            }
        }
        #endregion

        /// <summary>
        /// Opens the text view for the current issue and page; request code 3 brings back a "page"
        /// extra that the viewer jumps to.
        /// </summary>
        private void buttonTextView_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(TextViewFragment));
            var issue = State.issue;
            intent.PutExtra("IssueId", issue.Id);
            intent.PutExtra("CurrentPage", _viewer.CurrentPage);
            StartActivityForResult(intent, 3);
        }

		/// <summary>
		/// Toggles the bookmark for the current page on the UI thread. With none present it saves
		/// one named after the issue title and switches the icon on only if the save returned a
		/// bookmark; otherwise it deletes every bookmark on that page and switches the icon off.
		/// </summary>
		private void buttonBookmark_Click(object sender, EventArgs e)
		{
			List<Bookmark> bookmarks = Factory.Bookmarks.GetBookmarksByIssueAndPage (State.issue.Id, _viewer.CurrentPage);
			if (bookmarks.Count == 0)
			{
				Bookmark bookmark = Factory.Bookmarks.Save(new Bookmark()
				                                           {
					Date = DateTime.Now,
					PageNumber = _viewer.CurrentPage,
					IssueId = State.issue.Id,
					BookmarkName = State.issue.Title
				});
				if(bookmark != null)
				{
					buttonBookmark.SetBackgroundDrawable(bookmarkFlags[0]);
				}
			}
			else
			{
				foreach(var bookmark in bookmarks)
				{
					Factory.Bookmarks.Delete(bookmark);
				}
				buttonBookmark.SetBackgroundDrawable(bookmarkFlags[1]);
			}
		}
        #region Methods

        /// <summary>
        /// Shows the document only when external storage is mounted; otherwise it shows a toast and
        /// finishes the activity.
        /// </summary>
        private void DisplayPublication(string path)
         {
            bool isMounted = Android.OS.Environment.ExternalStorageState.Equals(Android.OS.Environment.MediaMounted);
            if (isMounted)
            {
                _viewer.ShowPdf(path);
            }
            else
            {
                Toast.MakeText(this, "Please insert your sdcard", ToastLength.Long).Show();
                Finish();
            }
         }

        /// <summary>
        /// Variant used after switching documents: it frees viewer memory and the drawing cache,
        /// loads the new path and jumps to the requested page.
        /// </summary>
        private void DisplayPublication(string path, int pageNumber)
        {
            bool isMounted = Android.OS.Environment.ExternalStorageState.Equals(Android.OS.Environment.MediaMounted);
            if (isMounted)
            {
                _viewer.OnLowMemory();
                _viewer.DestroyDrawingCache();
                _viewer.ShowPdf(path);
                _viewer.CurrentPage = pageNumber;
            }
            else
            {
                Toast.MakeText(this, "Please insert your sdcard", ToastLength.Long).Show();
                Finish();
            }
        }

		/// <summary>
		/// Handles only Ok results. Code 2 means Bookmarks chose a document to open, possibly from
		/// another issue. The current document is closed, the thumbnails are reloaded, the new
		/// document is shown at the requested page, and the title, seek bar range, TOC, page suffix
		/// and label follow State.issue; then the bars hide. Code 3 jumps to the page returned by
		/// the text view when it differs.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Android.App.Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
            if (resultCode.Equals(Android.App.Result.Ok))
            {
				if(requestCode == 2)
				{
					_viewer.CloseDoc();
                    
                    ((DocumentThumbnailsAdapter)this.galleryThumbnails.Adapter).SetIssue();
                    ((DocumentThumbnailsAdapter)this.galleryThumbnails.Adapter).NotifyDataSetChanged();
                    
					DisplayPublication(data.GetStringExtra("documentPath"), data.GetIntExtra("pageNumber", 1));

					textViewIssueDetails.Text = State.issue.Title;
                    seekBar.Max = State.issue.PageCount -1;

                    // The table of contents follows the issue now shown; it reloads on next read.
                    tableOfContentVM.Issue = State.issue;
                    tableOfContentVM.TocList = null;
                    tocFragment.RefreshData();
                    tbToc.Visibility = State.issue.HasTableOfContents ? ViewStates.Visible : ViewStates.Gone;

					pages = "/" + State.issue.PageCount;

                    textViewPageNumber.Text = Resources.GetString (Resource.String.Page) + data.GetIntExtra ("pageNumber", 1) + pages;

                    HideToolBars();
				}
				// Comming from textview
				else if (requestCode == 3 && _viewer.CurrentPage != data.GetIntExtra("page", 1))
				{
					_viewer.CurrentPage = data.GetIntExtra("page", 1);
				}
			}
		}

        /// <summary>
        /// Waits 550 ms on a background thread, then runs HelpScreen on the UI thread; the
        /// continuation runs whether or not the wait completed normally.
        /// </summary>
        public void SetHelpScreen()
        {
            Task.Factory.StartNew(
                    () =>
                    {
                        System.Threading.Thread.Sleep(550);
                    }
                ).ContinueWith(
                    (res) =>
                    {
                        RunOnUiThread(() => {
                            HelpScreen();
                        });
                    }
                );
        }

        /// <summary>
        /// Positions the help arrows from the on-screen locations of the toolbars and the share
        /// button. It reads the same seek bar that the current phone orientation shows.
        /// </summary>
        private void HelpScreen()
        {
            var toolbarBottom = (LinearLayout)this.FindViewById(Resource.Id.toolbarBottom);
            var seekBar = (SeekBar)this.FindViewById(Resource.Id.seekBar1);
            if (State.isPhone && Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
                seekBar = (SeekBar)this.FindViewById(Resource.Id.seekBarOrientation);
            }
            var imageArrowBottom = (ImageView)this.FindViewById(Resource.Id.imageView2);
            var imageArrowLineTop = (ImageView)this.FindViewById(Resource.Id.imageView1);

            var lineTopRle = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            var imageView = (ImageView)this.FindViewById(Resource.Id.imageView3);
            if (seekBar.Progress > 15)
            {
                imageView.Visibility = ViewStates.Invisible;
            }
            else
            {
                imageView.Visibility = ViewStates.Visible;
            }

            lineTopRle.AddRule(LayoutRules.AlignParentBottom);

            lineTopRle.AddRule(LayoutRules.AlignParentLeft);
            // The bottom-left margins are 15 by 70 on a phone in landscape, 15 by 90 on a phone in
            // portrait and 15 by 95 on a tablet, each passed through ConvertInPixels.
            if (State.isPhone)
            {
                if (Resources.Configuration.Orientation.Equals(Orientation.Landscape))
                {
                    lineTopRle.SetMargins(ConvertInPixels(15), 0, 0, ConvertInPixels(70));
                }
                else
                {
                    lineTopRle.SetMargins(ConvertInPixels(15), 0, 0, ConvertInPixels(90));
                }
            }
            else
            {
                lineTopRle.SetMargins(ConvertInPixels(15), 0, 0, ConvertInPixels(95));
            }

            var buttonShare = FindViewById<Button>(Resource.Id.buttonShare);
            var buttonSharePos = new int[2];
            buttonShare.GetLocationOnScreen(buttonSharePos);
            imageArrowLineTop.SetX(buttonSharePos[0]);
            // The top arrow sits just above the share button: the button's screen y minus the
            // converted status bar height minus the arrow's own height.
            imageArrowLineTop.SetY(buttonSharePos[1] - ConvertInPixels(StatusBarHeight) - imageArrowLineTop.Drawable.IntrinsicHeight);
            buttonShare = null;

            imageArrowLineTop.Visibility = ViewStates.Visible;

            var toolbarBottomPos = new int[2];

            toolbarBottom.GetLocationOnScreen(toolbarBottomPos);
            imageArrowBottom.SetY(toolbarBottomPos[1] + 20);

            imageView.LayoutParameters = lineTopRle;
            imageView.Visibility = ViewStates.Visible;
            imageArrowLineTop = null;
            imageView = null;
            lineTopRle.Dispose();

            var imgArrowRight = (ImageView)this.FindViewById(Resource.Id.imageView4);

            var top = FindViewById<RelativeLayout>(Resource.Id.toolbarTop);
            var toolbarTopPos = new int[2];
            top.GetLocationOnScreen(toolbarTopPos);

            imgArrowRight.SetX(toolbarBottomPos[0]);

            // The right arrow's bottom edge sits halfway between the top and bottom toolbars; with
            // tops at 50 and 1000 and a 40-pixel arrow, y is 50 + 475 - 40 = 485.
            imgArrowRight.SetY(toolbarTopPos[1] + ((toolbarBottomPos[1] - toolbarTopPos[1]) / 2) - imgArrowRight.Drawable.IntrinsicHeight);

            imgArrowRight.Visibility = ViewStates.Visible;

            imgArrowRight = null;
        }

		/// <summary>
		/// Pauses the viewer along with the activity.
		/// </summary>
		protected override void OnPause()
		{
			base.OnPause();
			
			if(_viewer != null)
			{
				_viewer.OnPause();
			}
		}

		/// <summary>
		/// Resumes the viewer and reloads both bookmark drawables so that the page-change
		/// comparisons use current instances.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			
			if(_viewer != null)
			{
				_viewer.Resume();
			}

            
            bookmarkFlags[0] = Resources.GetDrawable(Resource.Drawable.bookmark_on);
            bookmarkFlags[1] = Resources.GetDrawable(Resource.Drawable.bookmark_off);
		}

		/// <summary>
		/// Releases the viewer and handlers before the base teardown, then forces finalization and
		/// collection on both the Java and .NET heaps before disposing the activity's managed peer.
		/// </summary>
		protected override void OnDestroy()
		{
			OnRelease ();
			base.OnDestroy ();
            Java.Lang.Runtime.GetRuntime().RunFinalization();
            Java.Lang.Runtime.GetRuntime().Gc();
            System.GC.GetTotalMemory(true);
            Dispose(); 
        }

        /// <summary>
        /// The page-change handler is removed before the document closes, so events raised during
        /// teardown no longer reach this activity. The tool manager is detached before CloseDoc and
        /// OnDestroy; after this, _viewer is null.
        /// </summary>
        private void OnRelease()
        {
            #region TorritixPdfViewer

            if (_viewer != null)
            {
                // remove page change handler
                _viewer.PdfPageChange -= _viewer_PageChange;

                _viewer.ClearDisappearingChildren();
                _viewer.DestroyDrawingCache();
                _viewer.RemoveAllViews();

                if (videoView != null)
                {
                    videoView.Dispose();
                    videoView = null;
                }

                // remove single tap handler 
                customToolManager.SingleTapConfirmed -= OnViewerSingleTap;
                customToolManager = null;

                _viewer.SetPdfToolManager(null);
                _viewer.CloseDoc();

                // pdftron method to close all
                _viewer.OnDestroy();
                _viewer = null;
                GC.Collect();
            }

            #endregion

            #region GalleryThumbnails

            // The handler removal and disposal of the adapter, gallery and bookmark button all
            // happen only when the gallery was found.
            if (galleryThumbnails != null)
            {
                // remove galleryThumbnails item click handler
                galleryThumbnails.ItemClick -= galleryThumbnails_ItemClick;
                // remove galleryThumbnails item selected handler
                galleryThumbnails.ItemSelected -= galleryThumbnails_ItemSelected;

                // remove bookmark button click handler
                buttonBookmark.Click -= buttonBookmark_Click;

                // remove seekBar progress change handler 
                seekBar.ProgressChanged -= seekBar_ProgressChanged;

                adapter.Dispose();

                galleryThumbnails.Dispose();

                buttonBookmark.Dispose();
                
            }

            #endregion

            // Unhooks and disposes the TOC view model so that no later property change calls into
            // this activity.
            if (tableOfContentVM != null)
            {
                tableOfContentVM.PropertyChanged -= TableOfContentModelPropertyChange;
                tableOfContentVM.Dispose();
                tableOfContentVM = null;
            }
        }

		/// <summary>
		/// Passes the system low-memory signal on to the viewer.
		/// </summary>
		public override void OnLowMemory()
		{
			base.OnLowMemory();
			
			if(_viewer != null)
			{
				_viewer.OnLowMemory();
			}
		}

        /// <summary>
        /// Purges the viewer's memory. It dereferences _viewer without a check, so it assumes
        /// OnRelease has not yet run.
        /// </summary>
        public override void FreeMemory()
        {
            _viewer.PurgeMemory();
        }
        #endregion
    }
}
