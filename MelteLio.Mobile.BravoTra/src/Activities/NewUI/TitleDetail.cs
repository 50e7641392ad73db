/*
 * Shows one title's detail screen. A pager across the top holds the titles, with a row of
 * indicator dots, and below it sits a list or grid of that title's issues that the user can open,
 * download or buy. A tap on an issue goes to issuesAdapter_OnIssueDownloadRequested, which opens a
 * downloaded PDF, starts a download, sends the user to LoginReg, or routes through
 * DownloadPurchaseIssue and PurchaseItem to BuyingActivity. OnActivityResult then hands purchase,
 * login and restore results back to localService or to the download flow. Download progress and
 * finish callbacks update a progress bar found inside the list row at index. The fields item,
 * downloadingIssue, index, currentPercentage and paymentModels carry state between these steps, so
 * item must be set before StartDownloading or PurchaseItem runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ComponentModel;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities;
using ValvoLin.Utilities.Services;
using System.Linq;
using MelteLio.Mobile.BravoTra.Utils;
using Java.Lang;
using Android.Graphics;
using Android.Dialog;

namespace MelteLio.Mobile.BravoTra.Activities.NewUI
{
    /// <summary>
    /// Orientation, screen size and keyboard changes are listed here, so the activity is not
    /// recreated on rotation; OnConfigurationChanged rebuilds the pager and grid columns itself
    /// instead.
    /// </summary>
    [Activity(Label = "Title Detail", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class TitleDetail : BaseFragmentActivity, ViewPager.IOnPageChangeListener, IIssueCDNListener, IInAppPurchaseManager
    {
        /// <summary>
        /// Receives the purchase-completed, purchase-failed, restore-finished and record-purchase
        /// calls made in this class; set through SetService, and dereferenced without a null check
        /// by every result path.
        /// </summary>
        private IPurchaseServiceLocal localService;
        /// <summary>
        /// Product from the latest Purchase call; OnPurchaseComplete reports its Value to
        /// localService, so it must still hold that product when the BuyingActivity result arrives.
        /// </summary>
        private Product currentProduct;

        /// <summary>
        /// Stores the service that the purchase and restore result handlers report to; it must be
        /// set before any BuyingActivity result comes back.
        /// </summary>
        public void SetService(IPurchaseServiceLocal service)
        {
            localService = service;
        }

        /// <summary>
        /// Starts BuyingActivity on the UI thread with requestPurchaseCode, so OnActivityResult
        /// sends the answer to OnPurchaseComplete.
        /// </summary>
        public void Purchase(Product product)
        {
            currentProduct = product;
            RunOnUiThread(() =>
            {
                var intent = new Intent(BaseContext, typeof(BuyingActivity));

                // With isTest false the else branch runs and the product's own Value is sent as
                // ProductId.
                bool isTest = false;
                if (isTest)
                {
                    intent.PutExtra("ProductId", "android.test.purchased");
                }
                else
                {
                    intent.PutExtra("ProductId", product.Value);
                }

                // Subscription extras are added only when Settings holds IsSubscription equal to
                // "true", which PurchaseItem sets for every model other than IAPPurchase; Token is
                // passed as null when the key is absent.
                if (product != null && product.Settings.ContainsKey("IsSubscription") && product.Settings["IsSubscription"] == "true")
                {
                    intent.PutExtra("IsSubscription", bool.Parse(product.Settings["IsSubscription"]));
                    intent.PutExtra("Token", !product.Settings.ContainsKey("Token") ? null : product.Settings["Token"]);
                }
                StartActivityForResult(intent, requestPurchaseCode);
            }); 
        }

        /// <summary>
        /// Turns the purchase screen's result into a localService event. The transaction id starts
        /// as "purchased" and the token as empty, and both are replaced by the first OrderIds entry
        /// and the Token extra when the result intent carries an OrderIds array.
        /// </summary>
        private void OnPurchaseComplete(Result resultCode, Intent data)
        {
            string transactionId = "purchased";
            string token = string.Empty;

            if (data != null)
            {
                Log.Info("OnActivityResult Log3", "Intent is not null");
                string[] orderIds = data.GetStringArrayExtra("OrderIds");

                if (data.GetStringArrayExtra("OrderIds") != null)
                {
                    transactionId = orderIds[0];
                    token = data.GetStringExtra("Token");
                }
            }
            // Three outcomes: Ok without a PurchasedAlready extra reports completion, Ok with that
            // extra reports completion with an empty token, and any other result code reports a
            // failure with the localized cancelled text.
            if (resultCode.Equals(Result.Ok) && data.GetStringExtra("PurchasedAlready") == null)
            {
                Log.Info("OnActivityResult Log4", string.Empty);
                // transactionId is null only when the first OrderIds entry was null; that case is
                // reported as a failure.
                if (transactionId != null)
                {
                    localService.RaisePurchaseCompleted(currentProduct.Value, transactionId, token, TransactionState.Purchased);
                }
                else
                {
                    localService.RaisePurchaseFailed(currentProduct.Value, null, "Failed to Purchase");
                }
            }
            else if (resultCode.Equals(Result.Ok) && data.GetStringExtra("PurchasedAlready") != null)
            {
                // An already-owned product is still reported as Purchased, on a background task
                // and with the token cleared.
                Task.Factory.StartNew(() =>
                    {
                        Log.Info("OnActivityResult Log5", data.GetStringExtra("PurchasedAlready"));
                        token = string.Empty;
                        localService.RaisePurchaseCompleted(currentProduct.Value, transactionId, token, TransactionState.Purchased);
                    });
            }
            else
            {
                Log.Info("OnActivityResult Log6", string.Empty);
                localService.RaisePurchaseFailed(product.Value, null, Resources.GetString(Resource.String.purchase_cancelled));
            }
            Log.Info("OnActivityResult Log8", string.Empty);
        }

        /// <summary>
        /// Handles the restore result from BuyingActivity. OrderIds, ProductIds and PurchaseTimes
        /// are read as parallel arrays, so entry i of each describes the same purchase, and each
        /// one is recorded locally. RaiseRestoreFinished is called whether the result was Ok,
        /// cancelled or empty.
        /// </summary>
        private void RestoreComplete(Result resultCode, Intent data)
        {
            Log.Info("RESTORE", "RESTORE_1");
            if ((data != null) && (resultCode.Equals(Result.Ok)))
            {
                Log.Info("RESTORE", "RESTORE_2");
                string[] orderIds = data.GetStringArrayExtra("OrderIds");
                string[] productIds = data.GetStringArrayExtra("ProductIds");
                string[] purchaseTimes = data.GetStringArrayExtra("PurchaseTimes");
                if (orderIds.Length > 0)
                {
                    Log.Info("RESTORE", "RESTORE_3");
                    for (int i = 0; i < orderIds.Length; i++)
                    {
                        var purchaseTime = purchaseTimes[i];
                        // The time string is parsed as a Java long and then read by
                        // DateTime.FromFileTimeUtc, which treats it as 100-nanosecond intervals
                        // since 1601 UTC.
                        var time = Java.Lang.Long.ParseLong(purchaseTime);
                        var purchaseDate = DateTime.FromFileTimeUtc(time);

                        Log.Info("PurchasedOrderId", orderIds[i]);
                        Log.Info("PurchasedProductId", productIds[i]);
                        Log.Info("PurchasedTime", purchaseDate.ToString());
                        localService.RecordProductPurchaseLocal(productIds[i], orderIds[i], purchaseDate);
                        Log.Info("RESTORE", "RESTORE_4");
                    }
                }
            }
            Log.Info("Restored Items", "restore finished");
            RaiseRestoreFinished();
        }

        /// <summary>
        /// Passes the end of a restore on to localService so its listeners learn that the restore
        /// has finished.
        /// </summary>
        public void RaiseRestoreFinished()
        {
            localService.RaiseRestoreFinished();
        }   

        /// <summary>
        /// Opens BuyingActivity in restore mode; requestRestorePurchasesCode makes OnActivityResult
        /// send the answer to RestoreComplete.
        /// </summary>
        public void RestorePurchases()
        {    
             RunOnUiThread(() =>
             {
                Intent intent = new Intent(BaseContext, typeof(BuyingActivity));
                intent.PutExtra("RestorePurchases", true);
                StartActivityForResult(intent, requestRestorePurchasesCode);
            });
        }

// Shared Methods

        private int NUM_ITEMS;
        /// <summary>
        /// Shared by all instances: each constructor increments it and copies the new value into
        /// activityNum, so the first instance gets 1, the second 2, and so on.
        /// </summary>
        private static int counter;
        private int activityNum = -1;
        /// <summary>
        /// Request codes that OnActivityResult uses to tell login (1), purchase (2) and restore (3)
        /// results apart.
        /// </summary>
        private int requestRegistrationCode = 1;
        private int requestPurchaseCode = 2;
        public int requestRestorePurchasesCode = 3;
        private PublicationPagerAdapter adapter;
        public ConnectionListener connectionListener;
        public ViewPager pager;
        private TorritixConfiguration config;
        /// <summary>
        /// Created once, by LoadGridView or OnRepositoryDataChanged, and reused afterwards; many
        /// callbacks dereference it.
        /// </summary>
        private NewUI_IssuesListAdapter issuesAdapter;
        /// <summary>
        /// Issue last tapped; StartDownloading, PurchaseItem, DownloadPurchaseIssue and
        /// CreateBuySubscribeDialog all act on it.
        /// </summary>
        private Issue item;
        /// <summary>
        /// Kept so PurchaseItem can detach the previous completion handler before attaching a new
        /// one, and so OnDestroy can detach it.
        /// </summary>
        private EventHandler<PurchaseCompletedEventArgs> purchaseCompleteHandler;
        private List<Issue> issuesList;
        /// <summary>
        /// Payment options for item. ButtonBuySubscribeClick indexes into it by button position, so
        /// its order must match the order in which CreateBuySubscribeDialog added the buttons.
        /// </summary>
        private List<ItemPaymentModel> paymentModels;
        private List<UserProductPurchase> purchases;
        private AbsListView gridViewIssues;
        private ProgressBar issuesGridProgress;
        /// <summary>
        /// Progress bar inside the list row of the downloading issue, found by SetProgressBar; it
        /// is looked up again on scroll because the row view on screen can change.
        /// </summary>
        private ProgressBar progressBar;
        private LinearLayout IndicatorContainer;
        /// <summary>
        /// Key 0 holds the selected dot drawable and key 1 the unselected one; LoadIndicator uses
        /// both.
        /// </summary>
        private Dictionary<int, Drawable> pageFlags;
		public int measuredHeight;
		private int count;
		/// <summary>
		/// Adapter position of the issue being downloaded, or -1 when none; SetProgressBar
		/// subtracts FirstVisiblePosition from it to find the row view.
		/// </summary>
		private int index = -1;
        private int indexDownloadedCover;
        /// <summary>
        /// Pager page at the time of the last download request; OnPageSelected cancels a running
        /// download when the user moves to another page.
        /// </summary>
        private int pagerPosition;
        private int pagerDefaultHeight;
        private bool setSwipeMore;
        private bool orientationChange;
        /// <summary>
        /// Non-null while a full download runs; the tap handler refuses to start a second download
        /// while it is set.
        /// </summary>
        private Issue downloadingIssue;
        public View TitleBar;
        private Dialog buySubscribeDialog;
        private Product product;
        private bool isSubscription;
        /// <summary>
        /// Last download percentage reported; repeated values are skipped, and the scroll handler
        /// reapplies the value to a newly found row bar.
        /// </summary>
        private int currentPercentage;

        public Publication Publication { get; protected set; }

        public TitleDetail()
        {
            TitleDetail.counter++;
            activityNum = TitleDetail.counter;
        }

        private Issue Issue
        {
            get { return item; }
            set { item = value; }
        }

        private Product Product
        {
            get { return product; }
            set { product = value; }
        }

        /// <summary>
        /// Builds the screen: reads config, adds one dot per title, chooses the starting page,
        /// wires up the pager and the issue list, then starts loading issues for that page.
        /// Initialize must run first because the dot loop, the page choice and the adapter all read
        /// config.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Initialize();

            SetContentView(Resource.Layout.DetailMain);
            var position = 0;
            IndicatorContainer = FindViewById<LinearLayout>(Resource.Id.indicatorContainer);
            pageFlags = new Dictionary<int, Drawable>(2);
            pageFlags[0] = Resources.GetDrawable(Resource.Drawable.selected);
            pageFlags[1] = Resources.GetDrawable(Resource.Drawable.not_selected);

            // Adds one ImageView per title, so child i of the container is the dot for page i,
            // which LoadIndicator relies on.
            for (int i = 0; i < config.Titles.Count; i++)
            {
                var imageView = new ImageView(this);

                imageView.SetImageDrawable(pageFlags[1]);
                imageView.SetPadding(4, 0, 5, 0);
                IndicatorContainer.AddView(imageView);
            }

            // Start page in priority order: saved state, then the TitleDetailItem extra, then the
            // title of the issue in a NewIssueNotification extra. A zero extra counts as absent,
            // so the checks fall through to the next one; PublisherMessage only shows a dialog and
            // leaves page 0.
            if (bundle != null)
            {
                position = bundle.GetInt("pagerPosition", 0);
            }
            else if (Intent.GetIntExtra("TitleDetailItem", 0) != 0)
            {
                position = Intent.GetIntExtra("TitleDetailItem", 0);
            }
            else if (Intent.GetIntExtra("NewIssueNotification", 0) != 0)
            {
                var issueId = Intent.GetIntExtra("NewIssueNotification", 0);
                var issue = Factory.Issues.ById(issueId);
                // The page is the index of the issue's publication id within config.Titles;
                // IndexOf returns -1 when the id is not listed.
                position = config.Titles.IndexOf(issue.PublicationId);
                issue = null;
            }
            else if (Intent.GetStringExtra("PublisherMessage") != null)
            {
                string title = Intent.GetStringExtra("PublisherMessage");
                ShowDialog("PublisherMessage", null, title);
            }
            pager = FindViewById<ViewPager>(Resource.Id.pager);
			
            // The gridview id is a ListView in some layouts and a GridView in others; only the
            // GridView gets a column count.
            var gridViewIssuesTemp = FindViewById(Resource.Id.gridview);
			if(gridViewIssuesTemp.GetType() == typeof(Android.Widget.ListView))
			{
				gridViewIssues = (ListView)FindViewById(Resource.Id.gridview);				
			}
			else
			{
				gridViewIssues = (GridView)FindViewById(Resource.Id.gridview);
				SetGridColumns();
			}

			if(State.isPhone)
                RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
			(pager.Parent as View).Background.SetDither(true);
            adapter = new PublicationPagerAdapter(this, SupportFragmentManager, config.Titles.Count);

            pager.Adapter = adapter;
            pager.CurrentItem = position;
            pager.SetOnPageChangeListener(this);
            pagerDefaultHeight = pager.LayoutParameters.Height;

            TitleBar = FindViewById<RelativeLayout>(Resource.Id.titleBar);

            var topElements = FindViewById<LinearLayout>(Resource.Id.TopElements);
            measuredHeight = topElements.MeasuredHeight;
            topElements = null;

            var buttonHome = FindViewById<Button>(Resource.Id.buttonHome);

            // With a single title there is nothing to switch to, so the home button and the dot
            // row are hidden.
            if (config.Titles.Count == 1)
            {
                buttonHome.Visibility = Android.Views.ViewStates.Gone;
                buttonHome.Dispose();
                IndicatorContainer.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                buttonHome.Click += buttonHome_Click;
            }

			issuesGridProgress = ((ProgressBar)FindViewById(Resource.Id.issuesGrid_progress));
			
            // Lets the download progress bar be found again when the downloading row scrolls back
            // into view.
            gridViewIssues.Scroll += gridViewIssues_Scroll;
            LoadGridView(position);

            Window.SetFormat(Format.Rgba8888);   

            connectionListener = new ConnectionListener();
            // For each broadcast, requests covers that are not yet downloaded for
            // issuesAdapter.data entries from FirstVisiblePosition up to ChildCount, then
            // invalidates the list on the UI thread so newly arrived covers are drawn.
            connectionListener.Receive += (context, intent) =>
                {
                    Log.Info("Connection listener", "called");
                    for (var i = gridViewIssues.FirstVisiblePosition; i < gridViewIssues.ChildCount; i++)
                    {
                        if (!Factory.Storage.IsIssueCoverDownloaded(issuesAdapter.data[i]))
                        {
                            OnCoverDownloadRequested(issuesAdapter.data[i]);
                        }
                    }
                    RunOnUiThread(() =>
                        {
                            if(gridViewIssues.Adapter != null)
                                ((NewUI_IssuesListAdapter) gridViewIssues.Adapter).NotifyDataSetInvalidated();
                        });                    
                };       
        }

        /// <summary>
        /// When the downloading row lies within the visible range, finds its bar again and
        /// reapplies currentPercentage, so the bar shown matches the download after scrolling.
        /// </summary>
        void gridViewIssues_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            if (index >= gridViewIssues.FirstVisiblePosition && index <= gridViewIssues.LastVisiblePosition)
            {
                SetProgressBar();
                progressBar.Progress = currentPercentage;
            }
        }

        /// <summary>
        /// When the activity is active and the new intent carries ShowDialog set to true, builds a
        /// transparent 300 by 200 loading dialog with the restoring-purchases text above a spinner
        /// and shows it.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var showDialog = intent.GetBooleanExtra("ShowDialog", false);
            if (IsActive)
            {
                if (showDialog)
                {
                    dialogRestorePurchases = new Dialog(this, Resource.Style.dialogTheme);
                    dialogRestorePurchases.SetContentView(Resource.Layout.LoadingDialog);
                    dialogRestorePurchases.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
                    var dialogLayout = dialogRestorePurchases.Window.FindViewById<RelativeLayout>(Resource.Id.loadingLayout);
                    dialogLayout.LayoutParameters.Height = 200;
                    dialogLayout.LayoutParameters.Width = 300;

                    var centerMessage = new TextView(this);
                    centerMessage.Text = Resources.GetString(Resource.String.restoring_purchases_text);
                    centerMessage.TextSize = 18;
                    RelativeLayout.LayoutParams centerMessageLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    centerMessageLayout.AddRule(LayoutRules.CenterHorizontal);
                    centerMessage.LayoutParameters = centerMessageLayout;

                    var progressBar = new ProgressBar(this);
                    RelativeLayout.LayoutParams progressBarLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    // Places the spinner below the message and 50 pixels lower, centred
                    // horizontally.
                    progressBarLayout.AddRule(LayoutRules.Below, centerMessage.Id);
                    progressBarLayout.AddRule(LayoutRules.CenterHorizontal);
                    progressBarLayout.TopMargin = 50;
                    progressBar.LayoutParameters = progressBarLayout;
                    progressBar.Animate();

                    dialogLayout.AddView(centerMessage);
                    dialogLayout.AddView(progressBar);
                    dialogRestorePurchases.Show();
                }
            }
        }

        /// <summary>
        /// Called from download threads; only a change in percentage is posted to the UI thread. A
        /// value of 100 is not written to the bar here, because OnFullIssueDownloadFinished sets it
        /// and hides the bar. The bar is looked up first if it has not been found yet, and
        /// exceptions are logged rather than thrown.
        /// </summary>
        public void OnFullIssueDownloadProgressChanged(object sender, ItemDownloadProgressChangedEventArgs args)
        {
            if (currentPercentage != args.ProgressPercentage)
            {
                currentPercentage = args.ProgressPercentage;
                RunOnUiThread(() =>
                {
                    try
                    {
                        if (progressBar == null)
                        {
                            SetProgressBar();
                        }
                        if (args.ProgressPercentage != 100)
                        {
                            progressBar.Progress= args.ProgressPercentage;
                        }
                        orientationChange = false;
                    }
                    catch (System.Exception ex)
                    {
                        Factory.Loger.LogException("TITLE_DETAIL", ex);
                    }
                });
            }
        }

        /// <summary>
        /// On the UI thread: resets the percentage, has the adapter draw row index at 100, hides
        /// the bar and clears the keep-screen-on flag that StartDownloading set. On the calling
        /// thread: reports statistics for the finished issue and clears downloadingIssue and index,
        /// so a new download can start.
        /// </summary>
        public void OnFullIssueDownloadFinished(object sender, AsyncCompletedEventArgs args)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    currentPercentage = 0;
                    issuesAdapter.downloadingPosition = index;
                    issuesAdapter.downloadingProgress = 100;
                    issuesAdapter.NotifyDataSetChanged();
                    progressBar.Progress = 100;
                    progressBar.Visibility = ViewStates.Gone;
                }
                catch (System.Exception ex)
                {
                    Factory.Loger.LogException("TITLE_DETAIL", ex);
                }
                Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            });
            if (downloadingIssue != null)
            {
                Factory.Statistics.NotifyIssueDownload(downloadingIssue);
            }
            downloadingIssue = null;
            index = -1;
        }

        /// <summary>
        /// Redraws the list so that a cover that has just arrived appears in its row.
        /// </summary>
        public void OnIssueCoverDownloadFinished(object sender, AsyncCompletedEventArgs args)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    issuesAdapter.NotifyDataSetChanged();
                }
                catch (System.Exception ex)
                {
                    Factory.Loger.LogException("TITLE_DETAIL", ex);
                }
            });
        }

        /// <summary>
        /// Reloads the title's issues after a repository change. The purchase cache is reset first
        /// so the purchased and consumable flags set by CheckPurchasedItems use fresh data, and the
        /// list is reversed from the repository order. On the first call it creates and binds the
        /// adapter; later calls swap the adapter's DataProvider and refresh it and the table of
        /// contents on the UI thread.
        /// </summary>
        private void OnRepositoryDataChanged(object sender, RepositoryChangedEventArgs args)
        {
            // Cleared because the data is reloaded here; OnResume reloads again only when this
            // flag is set or the list is empty.
            NeedRefresh = false;
            Factory.Purchases.ResetCache();
            var issues = Factory.Issues.GetIssuesForPublication(Publication.Id, false);
            issues.Reverse();
            CheckPurchasedItems(issues);
            if (issuesAdapter == null)
            {
                issuesAdapter = new NewUI_IssuesListAdapter(this, issues);
                LoadIssuesList(0);
                return;
            }
            else
            {
                issuesAdapter.DataProvider = () => issues;

                RunOnUiThread(() =>
                {
                    if (issuesAdapter != null)
                    {
                        issuesAdapter.RefreshData();
                    }
                    RefreshTocData(pager.CurrentItem);
                });
            }
        }

        /// <summary>
        /// The Back key-down is consumed so that Back is handled only once, in OnKeyUp.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
                return true;
            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Back first closes the help overlay if it is shown; otherwise it returns to the title
        /// list when there are several titles, or moves the task to the background with a single
        /// title.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode.Equals(Keycode.Back))
            {
                if (rlHelp.Visibility == Android.Views.ViewStates.Visible)
                {
                    rlHelp.Visibility = Android.Views.ViewStates.Gone;
                    helpShowed = false;
                }
                else if (config.Titles.Count > 1)
                {
                    LaunchTitleList();
                }
                else
                {
                    MoveTaskToBack(true);                    
                }
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }

        private void buttonHome_Click(object sender, EventArgs e)
        {
            LaunchTitleList();
        }

        // Detail Methods
        void issuesAdapter_OnIssueDownloadCancel(Issue item)
        {
            // Cancels the running download: on the UI thread the row is drawn at 100 and the bar
            // hidden; the state is cleared at once so another download can start; the CDN cancel
            // runs on a background task for the issue passed in.
            RunOnUiThread(() =>
                {
                    issuesAdapter.UpdateProgressBar(downloadingIssue, 100);
                    progressBar.Visibility = ViewStates.Gone;
                });
            currentPercentage = 0;
            downloadingIssue = null;
            Task.Factory.StartNew(() =>
                {
                    Factory.CDN.CancelFullIssueDownload(item);
                });
            index = -1;
        }

        /// <summary>
        /// Handles a tap on an issue, entirely on the UI thread. It first looks for a purchase that
        /// covers the item as consumable: if it is already consumed the item is marked purchased,
        /// otherwise consumedItem is flagged so the download records a consumption. It then opens
        /// the PDF if the file exists, warns in offline mode, starts or sells the issue when no
        /// download runs and the device is online, or warns that a download has already started.
        /// </summary>
        public void issuesAdapter_OnIssueDownloadRequested(Issue item)
        {
            RunOnUiThread(() =>
            {
                this.item = item;
                bool consumedItem = false;
                UserProductPurchase tpur = null;
                // Purchases are checked against the publication of the visible pager page, after a
                // cache reset so that a purchase made a moment ago is seen.
                var publication = Factory.Publications.ById(config.Titles[pager.CurrentItem]);
                this.Factory.Purchases.ResetCache();
                var purchases = this.Factory.Purchases.GetPublicationPurchases(publication);
                foreach (var purchase in purchases)
                {
                    if (purchase.PaymentModel.IsConsumableInPurchase(purchase, item))
                    {
                        if (purchase.ConsumedItems.Any(q => q.ItemId == item.ItemId && q.ItemType == item.ItemType))
                        {
                            item.IsPurchased = true;
                        }
                        else
                        {
                        consumedItem = true;
                        }
                        tpur = purchase;
                        break;
                    }
                }

                // Remembers the page so that OnPageSelected can cancel this download if the user
                // swipes away.
                pagerPosition = pager.CurrentItem;

                gridViewIssues.RequestLayout();

                if (Factory.Storage.IsIssueDocumentDownloaded(item))
                {
                    // Any other download in progress is cancelled in the background before the
                    // downloaded issue is opened.
                    if (downloadingIssue != null)
                    {
                        Task.Factory.StartNew(obj => { Factory.CDN.CancelFullIssueDownload(obj as Issue); }, downloadingIssue);

                        downloadingIssue = null;
                    }
                    System.GC.Collect();
                    ShowPdf(item);
                }
                else if (Factory.Configuration.ApplicationSettings.OfflineMode)
                {
                    UIHelpers.ShowAlertDialog(this, Resources.GetString(Resource.String.downloads_disabled), null);
                }
                else if (downloadingIssue == null)
                {
                    if (Factory.Device.IsOnline)
                    {
                        var paymentModels = Factory.Purchases.GetIssuePaymentModels(item, true);
                        // A model with the Free strategy means the issue can be downloaded without
                        // paying when it is the only option.
                        var freeModel = paymentModels.FirstOrDefault(p => p.PaymentStrategy == PaymentStrategies.Free);
                        if (consumedItem)
                        {
                            // The download starts first, and then the consumption of item against
                            // tpur is saved.
                            StartDownloading();
                            Factory.Purchases.SaveConsumedItem(tpur, item.CreateConsumedItem(tpur));
                        }
                        else if (freeModel != null && paymentModels.Count == 1 || item.IsPurchased)
                        {
                            StartDownloading();
                        }
                        else if (State.autoLogin && config.Authentication == AuthProviders.Credentials)
                        {
                            State.autoLogin = false;
                            Intent i = new Intent(this, typeof(LoginReg));
                            i.PutExtra("Purchase", "purchase");
                            StartActivityForResult(i, requestRegistrationCode);
                        }
                        else
                        {
                            DownloadPurchaseIssue();
                        }
                    }
                    else
                    {
                        UIHelpers.ShowAlertDialog(this, Resources.GetString(Resource.String.no_issue_pdf_no_connection), null);
                    }
                }
                else
                {
                    UIHelpers.ShowAlertDialog(this, Resources.GetString(Resource.String.download_already_started), null);
                }
            });
        }

        /// <summary>
        /// A single Free model downloads at once, a single IAPPurchase model goes straight to the
        /// store, and anything else (several models, one subscription or web model, or none) shows
        /// the option dialog. The result is kept in paymentModels for the dialog's click handler.
        /// </summary>
        public void DownloadPurchaseIssue()
        {
            paymentModels = Factory.Purchases.GetIssuePaymentModels(item, true);
            if (paymentModels.Count == 1 && paymentModels[0].PaymentStrategy == PaymentStrategies.Free)
            {
                StartDownloading();
            }
            else if (paymentModels.Count == 1 && paymentModels[0].PaymentStrategy == PaymentStrategies.IAPPurchase)
            {
                PurchaseItem(paymentModels[0]);
            }
            else
            {
		        CreateBuySubscribeDialog();
            }
        }


        /// <summary>
        /// Routes results by request code: purchase results go to OnPurchaseComplete whatever the
        /// result code; a login returning Ok or FirstUser retries the payment; a cancelled login
        /// re-enables autoLogin so the next tap shows the login again; restore results go to
        /// RestoreComplete. Other login results are ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            Log.Info("OnActivityResult Log", requestCode.ToString());
            Log.Info("OnActivityResult Log2", resultCode.ToString());
            if (requestCode.Equals(requestPurchaseCode))
            {
                OnPurchaseComplete(resultCode, data);
            }
            else if (requestCode.Equals(requestRegistrationCode) && (resultCode.Equals(Result.Ok)))
            {
                DownloadPurchaseIssue(); 
            }
            else if (requestCode.Equals(requestRegistrationCode) && resultCode.Equals(Result.FirstUser))
            {
                DownloadPurchaseIssue(); 
            }
            else if (requestCode.Equals(requestRegistrationCode) && resultCode.Equals(Result.Canceled))
            {
                State.autoLogin = true;
            }
            else if (requestCode.Equals(requestRestorePurchasesCode))
            {
                RestoreComplete(resultCode, data);
            }
		}

		/// <summary>
		/// Builds the option dialog: one button per payment model in list order, with ids starting
		/// at 100 and each placed below the previous one, then a Cancel button fixed to the bottom.
		/// The window is sized to the screen less ConvertInPixels(30) in width and
		/// ConvertInPixels(40) in height.
		/// </summary>
		public void CreateBuySubscribeDialog()
        {
            buySubscribeDialog = new Dialog(this, Resource.Style.dialogTheme);
			buySubscribeDialog.SetContentView(Resource.Layout.LoadingDialog);
		    buySubscribeDialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
			var layout = buySubscribeDialog.FindViewById<RelativeLayout>(Resource.Id.buySubscribeLayout);

            item.Publication = Publication;
			// The models are loaded here only when DownloadPurchaseIssue has not set them already;
			// an existing list is reused as it is.
			if(paymentModels == null)
            {
				paymentModels = Factory.Purchases.GetIssuePaymentModels(item, true);
			}
				
            var layout2 = buySubscribeDialog.FindViewById<RelativeLayout>(Resource.Id.loadingLayout);
            var bt = new Button(this);
            int id = 100;
            // The price goes into {0}; the tablet text is padded with spaces, and the phone text
            // is shorter.
            string priceAndTime = "    " + Resources.GetString(Resource.String.subscription) + "               ${0}";
            if (State.isPhone)
            {
                priceAndTime = Resources.GetString(Resource.String.subscription) + " ${0}";
            }
            foreach (var paymentModel in paymentModels)
            {
                bt = new Button(this);

                // Chooses the label by strategy; a strategy not matched here leaves the button
                // without text.
                switch (paymentModel.PaymentStrategy)
                {
                    case PaymentStrategies.Free:
                        bt.Text = Resources.GetString(Resource.String.download_text);
                        break;

                    case PaymentStrategies.IAPPurchase:
                    case PaymentStrategies.WebPurchase:
                        bt.Text = string.Format(Resources.GetString(Resource.String.buyIssue) + "   ${0}", paymentModel.Price);
                        break;

                    case PaymentStrategies.AutoRenewingIAP:
                        bt.Text = Resources.GetString(Resource.String.buySubscription);
                        break;

                    case PaymentStrategies.NonRenewingIAP:
                        bt.Text = string.Format(priceAndTime, paymentModel.Price, paymentModel.Settings.Length);
                        bt.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
                        break;
                }
                
                RelativeLayout.LayoutParams layoutParams2 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ConvertInPixels(50));

                // The first button is pinned to the top-left; each later one goes Below the last
                // child's id with a 20 pixel gap, which is why each button gets a unique,
                // increasing id.
                if (layout2.ChildCount != 0)
                {

                    var buttonBellow = layout2.GetChildAt(layout2.ChildCount - 1);
                    layoutParams2.AddRule(LayoutRules.Below, buttonBellow.Id);
                    layoutParams2.TopMargin = 20;
                }
                else
                {
                    layoutParams2.AddRule(LayoutRules.AlignParentLeft);
                    layoutParams2.AddRule(LayoutRules.AlignParentTop);
                }
                bt.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.button_blue_obrerix));
                bt.SetTextColor(Resources.GetColor(Resource.Color.fontBlue));
                bt.TextSize = 18;
                bt.LayoutParameters = layoutParams2;
                bt.Id = id;
                bt.Click += ButtonBuySubscribeClick;
                layout2.AddView(bt);
                id++;
            }
            {
                var bt2 = new Button(this);
                layout2 = buySubscribeDialog.FindViewById<RelativeLayout>(Resource.Id.loadingLayout);

                var layoutParams2 = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ConvertInPixels(50));
                if (layout2.ChildCount != 0)
                {
                    var buttonBellow = layout2.GetChildAt(layout2.ChildCount - 1);
                }
                // Cancel is pinned to the bottom and takes the next id after the model buttons, so
                // its id does not clash with theirs.
                layoutParams2.AddRule(LayoutRules.AlignParentBottom);
                bt2.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.button_blue_obrerix));
                bt2.SetTextColor(Resources.GetColor(Resource.Color.fontBlue));
                bt2.Text = Resources.GetString(Resource.String.cancel);
                bt2.TextSize = 18;
                bt2.LayoutParameters = layoutParams2;
                bt2.Id = id;
                bt2.Click += CancelBuyClick;
                layout2.AddView(bt2);

				buySubscribeDialog.DismissEvent += BuySubscribeDialogDismiss;
                buySubscribeDialog.Show();
                var width = Resources.DisplayMetrics.WidthPixels - ConvertInPixels(30);
                var height = Resources.DisplayMetrics.HeightPixels - ConvertInPixels(40);
                buySubscribeDialog.Window.SetLayout(width, height);
            }
        }

        /// <summary>
        /// Maps the clicked button back to its model through its child index, which relies on child
        /// i of the layout being the button for paymentModels[i]. A free model closes the dialog
        /// and downloads; any other model closes the dialog if it is still shown and starts the
        /// purchase.
        /// </summary>
        void ButtonBuySubscribeClick(object sender, EventArgs e)
		{
            var button = sender as Button;
            var layout = buySubscribeDialog.FindViewById<RelativeLayout>(Resource.Id.loadingLayout);
			int position = layout.IndexOfChild(button);
			var paymentModel = paymentModels[position];
			if(paymentModel.PaymentStrategy  == PaymentStrategies.Free)
			{
				buySubscribeDialog.Dismiss();
                StartDownloading();

			}
			else
			{
			    if (buySubscribeDialog.IsShowing)
			    {
			        buySubscribeDialog.Dismiss();
			    }
				PurchaseItem(paymentModel);
            }
            layout.Dispose();
            layout = null;
        }

        /// <summary>
        /// Closing the dialog without a choice leaves item and paymentModels as they are; no
        /// download or purchase starts.
        /// </summary>
        void CancelBuyClick(object sender, EventArgs e)
        {
            buySubscribeDialog.Dismiss();
        }

        void BuySubscribeDialogDismiss(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the name of the first account of the "com.google" type and logs every account.
        /// Index 0 is read without a check, so at least one such account must exist on the device.
        /// </summary>
        private string GetGoogleAccountName()
        {
            Android.Accounts.Account[] accounts = Android.Accounts.AccountManager.Get(this).GetAccountsByType("com.google");
            string email = accounts[0].ToString();

            Log.Info("My email id that i want", email);

            foreach (Android.Accounts.Account account in accounts)
            {

                string possibleEmail = account.ToString();
                Log.Info("Possible email id of user", possibleEmail);
            }
            return accounts[0].Name;
        }

		#region START_DOWNLOAD_MENTHODS

		/// <summary>
		/// Marks item as the issue being downloaded, resets the progress, takes the row index from
		/// the adapter, keeps the screen on until the finish callback, and shows the row's bar. It
		/// registers this activity as the CDN listener only when none is registered, then starts
		/// the asynchronous full download. item must be set before this runs.
		/// </summary>
		private void StartDownloading()
        {
            downloadingIssue = item;
            currentPercentage = 0;
            index = issuesAdapter.GetIndex();
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);

            SetProgressBar();

            if(progressBar != null)
            {
                progressBar.Progress = -1;
                progressBar.Visibility = ViewStates.Visible;
            }

            issuesAdapter.UpdateProgressBar(downloadingIssue, 0);
            if (Factory.CDN.GetIssueCDNListenersCount() == 0)
            {
                Factory.CDN.SetIssueCDNListener(this);
            }
            Factory.CDN.DownloadFullIssueAsync(downloadingIssue);
        }

		/// <summary>
		/// On Success, refreshes IsPurchased for the adapter entry equal to item; on Success or
		/// Consumed, starts the download.
		/// </summary>
		private void OnItemPurchased(object sender, PurchaseCompletedEventArgs args)
		{            
            if (args.Status == PurchaseCompletionStatus.Success)
            {
                foreach (Issue temp in issuesAdapter.data)
                {
                    if (temp == item)
                    {
                        temp.IsPurchased = Factory.Purchases.IsIssuePurchased(temp);
                    }
                }
            }
            if (args.Status == PurchaseCompletionStatus.Success || args.Status == PurchaseCompletionStatus.Consumed)
            {
				StartDownloading();
			}
		}

        /// <summary>
        /// For each issue, sets its publication and its purchased flag, and marks it consumable as
        /// soon as any purchase of the publication covers it.
        /// </summary>
        private void CheckPurchasedItems(IList<Issue> issues)
        {
            var purchases = Factory.Purchases.GetPublicationPurchases(Publication);
            foreach (var item in issues)
            {
                item.Publication = Publication;
                item.IsPurchased = Factory.Purchases.IsIssuePurchased(item);
                foreach (var purchase in purchases)
                {
                    if (purchase.PaymentModel.IsConsumableInPurchase(purchase, item))
                    {
                        item.IsConsumable = true;
                        break;
                    }
                }
            }
        }

		/// <summary>
		/// Swaps in a new purchase-completion handler, removing the previous one first, builds the
		/// store product for the model, and then purchases on a background task with this activity
		/// set as the in-app purchase manager, so the Purchase method above opens the store screen.
		/// On success the handler saves the consumption, refreshes the purchased flags, closes the
		/// dialog and starts the download; otherwise it shows the message as a toast.
		/// </summary>
		private void PurchaseItem(ItemPaymentModel model)
		{
			Factory.Purchases.OnPurchaseComplete -= purchaseCompleteHandler;
			Factory.Purchases.OnPurchaseComplete += purchaseCompleteHandler = (sender, args) =>
			{
				if (args.Status == PurchaseCompletionStatus.Success)
				{
					args.Purchase.ConsumedItems.Add(Factory.Purchases.SaveConsumedItem(args.Purchase, item.CreateConsumedItem(args.Purchase)));
                    RunOnUiThread(() =>
                    {
                        if (issuesAdapter != null)
                        {
                            issuesAdapter.data.ForEach(p =>
                                {
                                    p.IsPurchased = Factory.Purchases.IsIssuePurchased(p);
                                });
                        }
                        if (buySubscribeDialog != null && buySubscribeDialog.IsShowing)
                        {
                            buySubscribeDialog.Dismiss();
                        }
                        StartDownloading();
                    });
				}
				else
				{
					Toast.MakeText(this, args.Message, ToastLength.Long).Show();
				}
			};

            // Cleared before the purchase so that, on return, the tap handler does not treat a
            // download as running.
            downloadingIssue = null;
            if (config.Debug)
            {
                Factory.Loger.LogMessage("TITLE_DETAIL", "Purchasing item " + item.Title);
            }
			// error stays true unless setting up the product throws; the purchase starts only
			// while it is still true.
			bool error = true;
			try
			{
				product = Factory.Products.ProductForPaymentModel(model);
                // A single-issue IAP uses the item's ProductId in lower case as the store id and
                // is marked as not a subscription. Other models are marked as subscriptions and
                // carry the token of the newest matching purchase by DateAdded, if one exists.
                if (model.PaymentStrategy == PaymentStrategies.IAPPurchase)
                {
                    product.Value = item.ProductId.ToLower();
                    product.Settings.Add("IsSubscription", "false");
                }
                else
                {
                    product.Settings.Add("IsSubscription", "true");
                    var prurchases = Factory.Purchases.FindPurchases(product.Value);
                    var purchase = prurchases.OrderByDescending(p => p.DateAdded).FirstOrDefault();
                    if(purchase != null)
                    {
                        product.Settings.Add("Token", purchase.Token);
                    }
                }
			}
			catch (System.Exception ex)
			{
				Factory.Loger.LogException("PURCHASE_ITEM", ex);
				Toast.MakeText(this, Resources.GetString(Resource.String.download_issue_error_message), ToastLength.Long).Show();
				error = false;
			}
			if (error)
			{
                Task.Factory.StartNew(() => {
                    Factory.Purchases.SetInAppPurchaseManager(this);
                    Factory.Purchases.Purchase(product);
                });
            }
		}

        /// <summary>
        /// Cover downloads are requested only while the device is online; offline requests are
        /// dropped, not queued.
        /// </summary>
        private void OnCoverDownloadRequested(Issue issue)
        {
            if (Factory.Device.IsOnline)
            {
                Factory.CDN.DownloadIssueCoverAsync(issue);
            }
        }

	#endregion

		/// <summary>
		/// Loads config and caches the title count that OnConfigurationChanged uses when it
		/// rebuilds the pager adapter.
		/// </summary>
		private void Initialize()
		{
			config = Factory.Configuration.GetConfig();
            NUM_ITEMS = config.Titles.Count;
		}

        /// <summary>
        /// Converts the adapter position index to a child index by subtracting
        /// FirstVisiblePosition; for example, index 7 with first visible 5 gives child 2. When the
        /// row is off screen the child is null and progressBar keeps its previous value.
        /// </summary>
        private void SetProgressBar()
        {
            var view = gridViewIssues.GetChildAt(index - gridViewIssues.FirstVisiblePosition);
            if (view != null)
            {
                progressBar = (ProgressBar)view.FindViewById(Resource.Id.issueDownloadProgress);
            }
        }

        /// <summary>
        /// In portrait the description scroll view collapses to height 0; in landscape it matches
        /// the image height. The pager height is the button row's measured height plus the paddings
        /// and the image height; for example, a 60 px row, 4 px bottom padding, 8+8 px image
        /// padding, a 300 px image and no pager padding give 380.
        /// </summary>
        private void SetPagerHeight(int pageNumber)
        {
            View view = pager.FindViewWithTag(pageNumber);
            if (view != null)
            {
                var imageview = view.FindViewById<ImageView>(Resource.Id.titleDescriptionImage);
                var buttonMore = view.FindViewById<Button>(Resource.Id.toggleDescription);
                var scrollview = view.FindViewById<ScrollView>(Resource.Id.titleDescriptionScrollView);
                if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
                {
                    scrollview.LayoutParameters.Height = 0;
                }
                else
                {
                    scrollview.LayoutParameters.Height = imageview.LayoutParameters.Height;
                }
                var linearImage = imageview.Parent as LinearLayout;
                var linearButtons = buttonMore.Parent as LinearLayout;
                linearButtons.Measure(0, 0);
                scrollview.Measure(0, 0);
                scrollview.RequestLayout();
                linearImage.Measure(0, 0);
                pager.LayoutParameters.Height = linearButtons.MeasuredHeight + linearButtons.PaddingBottom + linearImage.PaddingBottom + linearImage.PaddingTop + imageview.LayoutParameters.Height + pager.PaddingBottom + pager.PaddingTop;
                view.RequestLayout();
            }
        }

        /// <summary>
        /// Stops listening to the CDN. With several titles it cancels any running download in the
        /// background, opens TitleList with ClearTop and disposes the pager; in every case this
        /// activity then finishes.
        /// </summary>
        private void LaunchTitleList()
        {
            Factory.CDN.RemoveIssueCDNListener(this);
            if (config.Titles.Count > 1)
            {
                if (downloadingIssue != null)
                {
                    Task.Factory.StartNew(obj =>
                        {
                            var download = obj as Issue;
                            Factory.CDN.CancelFullIssueDownload(download);
                        }, downloadingIssue);
                    downloadingIssue = null;
                }
                Intent intent = new Intent(this, typeof(TitleList));
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);

                pager.Dispose();
            }
            Finish();
        }

        /// <summary>
        /// Marks the dot at position as selected and its two neighbours as unselected, which covers
        /// a one-page swipe; an index out of range yields null, so the first and last pages need no
        /// special case.
        /// </summary>
        private void LoadIndicator(int position)
        {
            var imageView = IndicatorContainer.GetChildAt(position) as ImageView;
            if(imageView != null)
            {
                imageView.SetImageDrawable(pageFlags[0]);
            }
            imageView = null;
            imageView = IndicatorContainer.GetChildAt(position + 1) as ImageView;
            if(imageView != null)
            {
                imageView.SetImageDrawable(pageFlags[1]);
            }
            imageView = null;
            imageView = IndicatorContainer.GetChildAt(position - 1) as ImageView;
            if(imageView != null)
            {
                imageView.SetImageDrawable(pageFlags[1]);
            }
        }

        /// <summary>
        /// On a background task, resolves the publication of the current pager page (falling back
        /// to item's publication), loads its purchases and reversed issues, and sets the purchased
        /// and consumable flags. The continuation logs and shows a toast on failure; otherwise it
        /// refreshes the table of contents for position and either creates the adapter or swaps its
        /// data on the UI thread.
        /// </summary>
        public void LoadGridView(int position)
        {
            Task.Factory.StartNew<List<Issue>>(() =>
            {
                var issues = new List<Issue>();
                Publication = Factory.Publications.ById(config.Titles[pager.CurrentItem]);
                if (Publication == null)
                {
                    Publication = this.item.Publication;
                }                
                purchases = Factory.Purchases.GetPublicationPurchases(Publication);
                issues = Factory.Issues.GetIssuesForPublication(Publication.Id, false);
                issues.Reverse();
                foreach (var item in issues)
                {
                    item.Publication = Publication;
                    item.IsPurchased = Factory.Purchases.IsIssuePurchased(item);
                    foreach (var purchase in purchases)
                    {
                        if (purchase.PaymentModel.IsConsumableInPurchase(purchase, item))
                        {
                            item.IsConsumable = true;
                            break;
                        }
                    }
                }
                return issues;
            }).ContinueWith(res =>
                {
                    if (res.IsFaulted)
                    {
                        Factory.Loger.LogException("TITLE_DETAIL_LOAD_GRID_VIEW", res.Exception);
                        RunOnUiThread(() =>
                            {
                                Toast.MakeText(this, Resource.String.error_while_retrieving_issues, ToastLength.Short).Show();
                            });
                    }
                    else
                    {
                        RunOnUiThread(() =>
                            {
                                RefreshTocData(position);
                            });

                        if(issuesAdapter == null)
                        {
                            issuesAdapter = new NewUI_IssuesListAdapter(this, res.Result);
                            LoadIssuesList(position);
                        }
                        else
                        {
                            RunOnUiThread(() =>
                            {
                                ((NewUI_IssuesListAdapter) gridViewIssues.Adapter).data = res.Result;
                                ((NewUI_IssuesListAdapter)gridViewIssues.Adapter).DataProvider = () => res.Result;

                                LoadIndicator(position);
                                // Row markers are cleared when a download is running on a
                                // different page than the one now shown; otherwise they point at
                                // index, which may be -1.
                                if (index != -1 && pager.CurrentItem != pagerPosition)
                                {
                                    issuesAdapter.downloadingPosition = -1;
                                    issuesAdapter.downloadingProgress = -1;
                                }
                                else
                                {
                                    issuesAdapter.downloadingPosition = index;
                                    issuesAdapter.downloadingProgress = 1;
                                }
                                ((NewUI_IssuesListAdapter)gridViewIssues.Adapter).RefreshData();
                                gridViewIssues.SmoothScrollToPosition(0);
                            });
                        }
                    }
                });
        }

        /// <summary>
        /// Removes the handlers before adding them, so repeated calls do not attach them twice. On
        /// the UI thread the adapter is cleared and set again so the list rebinds, then the dot is
        /// marked, the list is shown and the loading spinner is hidden.
        /// </summary>
        private void LoadIssuesList(int position)
        {
            issuesAdapter.OnIssueDownloadCancel -= issuesAdapter_OnIssueDownloadCancel;
            issuesAdapter.OnCoverDownloadRequested -= OnCoverDownloadRequested;
            issuesAdapter.OnFullIssueDownloadRequested -= issuesAdapter_OnIssueDownloadRequested;

            issuesAdapter.OnIssueDownloadCancel += issuesAdapter_OnIssueDownloadCancel;
            issuesAdapter.OnFullIssueDownloadRequested += issuesAdapter_OnIssueDownloadRequested;
            issuesAdapter.OnCoverDownloadRequested += OnCoverDownloadRequested;
            RunOnUiThread(() =>
                {
                    if (gridViewIssues != null)
                    {
                        gridViewIssues.Adapter = null;
                        gridViewIssues.Adapter = issuesAdapter;

                        LoadIndicator(position);

                        var gridParent = gridViewIssues.Parent as LinearLayout;
                        gridParent.Visibility = ViewStates.Visible;

                        issuesGridProgress.Visibility = ViewStates.Gone;
                    }
                });  
        }

        /// <summary>
        /// Reports the open to statistics on a background task, then starts PublicationDetail with
        /// the PDF path, the blog URL and the current page. The issue is passed through the static
        /// State.issue rather than the intent, and Finish removes this activity from the back
        /// stack.
        /// </summary>
        private void ShowPdf(Issue issue)
        {
            Task.Factory.StartNew(() =>
            {
                var statsController = new StatisticsWithLocalCache(
                    Factory,
                    Factory.DatabasePath,
                    new StatisticsServiceRemote(Factory, Factory.ServiceUrl),
                    new StatisticsServiceLocal(Factory, Factory.DatabasePath), 
                    86400000L,
                    Factory.Device.IsOnline);

                statsController.UpdateOpensRemote();
                Factory.Statistics.NotifyIssueOpened(issue, Factory.Device.IsOnline);
                statsController = null;
            });

            GC.Collect();
            var document = Factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Pdf, -1);

            var intent = new Intent(BaseContext, typeof(PublicationDetail));
            intent.PutExtra("documentPath", document);
            intent.PutExtra("BlogUrl", config.BlogUrl);
            intent.PutExtra("CurrentTitleItem", pager.CurrentItem);

            State.issue = issue;

            StartActivity(intent);
            Finish();
        }

		/// <summary>
		/// Three columns in landscape, one on phones in portrait, and two on tablets in portrait;
		/// only called when the view is a GridView.
		/// </summary>
		private void SetGridColumns()
		{
			if(Resources.Configuration.Orientation.Equals(Android.Content.Res.Orientation.Landscape))
			{
				(gridViewIssues as GridView).SetNumColumns(3);
			}
            else if (State.isPhone)
            {
                (gridViewIssues as GridView).SetNumColumns(1);   
            }
			else
			{
				(gridViewIssues as GridView).SetNumColumns(2);
			}
		}

		#region ViewPager_ONPAGE_CHANGED_METHODS
		/// <summary>
		/// Waits 250 ms on a background task, then, without switching to the UI thread, cancels a
		/// download that started on another page, reloads the grid, and in portrait posts a pager
		/// height update to the UI thread.
		/// </summary>
		public void OnPageSelected(int position)
		{
            Task.Factory.StartNew(() =>
            {
                Java.Lang.Thread.Sleep(250);
            }).ContinueWith(res =>
                {
                    if (downloadingIssue != null && position != pagerPosition)
                    {
                        issuesAdapter_OnIssueDownloadCancel(downloadingIssue);
                    }
                    LoadGridView(position);
                    if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait)
                    {
                        RunOnUiThread(() =>
                        {
                            SetPagerHeight(position);
                        });
                    }
                });
        }

		/// <summary>
		/// State 1 is the ViewPager dragging state; when a drag starts in portrait with the
		/// description expanded, the description is collapsed and the pager height is recomputed.
		/// </summary>
		public void OnPageScrollStateChanged(int state)
		{
			if(state==1)
			{
				var view = pager.FindViewWithTag(pager.CurrentItem);
				if(view == null)
				{
					return;
				}
                var scrollView = view.FindViewById<ScrollView>(Resource.Id.titleDescriptionScrollView);
				if(Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait && scrollView.Height > 0)
                {
                    scrollView.LayoutParameters.Height = 0;
                    scrollView.RequestLayout();
                    SetPagerHeight(pager.CurrentItem);
                }
			}
        }

		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{}
		#endregion

		/// <summary>
		/// Disposes the adapter and the list view and clears the fields; OnDestroy calls it last,
		/// after the other views are released.
		/// </summary>
		private void FreeResources()
		{
			if(issuesAdapter != null)
			{
				issuesAdapter.Dispose();
				issuesAdapter = null;
			}
			if(gridViewIssues != null)
			{
				gridViewIssues.Dispose();
				gridViewIssues = null;
			}
		}

        /// <summary>
        /// Scrolls the list to the top, waits 550 ms for the scroll to settle, then positions the
        /// help overlay on the UI thread using the list view.
        /// </summary>
        public void SetHelpScreen(int position)
        {
            Task.Factory.StartNew(() =>
                {
                    gridViewIssues.SmoothScrollToPosition(0);
                    Java.Lang.Thread.Sleep(550);
                    return gridViewIssues;
                }).ContinueWith(res =>
                    {
                        RunOnUiThread(() =>
                            {
                                HelpScreen(position, res.Result);
                            });
                    });
        }

		/// <summary>
		/// Places the help arrows. With one title the buy and switch hints are hidden. Otherwise
		/// the buy hint sits at the home button's right edge less its own width, clamped at 0, and
		/// the switch hint sits just above the bottom of the title area, less the status bar
		/// height.
		/// </summary>
		private void HelpScreen(int position, AbsListView listView)
		{
			var img = (ImageView)FindViewById(Resource.Id.imageViewArrowHelp);
			var location = new int[2];

            var imgBuy = (ImageView)FindViewById(Resource.Id.imageViewHelpBuyTitle);
            var imgSwitch = FindViewById<ImageView>(Resource.Id.imageViewHelpSwitchTitle);
            var moreButton = FindViewById<Button>(Resource.Id.buttonHome);

            if (config.Titles.Count == 1)
            {
                imgBuy.Visibility = ViewStates.Invisible;
                imgSwitch.Visibility = ViewStates.Invisible;
                imgSwitch = null;
                imgBuy = null;
            }
            else
            {
                var moreButtonX = moreButton.GetX() + ConvertInPixels(moreButton.Width) - ConvertInPixels(imgBuy.Drawable.IntrinsicWidth);
                imgBuy.SetX(moreButtonX < 0 ? 0 : moreButtonX);
                imgBuy.Visibility = ViewStates.Visible;
                moreButton = null;

                var locationTitle = new int[2];
                var topElements = FindViewById<ImageView>(Resource.Id.titleDescriptionImage).Parent as LinearLayout;
                topElements.GetLocationOnScreen(locationTitle);
                imgSwitch.SetY(locationTitle[1] - ConvertInPixels(StatusBarHeight)
                            + topElements.Height
                            - imgSwitch.Drawable.IntrinsicHeight);
                imgSwitch.Visibility = ViewStates.Visible;

                topElements = null;
                locationTitle = null;
            }


            // On phones the bar is looked up anywhere in the list; on tablets it is taken from the
            // child at FirstVisiblePosition, and the method returns early if that child is
            // missing.
            View textBar = listView.FindViewById(Resource.Id.BarTest);
            
            if (!State.isPhone)
            {
                View itemView = listView.GetChildAt(listView.FirstVisiblePosition);
                if (itemView == null)
                    return;

                textBar = itemView.FindViewById(Resource.Id.BarTest);
                itemView = null;
            }
            textBar.GetLocationOnScreen(location);
            // Centres the arrow over two thirds of the bar's width; for example, a bar at x 100
            // and 300 wide with a 40 px arrow gives 100 - 20 + 200 = 280.
            img.SetX(location[0] - img.Drawable.IntrinsicWidth / 2 + 2 * textBar.Width / 3);
            if (State.isPhone)
            {
                // setSwipeMore makes the 120 pixel shift of the swipe hint happen once, even
                // though this method runs again on each help display.
                if (!setSwipeMore)
                {
                    var swipemore = FindViewById(Resource.Id.relativeLayoutSwipeMore);
                    swipemore.SetY(swipemore.GetY() + 120);
                    setSwipeMore = true;
                    swipemore = null;

                }
            }
            img.SetY(location[1] - ConvertInPixels(StatusBarHeight) - img.Drawable.IntrinsicHeight);
            img.Visibility = ViewStates.Visible;

            textBar = null;
            img = null;
        }

        /// <summary>
        /// Runs instead of recreation on rotation. It updates the grid columns, then after 200 ms
        /// rebuilds the pager adapter on the UI thread and restores the current page. It flags
        /// orientationChange while a download runs and repositions the help image if it is visible.
        /// </summary>
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
			if(gridViewIssues.GetType() == typeof(Android.Widget.GridView))
			{
			   SetGridColumns();
			}
            gridViewIssues.RefreshDrawableState();
            int currentItem = pager.CurrentItem;
            Task.Factory.StartNew(() =>
                {
                    Java.Lang.Thread.Sleep(200);
                }).ContinueWith(res =>
                    {
                        RunOnUiThread(() =>
                            {
                                pager.Adapter = null;
                                adapter.Dispose();
                                adapter = new PublicationPagerAdapter(this, SupportFragmentManager, NUM_ITEMS);
                                pager.Adapter = adapter;
                                pager.CurrentItem = currentItem;
                            });
                    });
            if(downloadingIssue != null)
            {
                orientationChange = true;
            }
            if (rlHelp != null && rlHelp.Visibility == ViewStates.Visible)
            {
                SetHelpScreenImage();
            }
        }

        public int GetCurrentItem()
        {
            return pager.CurrentItem;
        }

        /// <summary>
        /// Clamps a negative page to 0 and asks the table-of-contents service for all issue ids of
        /// that page's publication, skipping the call when there are none.
        /// </summary>
        public void RefreshTocData(int pagerPosition)
        {
            var position = pagerPosition < 0 ? 0 : pagerPosition;
            var publication = Factory.Publications.ById(config.Titles[position]);
            if (publication != null)
            {
                var issues = Factory.Issues.GetIssuesForPublication(publication.Id, false);
                var ids = issues.Select(p => p.Id);
                if (ids != null && ids.Count() > 0)
                {
                    Factory.TableOfContents.GetTocForIssue(ids.ToArray(), -1);
                }
            }
		}

        /// <summary>
        /// The saved page is read back by OnCreate as the starting page.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutInt("pagerPosition", pager.CurrentItem);
        }

        /// <summary>
        /// Refills the adapter when its list is empty, using the current page's entry in
        /// config.Titles as the publication id.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            if (issuesAdapter != null && issuesAdapter.data.Count() == 0)
            {
                issuesAdapter.data = Factory.Issues.GetIssuesForPublication(config.Titles[pager.CurrentItem], false);
            }
        }

        /// <summary>
        /// Mirrors OnResume: the CDN listener and the repository handler are attached only while
        /// the activity is in the foreground.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Factory.CDN.RemoveIssueCDNListener(this);
            Factory.Issues.OnRepositoryDataChanged -= OnRepositoryDataChanged;
        }

        /// <summary>
        /// Reattaches the listeners, then reloads the issues when the list is empty or a refresh
        /// was requested, with the same reverse and flag steps as OnRepositoryDataChanged.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            Factory.CDN.SetIssueCDNListener(this);
            Factory.Issues.OnRepositoryDataChanged += OnRepositoryDataChanged;
            if (issuesAdapter != null && Publication != null)
            {
                if (issuesAdapter.data.Count == 0 || NeedRefresh)
                {
                    var issues = Factory.Issues.GetIssuesForPublication(Publication.Id, false);
                    issues.Reverse();
                    CheckPurchasedItems(issues);
                    issuesAdapter.data = issues;
                    issuesAdapter.RefreshData();
                    NeedRefresh = false;
                }
            }
        }

        /// <summary>
        /// Pairs with the registration in OnStart, so the receiver is attached only between start
        /// and stop.
        /// </summary>
        protected override void OnStop()
        {
            UnregisterReceiver(connectionListener);
            base.OnStop();
        }

        /// <summary>
        /// Listens for Wi-Fi scan result broadcasts, which trigger the cover retry handler set up
        /// in OnCreate.
        /// </summary>
        protected override void OnStart()
        {
            RegisterReceiver(connectionListener, new IntentFilter("android.net.wifi.SCAN_RESULTS"));
            base.OnStart();
        }

        /// <summary>
        /// Detaches the purchase, repository and CDN handlers, disposes the views held in fields,
        /// purges the image cache if a loader exists, and finally frees the adapter and the list
        /// view.
        /// </summary>
        protected override void OnDestroy()
        {
            Factory.Purchases.OnPurchaseComplete -= purchaseCompleteHandler;
            Factory.Issues.OnRepositoryDataChanged -= OnRepositoryDataChanged;
            Factory.CDN.RemoveIssueCDNListener(this);
            IndicatorContainer.Dispose();
            IndicatorContainer = null;
            issuesGridProgress.Dispose();
            issuesGridProgress = null;
            pager.Dispose();
            pager = null;
            if (ImageLoader.DefaultLoader != null)
            {
                ImageLoader.DefaultLoader.PurgeCache();
            }
            FreeResources();
            base.OnDestroy();
        }

        protected override void PushNotificationReceived(Context context, Intent intent)
        {
            base.PushNotificationReceived(context, intent);
        }
    }
}
