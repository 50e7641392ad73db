/*
 * Adapts a list of issues to cover tiles, reading the items through the data provider handed to
 * the base adapter. GetView reuses a recycled view or inflates a new CoverItem. It shows the cover
 * from local storage once that cover has been downloaded. Otherwise it raises OnDownloadRequested
 * so the owner of the adapter can fetch the cover.
 */
using System.Linq;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra.Activities
{
    public class IssuesListAdapter : TorritixBaseAdapter<Issue>
    {
        private Context context;

        public static int bitmapCount = 0;

        public event RequestItemDownload<Issue> OnDownloadRequested;

        List<Issue> currentlyDownloading = new List<Issue>();

        public IssuesListAdapter(Context context, System.Func<IEnumerable<Issue>> dataProvider)
            : base(ServiceFactory.Instance, dataProvider)
        {
            this.context = context;
        }

        public override View GetView(int position, View v, ViewGroup parent)
        {
            // Android passes null when there is no recycled view to reuse, so a new CoverItem is
            // inflated only in that case.
            if (v == null)
            {
                LayoutInflater inflater = (LayoutInflater)this.context.GetSystemService(Context.LayoutInflaterService);
                v = inflater.Inflate(Resource.Layout.CoverItem, null);
            }

            // The stored cover is used only when storage reports it downloaded; any other issue
            // goes to the download branch.
            if (this.Factory.Storage.IsIssueCoverDownloaded(data[position]))
            {
                try
                {
                    ImageView coverImageView = v.FindViewById<ImageView>(Resource.Id.coverImageView);

                    coverImageView.SetWillNotCacheDrawing(false);
                    coverImageView.SetWillNotDraw(false);

                    string coverPath = this.Factory.Storage.GetIssueItemPath(data[position], IssueFileItemTypes.Cover);

                    coverImageView.SetImageURI(Android.Net.Uri.Parse(coverPath));
                }
                catch (Java.Lang.OutOfMemoryError e)
                {
                    // After an out-of-memory failure a garbage collection is forced and the cover
                    // is set one more time. A second failure is not caught here and leaves
                    // GetView.
                    System.GC.Collect();
                    ImageView coverImageView = v.FindViewById<ImageView>(Resource.Id.coverImageView);
                    coverImageView.SetWillNotCacheDrawing(false);
                    coverImageView.SetWillNotDraw(false);
                    coverImageView.SetImageURI(Android.Net.Uri.Parse(this.Factory.Storage.GetIssueItemPath(data[position], IssueFileItemTypes.Cover)));

                }
                catch (System.OutOfMemoryException e)
                {
                    // This branch handles the managed out-of-memory exception and takes the same
                    // steps as the Java error branch above.
                    System.GC.Collect();
                    ImageView coverImageView = v.FindViewById<ImageView>(Resource.Id.coverImageView);
                    coverImageView.SetWillNotCacheDrawing(false);
                    coverImageView.SetWillNotDraw(false);
                    coverImageView.SetImageURI(Android.Net.Uri.Parse(this.Factory.Storage.GetIssueItemPath(data[position], IssueFileItemTypes.Cover)));

                }
            }
            else
            {
                // Raises the request only for issues not found in currentlyDownloading, which are
                // compared by reference.
                if (!this.currentlyDownloading.Any(p => p == this.data[position]))
                    this.OnDownloadRequested(this.data[position]);
            }

            return v;
        }

        public override long GetItemId(int position)
        {
            // The stable item id is the issue's Id, not its position in the list.
            return this.data[position].Id;
        }
    }
}
