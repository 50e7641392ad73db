/*
 * Puts issue cover images into ImageViews, looking first in an in-memory LRU cache, then in the
 * cover file on local storage, and otherwise asking the CDN to download it. Download completions
 * arrive through the CDN's DownloadIssueCoverFinished event, which the constructor subscribes to
 * and Dispose unsubscribes from. Two maps link downloads to views: downloadingItems records which
 * view asked for each issue being downloaded. viewIssues records the issue each view was last
 * asked to show, so a late download does not overwrite a view that now shows something else.
 */
using System;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Android.Graphics.Drawables;
using ValvoLin.Utilities;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;


namespace Torritix.PrintStand.Mobile.Services.Utils
{
    public class CoverImageLoader : IDisposable
    {
        LRUCache<int, Drawable> cache;
        IServiceFactory factory;
        int cacheSize;
        /// <summary>
        /// Keyed by issue id; an entry exists from the moment a download is requested until its
        /// completion event is handled.
        /// </summary>
        Dictionary<int, ImageView> downloadingItems;
        Dictionary<ImageView, int> viewIssues = new Dictionary<ImageView, int>();
        Drawable defaultDrawable;
       
        object dictLocker = new object();

        public CoverImageLoader(IServiceFactory factory, int cacheSize, Drawable defaultDrawable)
        {
            this.factory = factory;
            this.factory.CDN.DownloadIssueCoverFinished += new AsyncCompletedEventHandler(CDN_DownloadIssueCoverFinished);
            this.cacheSize = cacheSize;
            cache = new LRUCache<int, Drawable>(cacheSize);
            this.defaultDrawable = defaultDrawable;
            downloadingItems = new Dictionary<int, ImageView>();
        }

        /// <summary>
        /// Puts the downloaded file into the cache, then calls LoadImage again for the waiting
        /// view, which now finds the cover in the cache. Completions for issue ids not in
        /// downloadingItems, such as a second event for the same issue, are ignored.
        /// </summary>
        void CDN_DownloadIssueCoverFinished(object sender, AsyncCompletedEventArgs e)
        {
            var token = e.UserState as IssueCDNToken;
            if (downloadingItems.ContainsKey(token.Issue.Id))
            {
                this.cache[token.Issue.Id] = Drawable.CreateFromPath(token.ResultPath);

                var item = downloadingItems[token.Issue.Id];
                // A view that is no longer shown, or now shows another issue, keeps the cached
                // cover but is not updated. The entry is dropped once the view is done with, so
                // a failed cover is downloaded again when it is next loaded.
                if (item.IsShown && viewIssues[item] == token.Issue.Id)
                {
                    LoadImage(item, token.Issue);
                }
                downloadingItems.Remove(token.Issue.Id);
            }
        }

        /// <summary>
        /// Records the view's issue before anything else, so an earlier pending download for this
        /// view no longer applies to it. When the cover is neither cached nor on disk, the view
        /// keeps whatever drawable it already had until the download completes.
        /// </summary>
        public void LoadImage(ImageView view, Issue issue)
        {
            var coverPath = factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Cover);
            viewIssues[view] = issue.Id;
            Drawable drw = null;
            if (cache[issue.Id] != null)
            {
                drw = cache[issue.Id];
            }
            else if (File.Exists(coverPath))
            {
                // A cover read from disk is added to the cache, so the next request for the same
                // issue skips the file check.
                cache[issue.Id] = Drawable.CreateFromPath(coverPath);
                drw = cache[issue.Id];
            }
            else 
            {
                // Need to Download
                if (!downloadingItems.ContainsKey(issue.Id))
                {
                    // Only the first view to request an issue is remembered. If another view asks
                    // for the same issue before the download ends, it is not updated on completion
                    // and gets the cover on its next LoadImage call.
                    downloadingItems.Add(issue.Id, view);
                    factory.CDN.DownloadIssueCoverAsync(issue);
                }
            }
            if (drw != null)
            {
                view.SetImageDrawable(drw);
                drw = null;
            }
        }

        /// <summary>
        /// Clears the cache and detaches from the CDN event, so this loader stops receiving
        /// completions. Afterwards factory and downloadingItems are null, so LoadImage can no
        /// longer run.
        /// </summary>
        public void Dispose()
        {
            cache.Purge();
            if (factory != null)
            {
                factory.CDN.DownloadIssueCoverFinished -= CDN_DownloadIssueCoverFinished;
            }
            defaultDrawable = null;
            factory = null;
            downloadingItems = null;
        }
    }
}
