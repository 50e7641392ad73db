/*
 * Supplies page thumbnails of the issue held in State.issue to a list on a PublicationDetail
 * screen. The item count comes from the constructor or, after SetIssue, from the issue's page
 * count. GetView builds the thumbnail path for a page, tags the ImageView with its URI and asks
 * ImageLoader for the image through an ImageWrapper that knows the target height. A cached
 * drawable is applied at once; otherwise the wrapper receives it later.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using MelteLio.Mobile.BravoTra.Activities;
using MelteLio.Mobile.BravoTra.Utils;
using Java.Lang;
using Android.Graphics.Drawables;
using System;

using Android.Dialog;

using System.Timers;

namespace MelteLio.Mobile.BravoTra.Adapters
{
    class DocumentThumbnailsAdapter : TorritixBaseAdapter
    {
        private static Timer cacheTimer;
        private static Timer mainImgTimer;
        private PublicationDetail activity;
        private Issue issue;
        private int count;
        LRUCache<int, Drawable> mMemoryCache;

        private int height;
        private int isPhone;

        private Drawable defaultImage;

        public DocumentThumbnailsAdapter(PublicationDetail activity, int count, int isPhone)
        {
            this.activity = activity;
            this.defaultImage = activity.Resources.GetDrawable(Resource.Drawable.default_thumbnail_land);
            this.issue = State.issue;
            this.count = count;
            SetImageSize(isPhone);
        }
        public override int Count
        {
            get
            {
                return count;
            }
        }

        /// <summary>
        /// Picks the thumbnail height in dp from the given code: 3 gives 96, 4 gives 128 and any
        /// other value 160, then converts it to pixels for this device.
        /// </summary>
        public void SetImageSize(int isPhone)
        {
            switch (isPhone)
            {
                case 3:
                    height = UIHelpers.ConvertInPixels(96, activity);
                    break;
                case 4:
                    height = UIHelpers.ConvertInPixels(128, activity);
                    break;
                default:
                    height = UIHelpers.ConvertInPixels(160, activity);
                    break;
            }
        }

        /// <summary>
        /// Re-reads the current issue from the shared State; count switches to its page count,
        /// replacing the count passed to the constructor.
        /// </summary>
        public void SetIssue()
        {
            //get the Issue for current Document 
            this.issue = State.issue;
            this.count = issue.PageCount;
        }

        /// <summary>
        /// Items are addressed only by position, so no item object or id is exposed.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        public override long GetItemId(int position)
        {
            return 0;
        }
        public override View GetView(int position, View v, ViewGroup parent)
        {
            if (v == null)
            {
                var inflater = (LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService);
                v = inflater.Inflate(Resource.Layout.documentThumb, null);
            }

            // Positions start at 0 and page numbers at 1, so position 0 asks for page 1's
            // thumbnail.
            var fileName = Factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Thumb, position + 1);

            var imageView = v.FindViewById<ImageView>(Resource.Id.docThumbImage);
            // ImageWrapper compares the tag with the URI of the image that arrives.
            imageView.Tag = new Uri(fileName).ToString();

            var imgWrapper = new ImageWrapper(imageView, activity, height);
            var drawable = ImageLoader.DefaultRequestImage(new Uri(fileName), imgWrapper);
            if (drawable!=null)
            {
                imgWrapper.SetDrawable(drawable);
            }

            imgWrapper = null;
            imageView = null;

            return v;
        }
    }
}
