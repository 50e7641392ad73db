/*
 * Displays one preview page image. It clones the dialog's view model, asks it for the page's local
 * file path, and decodes that file into a bitmap once it exists. If the file is missing on resume,
 * a progress bar shows until the model raises FileDownloadedEventHandler, whose UserState carries
 * the file path. That handler is attached in OnResume and removed in OnPause. OnPause also drops
 * and recycles the bitmap, so each resume decodes the image from disk again.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.ViewModels;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Graphics;
using Android.Net;
using Android.Support.V4.App;

namespace MelteLio.Mobile.BravoTra
{
	public class PreviewPageFragment: Android.Support.V4.App.Fragment
	{
		private PreviewIssueViewModel model;
		private IServiceFactory factory;
		private ImageView imageView;
        private Bitmap image;
        private ProgressBar progress;

        // The system restores a page with this constructor; the adapter gives it its model as it
        // does a new page.
        public PreviewPageFragment() : this(FactoryFacade.Factory)
        {
        }

        public PreviewPageFragment(IServiceFactory factory)
		{
			this.factory = factory;
			// The page is rebuilt rather than kept across configuration changes.
			RetainInstance = false;
		}

		public void SetModel(PreviewIssueViewModel model)
		{
			// Each page works on its own clone, so later changes to the adapter's shared model do
			// not reach it.
			this.model = model.Clone();
		}

		public override void OnPause()
		{
			base.OnPause();

            // The handler is removed before the views are cleared, so a download finishing while
            // paused does not load into this page.
            model.FileDownloadedEventHandler -= FileDownloaded;
            // The bitmap is detached from the view before Recycle, so the view never draws a
            // recycled bitmap.
            imageView.SetImageBitmap(null);
            imageView = null;
            if (image != null)
            {
                image.Recycle();
                image = null;
            }
		}

        /// <summary>
        /// The event can arrive off the UI thread, so decoding and the view update are posted to
        /// it. UserState is expected to hold the file path.
        /// </summary>
        public void FileDownloaded(object sender, System.ComponentModel.AsyncCompletedEventArgs args)
        {
            // update ui from thread
            Activity.RunOnUiThread(() => 
                {
                    this.LoadImageFromFile(args.UserState as string);                
                });
        }

		public override void OnResume()
		{
			base.OnResume();

            model.FileDownloadedEventHandler += FileDownloaded;
            // The image view is looked up again because OnPause set the field to null.
            imageView = this.View.FindViewById<ImageView>(Resource.Id.PPFrontPageImageView);
            progress = this.View.FindViewById<ProgressBar>(Resource.Id.PPFrontPageProgressBar);
		
            // If the file already exists it is shown at once; otherwise the progress bar stays
            // until FileDownloaded reports the download.
            string filePath = model.GetLocalFilePathOrSyncIfNeeded();
            if (System.IO.File.Exists(filePath))
            {
                this.LoadImageFromFile(filePath);
            }
            else
            {
                progress.Visibility = ViewStates.Visible;
            }
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.PreviewPage, container, false);
			
			imageView = view.FindViewById<ImageView>(Resource.Id.PPFrontPageImageView);

            // The returned path is discarded here; OnResume calls this again and uses the path.
            model.GetLocalFilePathOrSyncIfNeeded();

			return view;
		}

        /// <summary>
        /// A failed decode is logged, followed by a forced garbage collection and one more attempt.
        /// If both attempts fail, the image field keeps its previous value, null after OnPause, and
        /// the progress bar stays.
        /// </summary>
        private void LoadImageFromFile(string filePath)
        {
            try
            {
                this.image = this.DecodeFile(filePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                GC.Collect();
                try
                {
                    this.image = this.DecodeFile(filePath);
                }
                catch (Exception exx)
                {
                    Console.WriteLine(exx.Message);
                }
            }

            // Both the view and the bitmap must be present, since a download can finish after
            // OnPause has cleared them.
            if (imageView != null && image != null)
            {
                imageView.SetImageBitmap(image);
                progress.Visibility = ViewStates.Gone;
            }
        }

        private Bitmap DecodeFile(string filePath)
        {
            return BitmapFactory.DecodeFile(filePath);
        }
	}
}
