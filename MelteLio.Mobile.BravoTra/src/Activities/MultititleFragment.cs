/*
 * Shows the same issue page as IssueView, but as a fragment for one title of the configuration's
 * Titles list, picked by position. Initialize takes the service factory and subscribes to the
 * shared CDN events; because every page hears every download, the document handlers filter by
 * issue id. OnCreate must run before OnCreateView, since it sets the publication, issue and
 * density scale that the views use. Archive and purchase screens return their results to
 * OnActivityResult as raw integer codes.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;

using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using Java.IO;
using ValvoLin.Utilities;

namespace MelteLio.Mobile.BravoTra.Activities
{
	public class MultititleFragment : BaseFragment
	{
		ImageView imageViewTitle;
		TextView textViewTitle;

		Publication publication;
		List<Issue> issueList;

		Issue issue;
		int publicationId;
		
		ProgressBar progressBarDownloadDocument;
		RelativeLayout layoutProgressBar;

		Button buttonBuyDownload;
		Button buttonDelete;

		TorritixConfiguration config;
		/// <summary>
		/// Index into config.Titles; saved under "position" so a recreated fragment finds its title
		/// again.
		/// </summary>
		int position;
        /// <summary>
        /// Screen density cached in OnCreate; ConvertInPixels depends on it being set first.
        /// </summary>
        float scale;
        /// <summary>
        /// The hosting activity's base context, used to build the intents this page starts.
        /// </summary>
        Context c;
        
		private int requestPublicationCode = 1;
		private int requestPurchaseCode = 2;
        
		/// <summary>
		/// The parameterless constructor is the one Android uses when it recreates a fragment;
		/// position is then restored from the saved bundle in OnCreate.
		/// </summary>
		public MultititleFragment()
		{
		}

		public MultititleFragment(int position)
		{
			this.position = position;
		}

		void Initialize()
		{
			// Factory is assigned before the subscriptions below use it.
			Factory = Torritix.PrintStand.Mobile.Services.ServiceFactory.Instance;
			Factory.CDN.DownloadIssueDocumentFinished += new System.ComponentModel.AsyncCompletedEventHandler(cdn_DownloadIssueDocumentFinished);
			Factory.CDN.DownloadIssueDocumentProgressChanged += new EventHandler<ItemDownloadProgressChangedEventArgs>(cdn_DownloadIssueDocumentProgressChanged);
			Factory.CDN.DownloadIssueCoverFinished += new System.ComponentModel.AsyncCompletedEventHandler(cdn_DownloadIssueCoverFinished);
		}

		/// <summary>
		/// Not filtered by issue: any finished cover reloads this page's current cover path on the
		/// UI thread.
		/// </summary>
		public void cdn_DownloadIssueCoverFinished(
			object sender, 
			System.ComponentModel.AsyncCompletedEventArgs args
		)
		{
			this.Activity.RunOnUiThread(() => {
				imageViewTitle.SetImageURI(Android.Net.Uri.Parse(Factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Cover)));
			});
		}

		void cdn_DownloadIssueDocumentProgressChanged (object sender, ItemDownloadProgressChangedEventArgs e)
		{
			// Every page listens: only the download of this page's issue moves its progress.
			if (((Torritix.PrintStand.Mobile.Services.IssueCDNToken)e.UserState).Issue.Id != issue.Id)
				return;
			// The button is locked while the download runs and unlocked when the percentage
			// reaches 100.
			Activity.RunOnUiThread(() => {
				
				if (buttonBuyDownload.Clickable)
				{

					buttonBuyDownload.Clickable = false;
				}

				progressBarDownloadDocument.Progress = e.ProgressPercentage;

				if (e.ProgressPercentage == 100)
				{

					buttonBuyDownload.Clickable = true;
				}

			});
		}


		public void cdn_DownloadIssueDocumentFinished (object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			// Every page listens: only a finished download of this page's issue opens the reader.
			if (e.Cancelled || e.Error != null || ((Torritix.PrintStand.Mobile.Services.IssueCDNToken)e.UserState).Issue.Id != issue.Id)
				return;

			// Hides the progress layout, opens the reader and relabels the button to "Open";
			// CheckDownloaded also sets the widths and shows the delete button.
			Activity.RunOnUiThread(() => {
				layoutProgressBar.Visibility = Android.Views.ViewStates.Gone;
				System.GC.Collect();
				showPdf(Factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Document));
				CheckDownloaded();
			});
		}

        /// <summary>
        /// A saved position overrides the one given to the constructor; for example position 1
        /// selects the second id in config.Titles.
        /// </summary>
        public override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);
			
            c = Activity.BaseContext;
            
            if (bundle != null)
            {
				position = bundle.GetInt("position");
			} 
			
            Initialize();
			
			config = Factory.Configuration.GetConfig();
			
            // Titles holds publication ids, so the same entry gives both the publication and its
            // id.
            publication = Factory.Publications.ById(config.Titles[position]);
			publicationId = config.Titles[position];
            
			issue = publication.LastIssue;
		    
            scale = Activity.Resources.DisplayMetrics.Density;
		}
        
        /// <summary>
        /// Stores the position read back in OnCreate after the fragment is recreated.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
			outState.PutInt("position", position);
        }
		
        /// <summary>
        /// Inflates the activity's IssueView layout and hides its close button. textViewTitle and
        /// imageViewTitle are found before SetCover, which sets both.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

			View view =  inflater.Inflate(Resource.Layout.IssueView, container, false);
			textViewTitle = view.FindViewById<TextView>(Resource.Id.textViewTitle);
			ImageView buttonClose = view.FindViewById<ImageView>(Resource.Id.ButtonClose);
			buttonClose.Visibility = Android.Views.ViewStates.Gone;
            
			imageViewTitle = view.FindViewById<ImageView>(Resource.Id.imageViewTitle);
			SetCover();
			progressBarDownloadDocument = view.FindViewById<ProgressBar>(Resource.Id.ProgressBarDownloadDocument);
			progressBarDownloadDocument.Progress = 0;
			progressBarDownloadDocument.Max = 100;
			
			layoutProgressBar = view.FindViewById<RelativeLayout>(Resource.Id.LayoutProgressBar);
			buttonBuyDownload = view.FindViewById<Button>(Resource.Id.buttonDownloadView);

			Button buttonViewArchive = view.FindViewById<Button>(Resource.Id.ButtonViewArchive);
			// The same close view as above, found again; its handler does nothing.
			ImageView buttonClose2 = view.FindViewById<ImageView>(Resource.Id.ButtonClose);
			ImageButton imageButtonCancelDownload = view.FindViewById<ImageButton>(Resource.Id.ImageButtonCancelDownload);

			buttonViewArchive.Click += buttonViewArchive_Click;
			buttonBuyDownload.Click += buttonBuyDownload_Click;
			buttonClose2.Click += buttonClose_Click;
            imageButtonCancelDownload.Click += buttonCancelDownload_Click;

			buttonDelete = view.FindViewById<Button>(Resource.Id.buttonDelete);
			buttonDelete.Click += new EventHandler(buttonDelete_Click);

			CheckDownloaded();
			
            return view;
        }
		
        /// <summary>
        /// Same rounding as IssueView but with the cached density: 260 at density 2.0 gives 520.
        /// </summary>
        public int ConvertInPixels(int value)
        {
            return (int) ( value * scale + 0.5f);
        }
        
		/// <summary>
		/// Hides the delete button and widens the main button here, because CheckDownloaded only
		/// widens it while the delete button is visible.
		/// </summary>
		void buttonDelete_Click(object sender, EventArgs e)
		{
			Factory.Storage.DeleteIssueDirectory(issue);
			buttonDelete.Visibility = Android.Views.ViewStates.Gone;
			SetDeleteButton();
			CheckDownloaded();
		}



		/// <summary>
		/// Landscape gives the main button 260 units, portrait the full parent width.
		/// </summary>
		public void SetDeleteButton()
		{
			if (Activity.Resources.Configuration.Orientation.Equals(Android.Content.Res.Orientation.Landscape))
			{
				var width = ConvertInPixels(260);
				buttonBuyDownload.LayoutParameters.Width = width;
			}
			else
			{
				buttonBuyDownload.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
			}
		}

		/// <summary>
		/// "Open" with 120-unit buttons for a stored document, "Download" for an issue without
		/// product id, otherwise "Buy" with the first payment model's price and currency.
		/// </summary>
		private void CheckDownloaded()
		{

			if (Factory.Storage.IsIssueDocumentDownloaded(issue))
			{
				buttonBuyDownload.Text = "Open";
				buttonBuyDownload.LayoutParameters.Width = ConvertInPixels(120);
				buttonDelete.LayoutParameters.Width = ConvertInPixels(120);
				buttonDelete.Visibility = Android.Views.ViewStates.Visible;
			}
			else
			{
				if (issue.ProductId == string.Empty )
				{
					buttonBuyDownload.Text = "Download";

					if (buttonDelete.Visibility.Equals(Android.Views.ViewStates.Visible))
					{
						SetDeleteButton();
					}
				}

				else
				{
					((TextView)buttonBuyDownload).Text = "Buy   " + publication.PaymentModels[0].Price + " " + publication.PaymentModels[0].CurrencyCode;
				}
			}
		}
		
        /// <summary>
        /// The finished handler ignores cancelled downloads, so cancelling does not open the
        /// reader.
        /// </summary>
        void buttonCancelDownload_Click (object sender, EventArgs e)
		{
			Factory.CDN.CancelIssueDocumentDownload(issue);
			layoutProgressBar.Visibility = Android.Views.ViewStates.Gone;
			buttonBuyDownload.Clickable = true;
		}

		/// <summary>
		/// Also writes the publication's title, so it must run after textViewTitle is found.
		/// </summary>
		private void SetCover()
		{
            if (Factory.Storage.IsIssueCoverDownloaded(issue))
            {
            	imageViewTitle.SetImageURI(Android.Net.Uri.Parse(Factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Cover)));
            }
			else
			{
				Factory.CDN.DownloadIssueCoverAsync(issue);
			}
			
			textViewTitle.Text = publication.Title;
		}

		/// <summary>
		/// Opens, downloads or goes to purchase as in IssueView; the purchase screen is loaded by
		/// class name and given the lower-cased product id.
		/// </summary>
		void buttonBuyDownload_Click (object sender, EventArgs e)
		{
            if (Factory.Storage.IsIssueDocumentDownloaded(issue))
            {
                showPdf(Factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Document));
            }
			else
			{
				// The purchase service reads the title's payment models through the issue.
				issue.Publication = publication;
				// && binds tighter than ||: no product id, or a product id already purchased.
				if (issue.ProductId == string.Empty || issue.ProductId != string.Empty && Factory.Purchases.IsIssuePurchased(issue).Equals(true))
					StartDownload();
				else
				{
					string productIdentifier = issue.ProductId.ToLower();
					Intent intent = new Intent (c, Java.Lang.Class.ForName("torritix.printstand.mobile.presentation.PurchaseHandler"));
					intent.PutExtra("ProductId", productIdentifier);
					StartActivityForResult(intent, requestPurchaseCode);
				}

			}
		}

		private void StartDownload()
		{
			layoutProgressBar.Visibility = Android.Views.ViewStates.Visible;
			StartDownloading(issue);
		}
        
		/// <summary>
		/// Left empty because the close button is hidden inside this page.
		/// </summary>
		void buttonClose_Click (object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The result comes back to this fragment's OnActivityResult under request code 1.
		/// </summary>
		void buttonViewArchive_Click (object sender, EventArgs e)
		{
			Intent intent = new Intent (c, typeof (IssuesView));
			intent.PutExtra("PublicationId", publicationId);
			StartActivityForResult(intent, requestPublicationCode);
		}

		private void StartDownloading(Issue iss)
		{
			Factory.CDN.DownloadIssueDocumentAsync(iss);
			progressBarDownloadDocument.Visibility = Android.Views.ViewStates.Visible;
		}
		
		/// <summary>
		/// Passes the reader the file path and blog URL, and hands over the issue through
		/// State.issue.
		/// </summary>
		private void showPdf (string path)
		{
			System.GC.Collect();
			Intent myIntent = new Intent(c, typeof(PublicationDetail));
			myIntent.PutExtra("documentPath", path);
			myIntent.PutExtra("BlogUrl",config.BlogUrl);
			State.issue = issue;
			StartActivity(myIntent);

		}

		/// <summary>
		/// -1 is the value of Android's OK result code, since this override receives result codes
		/// as plain integers.
		/// </summary>
		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (requestCode.Equals(requestPublicationCode) && resultCode.Equals(-1))
			{
				System.GC.Collect();
				issueList = Factory.Issues.GetIssuesForPublication(publicationId, false);
				// The list is reloaded from this page's own publicationId, matching the grid
				// IssuesView built from the same id, and the returned position picks the issue.
				issue = issueList[data.GetIntExtra("Issue_position",0)];
				CheckDownloaded();
				SetCover();
			}
				

			else if (requestCode.Equals(requestPurchaseCode) && resultCode.Equals(-1))
			{
				string[] orderids = data.GetStringArrayExtra("OrderIds");
				// Any OK result from the purchase screen starts the download.
				StartDownload();
			}
		}
		/// <summary>
		/// Unsubscribes the three handlers added in Initialize; the empty catch lets the finally
		/// block still collect garbage and call the base method if disposing the image view throws.
		/// </summary>
		public override void OnDestroy()
		{
			Factory.CDN.DownloadIssueDocumentFinished -= cdn_DownloadIssueDocumentFinished;
			Factory.CDN.DownloadIssueDocumentProgressChanged -= cdn_DownloadIssueDocumentProgressChanged;
			Factory.CDN.DownloadIssueCoverFinished -= cdn_DownloadIssueCoverFinished;
			try
			{
				imageViewTitle.Dispose();
			}
			catch{}
			finally
            {
                System.GC.Collect();
                base.OnDestroy();
            }
        }
	}
}
