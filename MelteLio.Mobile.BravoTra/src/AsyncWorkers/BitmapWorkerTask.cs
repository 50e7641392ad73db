/*
 * Reloads one bookmark thumbnail off the UI thread for BookmarksListAdapter. Execute is given a
 * bookmark Id. DoInBackground decodes the page thumbnail if the shared images map marks it as
 * downloaded, and otherwise takes the placeholder. It then stores the result in the shared LRU
 * cache and posts it to the target ImageView. Each instance serves one request and drops its
 * references when it is done.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using MelteLio.Mobile.BravoTra.Adapters;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Domain;
using ValvoLin.Utilities.Services;
using Android.OS;
using Android.App;

namespace MelteLio.Mobile.BravoTra.AsyncWorkers
{
    public class BitmapWorkerTask : AsyncTask<string, object, object>
    {
        // Decode image in background.		
        private List<BookmarkLocal> bookmarks;
        private Dictionary<string, bool> images;
        private int position;
        private Bitmap defaultImage;
        private Bitmap image;
        private ImageView imageView;
        private LRUCache<string, Bitmap> memCache;

        public BitmapWorkerTask( List<BookmarkLocal> bookmarks, Dictionary<string, bool> images, Bitmap defaultImage, ImageView imageView, LRUCache<string, Bitmap> memCache )
        {
            this.images = images;
            this.bookmarks = bookmarks;
            this.defaultImage = defaultImage;
			this.imageView = imageView;
            this.memCache = memCache;
        }

        protected override Java.Lang.Object DoInBackground( params Java.Lang.Object [] @params )
        {
            var key = ( string )@params [0];

            // The key must be present in images; an Id missing from it throws
            // KeyNotFoundException.
            if( images[ key ] )
            {
                // The row is found again by Id because the task is given only the Id, not the row
                // position.
                position = bookmarks.FindIndex( b => b.Id == key );

                var issue = FactoryFacade.Factory.Issues.ById( bookmarks[ position ].IssueId );

                String path = FactoryFacade.Factory.Storage.GetIssueItemPath(
                  issue,
                  IssueFileItemTypes.PageThumbnail,
                  bookmarks[ position ].PageNumber );
                image = BitmapFactory.DecodeFile( path );	
            }
            else
            {
                this.image = defaultImage;
            }

            // Writing the bitmap back means the next GetView for this Id finds it in the cache and
            // starts no new task.
            memCache.Put( key , image );

            // The view is touched on the UI thread only; image is cleared below, so the post
            // takes its own copy.
            var bitmap = image;
			((Activity)imageView.Context).RunOnUiThread(() =>
			{
				// IsShown skips a view that is no longer on screen.
				if (imageView.IsShown) 
				{
					imageView.SetImageBitmap (bitmap);
				}
			});
            // The bookmarks, the images map and the placeholder belong to the adapter and are
            // shared with its other tasks, so only the references are dropped.
            this.memCache = null;
            this.images = null;
            this.defaultImage = null;
            this.bookmarks = null;
            this.image = null;
            return null;
        }


        protected override object RunInBackground( params string [] @params )
        {
            return null;
        }
    }
}
