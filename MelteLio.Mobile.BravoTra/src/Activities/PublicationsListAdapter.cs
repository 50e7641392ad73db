/*
 * Adapts publications to cover tiles, each showing the cover of the publication's LastIssue.
 * GetView decodes that cover from local storage when it is downloaded. Otherwise it raises
 * OnDownloadRequested once for each last issue and tracks the requested issues in
 * currentlyDownloading. The constructor also fills a bitmap cache keyed by position from the data
 * as it stands at that moment.
 */
using System.Linq;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.App;
using Android.Util;
using Android.Views;
using Android.Widget;

using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Domain;
using Android.Content.Res;

namespace MelteLio.Mobile.BravoTra.Activities
{
    public class PublicationsListAdapter : TorritixBaseAdapter<Publication>
    {
        private Activity context;
        /// <summary>
        /// Maps each list position to its decoded cover, or to null when that cover was not yet on
        /// disk.
        /// </summary>
        Dictionary<int, Bitmap> mMemoryCache;

        public static int bitmapCount = 0;

        public override event RequestItemDownload<Publication> OnDownloadRequested;

        /// <summary>
        /// Holds the LastIssue of each publication whose download has been requested, while the
        /// event itself carries the Publication.
        /// </summary>
        List<Issue> currentlyDownloading = new List<Issue>();

        public PublicationsListAdapter(Activity context, System.Func<IEnumerable<Publication>> dataProvider)
            : base(ServiceFactory.Instance, dataProvider)
        {
            this.context = context;

            this.InitializeMemoryCache();
        }

        public void InitializeMemoryCache()
        {
            // A new dictionary is built on each call, so rebuilding the cache cannot hit duplicate
            // keys in Add.
            this.mMemoryCache = new Dictionary<int, Bitmap>(this.data.Count);

            for (int i = 0; i < this.data.Count; i++)
            {
                // For three publications where only the second has its cover stored, the cache
                // ends as {0: null, 1: bitmap, 2: null}.
                if (this.Factory.Storage.IsIssueCoverDownloaded(this.data[i].LastIssue))
                {
                    string coverPath=this.Factory.Storage.GetIssueItemPath(this.data[i].LastIssue, IssueFileItemTypes.Cover);
                    Bitmap coverBitmap = BitmapFactory.DecodeFile(coverPath);
                    this.mMemoryCache.Add(i, coverBitmap);
                }
                else
                {
                    this.mMemoryCache.Add(i, null);
                }
            }
        }

        public override View GetView(int position, View v, ViewGroup parent)
        {
            if (v == null)
            {
                LayoutInflater inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
                v = inflater.Inflate(Resource.Layout.CoverItem, null);
            }

            // The check is made on the last issue's cover, not on the publication itself.
            if (this.Factory.Storage.IsIssueCoverDownloaded(data[position].LastIssue))
            {
                ImageView coverImageView = v.FindViewById<ImageView>(Resource.Id.coverImageView);

                coverImageView.SetWillNotCacheDrawing(false);
                coverImageView.SetWillNotDraw(false);
                coverImageView.SetScaleType(ImageView.ScaleType.FitCenter);
                coverImageView.DrawingCacheQuality = DrawingCacheQuality.High;
                // Decoded here: the cache built at construction is keyed by position and goes
                // stale once the data is refreshed (another filter, a cover downloaded since).
                coverImageView.SetImageBitmap(BitmapFactory.DecodeFile(this.Factory.Storage.GetIssueItemPath(data[position].LastIssue, IssueFileItemTypes.Cover)));
            }
            else
            {
                // Each cover is requested once; a redraw while it downloads asks for nothing more.
                if (!this.currentlyDownloading.Any(p => p == this.data[position].LastIssue) && this.OnDownloadRequested != null)
                {
                    // The issue is marked before the event is raised, so a handler that redraws
                    // the list synchronously does not request the same issue again.
                    this.currentlyDownloading.Add(this.data[position].LastIssue);
                    this.OnDownloadRequested(this.data[position]);
                }
            }

            return v;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override long GetItemId(int position)
        {
            // Uses the publication's Id as the stable item id.
            return this.data[position].Id;
        }
    }
}
