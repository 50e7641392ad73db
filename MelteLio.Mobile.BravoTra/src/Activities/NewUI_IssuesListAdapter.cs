/*
 * Binds a list of Issue objects to cells on a TitleDetail screen. Each cell shows a cover, a title
 * and buttons whose labels and visibility come from storage, purchase and download state. Clicks
 * and missing covers become events (cover download, full download, cancel) for the owner to
 * handle. The owner reports progress back through UpdateProgressBar(Issue, int), which stores the
 * downloading position, percent and id in fields and rebinds through NotifyDataSetChanged so
 * GetView redraws from them. Covers come from ImageLoader; one that arrives later reaches its
 * waiting ImageView through imagesContainer, while the column count from device type, orientation
 * and width drives each cell's padding and background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Dialog;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using MelteLio.Mobile.BravoTra.Activities.NewUI;
using MelteLio.Mobile.BravoTra.Utils;

namespace MelteLio.Mobile.BravoTra.Activities
{
    /// <summary>
    /// Implements IImageUpdated so ImageLoader can call UpdatedImage when a requested cover
    /// finishes loading; the issue list itself lives in the inherited data field.
    /// </summary>
    public class NewUI_IssuesListAdapter : TorritixBaseAdapter<Issue>, IImageUpdated
    {
        /// <summary>
        /// Raised from GetView when an issue's cover file is not stored yet, at most once per issue
        /// object thanks to currentlyDownloading.
        /// </summary>
        public event RequestItemDownload<Issue> OnCoverDownloadRequested;
        /// <summary>
        /// Raised from a separate task started by the Buy/Read button click.
        /// </summary>
        public event RequestItemDownload<Issue> OnFullIssueDownloadRequested;
        /// <summary>
        /// Raised by the Cancel button after it has hidden itself.
        /// </summary>
        public event RequestItemDownload<Issue> OnIssueDownloadCancel;
        /// <summary>
        /// Maps a cover URI to the ImageView that last asked for it in LoadImage; a later bind of
        /// the same URI replaces the entry, so UpdatedImage refreshes only the newest view.
        /// </summary>
        private Dictionary<Uri, ImageView> imagesContainer = new Dictionary <Uri, ImageView> ();
        private TitleDetail context;
        private Android.Support.V4.Util.LruCache lruMemoryCache;
        private Publication publication;
        public int dataCount;
        /// <summary>
        /// Download state pushed in by UpdateProgressBar(Issue, int); -1 in all three means no
        /// download has been reported yet. GetView compares against these to decide which cell
        /// shows progress and Cancel.
        /// </summary>
        public int downloadingPosition = -1;
        public int downloadingProgress = -1;
        public int downloadingItemId = -1;
        /// <summary>
        /// Issues whose cover download was already requested, compared with ==, so GetView, which
        /// runs on every scroll and rebind, does not request the same cover again.
        /// </summary>
        List<Issue> currentlyDownloading = new List<Issue>();
          
        /// <summary>
        /// Position of the last Buy/Read click, read back through GetIndex.
        /// </summary>
        int index;
        public ProgressBar progressBar;
        LayoutInflater inflater;
        /// <summary>
        /// FillDataWithBlanks pads the list to at least this many rows.
        /// </summary>
        private const int minimumNumberOfRows = 2;
        public static int bitmapCount;

        /// <summary>
        /// The layout inflater is looked up once here and reused by GetView for every new cell.
        /// </summary>
        public NewUI_IssuesListAdapter(TitleDetail context, List<Issue> issues) : base(ServiceFactory.Instance, issues)
        {
            this.context = context;
            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                 
      
        }
        /// <summary>
        /// Recomputed on every read from the current display width in pixels and the orientation.
        /// Phones always get 1; other devices wider than 600 px get 3 in landscape and 2 in
        /// portrait, and 1 otherwise. Because it is read per bind, a rotation takes effect on the
        /// next GetView.
        /// </summary>
        public int NumberOfColumns
        {
            get
            {
                IWindowManager windowManager = context.GetSystemService (Context.WindowService).JavaCast<IWindowManager>();
                Display display = windowManager.DefaultDisplay;
                int width = display.Width;
                int height = display.Height;
                int retVal = 1;
                if (Torritix.PrintStand.Mobile.Services.Utils.State.isPhone)
                {
                    retVal = 1;
                }
                else if (context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape && width > 600)
                {
                    retVal = 3;
                }
                else if (context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait && width > 600)
                {
                    retVal = 2;
                }
                return retVal;
            }
        }

        /// <summary>
        /// Appends null entries so the list fills out its rows; GetItemId reports 0 for them.
        /// Example with 1 issue and 2 columns: Floor(1/2)+1 = 1 row used, rowsForFilling = 2-1 = 1,
        /// loop bound = 1%2 + 1*2 = 3, so 3 nulls make 4 items. An empty list gets no blanks and
        /// shows the offline message instead.
        /// </summary>
        private void FillDataWithBlanks ()
        {
            if (data.Count > 0)
            {
                int rowsForFilling = minimumNumberOfRows - (Convert.ToInt32(Math.Floor(((decimal)data.Count / (decimal)this.NumberOfColumns))) + 1);
                // Clamped to 0 so a list already past the minimum adds only the count % columns
                // remainder.
                rowsForFilling = rowsForFilling >= 0 ? rowsForFilling : 0;
                for (int i = 0; i < (data.Count % this.NumberOfColumns) + (rowsForFilling * this.NumberOfColumns); i++)
                    data.Add(null);
            }
            else
            {
                UIHelpers.ShowAlertDialog(this.context, "Application is offline and can show only cached content");
            }
        }
        public override View GetView(int position, View v, ViewGroup parent)
        {
            Holder holderTag = null;
            // Only a freshly inflated view is built and wired here, so handlers are attached once
            // per view. Since a view moves between positions while keeping its handlers, every
            // handler finds its issue through the button Tag, which is refreshed on each bind.
            if (v == null)
            {
                v = inflater.Inflate(Resource.Layout.titleDetailItem, null);

                holderTag = new Holder();
                holderTag.coverImageView = v.FindViewById<ImageView>(Resource.Id.titleIssueCover);
                holderTag.IssueListItemBuy = v.FindViewById<Button>(Resource.Id.issueListItemBuy);
                holderTag.IssueListItemDelete = v.FindViewById<Button>(Resource.Id.issueListItemDelete);
                holderTag.IssueListItemCancel = v.FindViewById<Button>(Resource.Id.issueListItemCancel);
                holderTag.IssueListItemPreview = v.FindViewById<Button>(Resource.Id.issueListItemPreview);
                holderTag.IssueListItemToc = v.FindViewById<Button>(Resource.Id.issueListItemToc);
                holderTag.downloadProgress = v.FindViewById<ProgressBar>(Resource.Id.issueDownloadProgress);
                holderTag.issueContainer = v.FindViewById<LinearLayout>(Resource.Id.issueContainer);

                holderTag.IssueListItemBuy.Click -= IssueListItemBuy_Click;
                holderTag.IssueListItemDelete.Click -= IssueListItemDelete_Click;
                holderTag.IssueListItemCancel.Click -= IssueListItemCancel_Click;

                holderTag.IssueListItemBuy.Click += IssueListItemBuy_Click;
                holderTag.IssueListItemDelete.Click += IssueListItemDelete_Click;
                holderTag.IssueListItemCancel.Click += IssueListItemCancel_Click;
                holderTag.IssueListItemPreview.Click += (sender, e) =>
                {
                    Button buttonSender = sender as Button;
                    Issue issue = data[(int)buttonSender.Tag];
                    showPreviewItemDialog(issue);
                };
                holderTag.IssueListItemToc.Click += (sender, e) =>
                {
                    Button buttonSender = sender as Button;
                    Issue issue = data[(int)buttonSender.Tag];
                    showTocDialog(issue);
                };
                               
                holderTag.coverImageView.SetWillNotCacheDrawing(false);
                holderTag.coverImageView.SetWillNotDraw(false);


                // Stored under a resource-id key, separate from the plain Tag that is later
                // overwritten with the issue id, so the two don't collide.
                v.SetTag(Resource.Id.titleIssueContainer, holderTag);
            }
            else
            {
                holderTag = (Holder)v.GetTag(Resource.Id.titleIssueContainer);
            }

            // Bottom margin in dp for the TOC button: 92 while Preview is shown, 55 when Preview
            // is gone. It is converted to pixels just below.
            int btnPreviewOffset = 92;
            if (data[position].PreviewPages != null && data[position].PreviewPages.Count > 0)
            {
                holderTag.IssueListItemPreview.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                holderTag.IssueListItemPreview.Visibility = Android.Views.ViewStates.Gone;
                btnPreviewOffset = 55;
            }

            var btnTocOffsetPx = UIHelpers.ConvertInPixels (btnPreviewOffset, context);            
            Android.Widget.RelativeLayout.LayoutParams paramsToc = holderTag.IssueListItemToc.LayoutParameters as Android.Widget.RelativeLayout.LayoutParams;
            paramsToc.SetMargins(0, 0, 0, btnTocOffsetPx);
            holderTag.IssueListItemToc.Visibility = data[position].HasTableOfContents ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            ViewStates viewState = (data[position] == null) ? ViewStates.Invisible : ViewStates.Visible;
            SetIssueContainerBackground(position, v);

            //progress bar if there is on going download            
            if (downloadingPosition == position && holderTag.downloadProgress.Visibility == ViewStates.Invisible && downloadingProgress < 100)
            {
                holderTag.downloadProgress.Visibility = ViewStates.Visible;
            }
            else
            {
                // Any cell not matching the download, including a recycled view that showed
                // progress for another position, is reset here; the block further down may show
                // the bar again.
                holderTag.downloadProgress.Visibility = ViewStates.Invisible;
            }

            // Every clickable child gets the current position, so the shared handlers index data
            // with the item this cell now shows.
            holderTag.coverImageView.Tag = position;
            holderTag.IssueListItemToc.Tag = position;
            holderTag.IssueListItemPreview.Tag = position;
            holderTag.IssueListItemBuy.Tag = position;
            holderTag.IssueListItemDelete.Tag = position;
            holderTag.IssueListItemCancel.Tag = position;

            // Reset to 18 first so a recycled view that showed a long title does not keep 16;
            // titles over 30 characters use 16.
            v.FindViewById<TextView>(Resource.Id.titleName).TextSize = 18;
            if (data[position].Title.Length > 30)
                v.FindViewById<TextView>(Resource.Id.titleName).TextSize = 16;
            
            v.FindViewById<TextView>(Resource.Id.titleName).Text = data[position].Title;

            // A stored issue gets the read label and a Delete button. Otherwise the label comes
            // from the payment models: a ContentBlock model, a purchased issue or a consumable one
            // gives the read-online label. Failing that, the first model's price prefixed with $
            // is shown, or the rent label when there is no model.
            if (Factory.Storage.IsIssueDocumentDownloaded(data[position]))
            {
                holderTag.IssueListItemBuy.Text = context.Resources.GetString(Resource.String.TitleDetailOptionReadIssue);
                holderTag.IssueListItemDelete.Visibility = Android.Views.ViewStates.Visible;

            }
            else
            {
                List<ItemPaymentModel> paymentModels = Factory.Purchases.GetIssuePaymentModels(data[position], true);

                ItemPaymentModel paymentModel = paymentModels.Where(p => p.PaymentStrategy == PaymentStrategies.ContentBlock).FirstOrDefault();
                if (paymentModel != null || data[position].IsPurchased || data[position].IsConsumable)
                {
                    holderTag.IssueListItemBuy.Text = context.Resources.GetString(Resource.String.TitleDetailOptionReadOnline);
                    holderTag.IssueListItemDelete.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    if (paymentModels.Count > 0)
                    {
                        holderTag.IssueListItemBuy.Text = "$" + paymentModels[0].Price.ToString();
                    }
                    else
                    {
                        holderTag.IssueListItemBuy.Text = context.Resources.GetString(Resource.String.TitleDetailOptionRentIssue);
                    }
                    holderTag.IssueListItemDelete.Visibility = Android.Views.ViewStates.Gone;
                }
            }

            // The download controls show only while position and issue id both match the stored
            // download and progress is below 98. The id check keeps a cell at the same position
            // but holding another issue from showing them. Example: at 97 Cancel replaces Buy; at
            // 98 Buy returns and the bar hides.
            if (downloadingPosition == position && downloadingProgress < 98 && data[position].Id == downloadingItemId)
            {
                holderTag.IssueListItemCancel.Visibility = Android.Views.ViewStates.Visible;
                holderTag.IssueListItemBuy.Visibility = Android.Views.ViewStates.Gone;
                holderTag.IssueListItemDelete.Visibility = Android.Views.ViewStates.Gone;
                holderTag.downloadProgress.Visibility = Android.Views.ViewStates.Visible;

            }
            else
            {
                holderTag.IssueListItemCancel.Visibility = Android.Views.ViewStates.Gone;
                holderTag.IssueListItemBuy.Visibility = Android.Views.ViewStates.Visible;
                if (downloadingPosition == position && downloadingProgress >= 98)
                {
                    holderTag.downloadProgress.Visibility = Android.Views.ViewStates.Invisible;
                }
            }
            // The placeholder is set first, so a recycled view doesn't keep the previous item's
            // cover while the real one loads.
            holderTag.coverImageView.SetImageResource(Resource.Drawable.default_thumbnail_land);

            if (Factory.Storage.IsIssueCoverDownloaded(data[position]))
            {
                LoadImage(position, holderTag.coverImageView);

            }
            else
            {
                if (!currentlyDownloading.Any(p => p == data[position]))
                {
                    currentlyDownloading.Add(data[position]);
                    OnCoverDownloadRequested(data[position]);
                }               
            }

            // The plain Tag ends up holding the issue id; the position lives on the child views'
            // tags.
            v.Tag = data[position].Id;

            return v;
        }

        public int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// Turns the position into a 1-based row and column. Example with 3 columns and position 4:
        /// row 4/3+1 = 2, column 4%3+1 = 2. Cells outside the last column get 1 px right padding
        /// and every cell gets 1 px bottom padding, which leaves thin gaps between cells.
        /// </summary>
        private void SetIssueContainerBackground(int position, View v)
        {
            int columns = NumberOfColumns;
            LinearLayout issueContainer = v.FindViewById<LinearLayout>(Resource.Id.issueContainer);

            int rowIndex = (position / columns) + 1;
            int columnIndex = (position % columns) + 1;

            if (columnIndex == columns)
                v.SetPadding(0, 0, 0, 1);
            else
                v.SetPadding(0, 0, 1, 1);

            issueContainer.SetBackgroundResource(GetIssueBackgroundColor(columns, rowIndex, columnIndex));
            issueContainer.Dispose();
        }

        /// <summary>
        /// Cancel hides itself before the owner handles OnIssueDownloadCancel.
        /// </summary>
        private void IssueListItemCancel_Click(object sender, EventArgs e)
        {
            Button buttonSender = sender as Button;
            Issue issue = data[(int)buttonSender.Tag];
            buttonSender.Visibility = ViewStates.Gone;

            OnIssueDownloadCancel(issue);
        }

        /// <summary>
        /// Asks for confirmation first. Only the positive button deletes the directory of the issue
        /// at the button's current Tag and rebinds every cell, so the cell returns to its
        /// not-downloaded label.
        /// </summary>
        private void IssueListItemDelete_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(context).SetTitle(context.Resources.GetString(Resource.String.TitleDetailOptionDeleteIssue))
                .SetMessage(context.Resources.GetString(Resource.String.TitleDetailDeleteMessage))
                .SetPositiveButton(context.Resources.GetString(Resource.String.DIALOG_BUTTON) , (dialog, args) =>
            {
                Factory.Storage.DeleteIssueDirectory(data[(int)((Button) sender).Tag]);
                NotifyDataSetChanged();
            }
                ).SetNegativeButton(context.Resources.GetString(Resource.String.CANCEL), (dialog, args) => { });
            alert.Show();
        }

        /// <summary>
        /// Records the clicked position in index, then raises OnFullIssueDownloadRequested as a
        /// separate task so the click callback returns without waiting for the handler.
        /// </summary>
        private void IssueListItemBuy_Click(object sender, EventArgs e)
        {
            Button buttonSender = sender as Button;
            Issue issue = data[(int)buttonSender.Tag];
                        
            index = (int)buttonSender.Tag;

            TaskFactory taskFactory = new TaskFactory();
            taskFactory.StartNew(() =>
            {
                OnFullIssueDownloadRequested(issue);
            });
        }

        /// <summary>
        /// Toggles one cell's views directly, and only two cases act. A hidden bar with progress
        /// below 100 is shown, with Cancel in place of Buy; exactly 98 on a visible bar restores
        /// Buy. Example: a hidden bar at 98 is shown, because the first test wins; a visible bar at
        /// 99 or 100 is left as it is.
        /// </summary>
        public void UpdateProgressBar(ProgressBar downloadProgress, Button IssueListItemCancel, Button IssueListItemBuy, int progress)
        {
            if (downloadProgress.Visibility == ViewStates.Invisible && progress < 100)
            {
                {
                    downloadProgress.Visibility = ViewStates.Visible;
                    IssueListItemCancel.Visibility = ViewStates.Visible;
                    IssueListItemBuy.Visibility = ViewStates.Gone;
                }
            }
            else if (progress == 98)
            {
                downloadProgress.Visibility = ViewStates.Invisible;
                IssueListItemCancel.Visibility = ViewStates.Gone;
                IssueListItemBuy.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Looks the issue up in data with ==, and an issue not in the list is ignored. Otherwise
        /// the three download fields are updated and every cell is rebound, so GetView draws the
        /// progress state from them.
        /// </summary>
        public void UpdateProgressBar(Issue issue, int progress)
        {
            int position = data.FindIndex(i => i == issue);

            if (position > -1)
            {
                downloadingPosition = position;
                downloadingProgress = progress;
                downloadingItemId = issue.Id;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Gives the same end state as the 98 branch of UpdateProgressBar, but without any progress
        /// check.
        /// </summary>
        public void FinishDownload(ProgressBar downloadProgress, Button IssueListItemCancel, Button IssueListItemBuy)
        {
            downloadProgress.Visibility = ViewStates.Invisible;
            IssueListItemCancel.Visibility = ViewStates.Gone;
            IssueListItemBuy.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Blank filler entries are null and report id 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            return data[position] == null ? 0 : data[position].Id;
        }

        /// <summary>
        /// Registers imageView for the cover URI before the request, so a result delivered later to
        /// UpdatedImage reaches it. When ImageLoader returns a drawable at once, the view's height
        /// follows the image's aspect ratio: width 300 and a 600x800 image give Floor(300*800/600)
        /// = 400. A drawable delivered through UpdatedImage gets no such height change.
        /// </summary>
        public void LoadImage(int key, ImageView imageView)
        {
            var imagePath = Factory.Storage.GetIssueItemPath(data[key], IssueFileItemTypes.Cover);
            var imageUrl = new Uri(imagePath);
            imagesContainer[imageUrl] = imageView;

            //// If the image is in the cache return it
            var retValue = ImageLoader.DefaultRequestImage (imageUrl, this);
            if(retValue!=null)
            {
                imageView.SetImageDrawable(retValue);
                //Ratio between image width and height
                imageView.LayoutParameters.Height = Convert.ToInt32(Math.Floor(imageView.LayoutParameters.Width * (float)retValue.IntrinsicHeight / (float)retValue.IntrinsicWidth));
            }
        }

        /// <summary>
        /// Picks a background drawable from the column count, the row parity and the column; odd
        /// rows use one set and even rows another. Example: 2 columns, row 2, column 1 gives
        /// issueportrait5. Column counts other than 1 to 3 return 0.
        /// </summary>
        private int GetIssueBackgroundColor(int maxColumns, int currentRow, int currentColumn)
        {
            int retVal = 0;
            switch (maxColumns)
            {
                case 1:
                    if (currentRow % 2 == 1)
                    {
                        retVal = Resource.Drawable.issueportrait1;
                    }
                    else
                    {
                        retVal = Resource.Drawable.issueportrait2;
                    }
                    break;
                case 2:
                    if (currentRow % 2 == 1)
                    {
                        if (currentColumn == 1)
                        {
                            retVal = Resource.Drawable.issueportrait3;
                        }
                        else
                        {
                            retVal = Resource.Drawable.issueportrait4;
                        }
                    }
                    else
                    {
                        if (currentColumn == 1)
                        {
                            retVal = Resource.Drawable.issueportrait5;
                        }
                        else
                        {
                            retVal = Resource.Drawable.issueportrait6;
                        }
                    }
                    break;
                case 3:
                    if (currentRow % 2 == 1)
                    {
                        if (currentColumn == 1)
                        {
                            retVal = Resource.Drawable.issueportrait10;
                        }
                        else if (currentColumn == 2)
                        {
                            retVal = Resource.Drawable.issueportrait11;
                        }
                        else
                        {
                            retVal = Resource.Drawable.issueportrait12;
                        }
                    }
                    else
                    {
                        if (currentColumn == 1)
                        {
                            retVal = Resource.Drawable.issueportrait13;
                        }
                        else if (currentColumn == 2)
                        {
                            retVal = Resource.Drawable.issueportrait14;
                        }
                        else
                        {
                            retVal = Resource.Drawable.issueportrait15;
                        }
                    }
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Example: density 1.5 and 92 dp give 138.5, which the cast cuts to 138; the + 0.5 makes
        /// that cast round to the nearest pixel.
        /// </summary>
        public int ConvertInPixels(int value)
        {
            float density = context.Resources.DisplayMetrics.Density; // This gets the display scale factor
            return (int)(value * density + 0.5f); // This is how you convert a DIP value to an equivalent number of pixels
        }

        /// <summary>
        /// Drops every reference and sets data to null, so a later GetView or button click on this
        /// adapter would throw a NullReferenceException. UpdatedImage is the only member that
        /// checks for this state.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lruMemoryCache = null;
            imagesContainer.Clear();
            imagesContainer = null;
            ImageLoader.Purge ();

            data.Clear();
            data = null;
            inflater = null;
            context = null;
            publication = null;
            base.Dispose(disposing);
        }

        #region IImageUpdated impl

        public void UpdatedImage(Uri uri)
        {
            // Only views stored in imagesContainer are refreshed. Unknown URIs, and any after
            // Dispose, are ignored.
            ImageView imgView = imagesContainer == null || !imagesContainer.ContainsKey (uri) ? null : imagesContainer [uri];
            if(imgView!=null)
            {
                // The drawable is fetched again with a null listener and set as it is, without the
                // height adjustment that LoadImage applies.
                imgView.SetImageDrawable(ImageLoader.DefaultRequestImage (uri, null));
            }
        }

        #endregion

        /// <summary>
        /// Holds a cell's child views. It derives from Java.Lang.Object so it can be stored with
        /// View.SetTag.
        /// </summary>
        public class Holder : Java.Lang.Object
        {
            static Holder instance;
            public ImageView coverImageView;
            public Button IssueListItemBuy;
            public Button IssueListItemDelete;
            public Button IssueListItemCancel;
            public Button IssueListItemPreview;
            public Button IssueListItemToc;
            public ProgressBar downloadProgress;
            public LinearLayout issueContainer;
            public int itemId;

            public static Holder Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new Holder();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Forwards the issue to the owning screen on click. The context passed in must be a
        /// TitleDetail, or the cast in OnClick throws.
        /// </summary>
        public class ButtonItemBuyClickListener : Java.Lang.Object, View.IOnClickListener
        {
            Context c;
            Issue issue;


            public ButtonItemBuyClickListener(Context c, Issue issue)
            {
                this.c = c;
                this.issue = issue;
            }

            public void OnClick(View kl)
            {
                ((TitleDetail)c).issuesAdapter_OnIssueDownloadRequested(issue);
            }
        }

        /// <summary>
        /// Shown only for issues that have preview pages. Any dialog under the same tag is removed
        /// in the same transaction, so at most one preview dialog is on screen, and AddToBackStack
        /// lets Back pop it.
        /// </summary>
        private void showPreviewItemDialog(Issue issue)
        {
            if (issue.PreviewPages != null && issue.PreviewPages.Count > 0)
            {
                var fragmentTx = context.SupportFragmentManager.BeginTransaction();
                var previewDialog = context.SupportFragmentManager.FindFragmentByTag("previewDialogFrag");
                if (previewDialog != null)
                {
                    fragmentTx.Remove(previewDialog);
                }
                fragmentTx.AddToBackStack(null);
                var dialog = PreviewIssueDialog.NewInstance(issue.Id);
                dialog.Show(fragmentTx, "previewDialogFrag");
            }
        }

        /// <summary>
        /// Uses the same single-instance pattern under the TocDialog tag. There is no
        /// table-of-contents check here; GetView hides the TOC button for issues without one.
        /// </summary>
        private void showTocDialog(Issue issue)
        {
            var fragmentTx = context.SupportFragmentManager.BeginTransaction();
            var prev = context.SupportFragmentManager.FindFragmentByTag("TocDialog");
            if (prev != null)
            {
                fragmentTx.Remove(prev);
            }
            fragmentTx.AddToBackStack(null);
                       

            var tocDialog = new TocFragmentDialog(issue);
            tocDialog.Show(fragmentTx, "TocDialog");
        } 
        
    }
} 
