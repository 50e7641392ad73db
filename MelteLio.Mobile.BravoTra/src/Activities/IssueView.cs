/*
 * Shows one issue of a publication, at first its latest, with its cover, and lets the user open,
 * download, buy or delete the issue's document. OnCreate subscribes to the CDN's
 * document-progress, document-finished and cover-finished events, and OnDestroy removes the same
 * three handlers; each handler moves its view work onto the UI thread. CheckDownloaded sets the
 * main button's label and the delete button from what storage holds, and it runs again after each
 * download, deletion or change of issue. Picking another issue goes through IssuesView, whose
 * chosen grid position returns in OnActivityResult. A paid issue goes through a purchase activity
 * whose OK result starts the download.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;


using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities;

namespace MelteLio.Mobile.BravoTra.Activities
{
	/// <summary>
	/// Only keyboard-hidden changes are routed to OnConfigurationChanged; other configuration
	/// changes, rotation included, recreate the activity under Android's rules.
	/// </summary>
	[Activity(ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden, Label="HomeScreen")]			
	public class IssueView : BaseActivity
	{
		/// <summary>
		/// The two request codes tell OnActivityResult whose result arrived: 1 for the issue
		/// archive, 2 for the purchase screen.
		/// </summary>
		private int requestPublicationCode = 1;
		private int requestPurchaseCode = 2;

		ImageView imageViewTitle;

		Publication publication;
		List<Issue> issueList;
		TorritixConfiguration config;

		/// <summary>
		/// The issue every handler and button acts on; it starts as the publication's last issue
		/// and is replaced when the archive returns a choice.
		/// </summary>
		Issue issue;

		/// <summary>
		/// Kept from the intent so it can be passed on to the archive and to the reader.
		/// </summary>
		int publicationId;

		ProgressBar progressBarDownloadDocument;
		RelativeLayout layoutProgressBar;

        
        Button buttonBuyDownload;
		Button buttonDelete;


		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);
			// The CDN is shared through the factory, so these handlers hear about downloads
			// started anywhere; OnDestroy removes them again.
			Factory.CDN.DownloadIssueDocumentFinished += new System.ComponentModel.AsyncCompletedEventHandler(cdn_DownloadIssueDocumentFinished);
			Factory.CDN.DownloadIssueDocumentProgressChanged += new EventHandler<ItemDownloadProgressChangedEventArgs>(cdn_DownloadIssueDocumentProgressChanged);
			Factory.CDN.DownloadIssueCoverFinished += new System.ComponentModel.AsyncCompletedEventHandler(cdn_DownloadIssueCoverFinished);

			config = Factory.Configuration.GetConfig();
			SetContentView(Resource.Layout.IssueView);
			
			// Both lookups read the same "PublicationId" extra, which falls back to 0 when absent.
			publication = Factory.Publications.ById(Intent.GetIntExtra("PublicationId", 0));
			publicationId = Intent.GetIntExtra("PublicationId", 0);
			var textViewTitle = FindViewById<TextView>(Resource.Id.textViewTitle);
			textViewTitle.Text = Intent.GetStringExtra("Title");
			// Must be set before SetCover and CheckDownloaded below, which both read it.
			issue = publication.LastIssue;

			imageViewTitle = FindViewById<ImageView>(Resource.Id.imageViewTitle);
			// Either shows the cover already in storage or starts its download, which ends in
			// cdn_DownloadIssueCoverFinished.
			SetCover();
			progressBarDownloadDocument = FindViewById<ProgressBar>(Resource.Id.ProgressBarDownloadDocument);
			// The bar runs from 0 to 100 so that the event's ProgressPercentage can be assigned to
			// it directly.
			progressBarDownloadDocument.Progress = 0;
			progressBarDownloadDocument.Max = 100;
			
			layoutProgressBar = FindViewById<RelativeLayout>(Resource.Id.LayoutProgressBar);
			buttonBuyDownload = FindViewById<Button>(Resource.Id.buttonDownloadView);

			Button buttonViewArchive = FindViewById<Button>(Resource.Id.ButtonViewArchive);
			ImageView buttonClose = FindViewById<ImageView>(Resource.Id.ButtonClose);
			ImageButton imageButtonCancelDownload = FindViewById<ImageButton>(Resource.Id.ImageButtonCancelDownload);

			buttonDelete = FindViewById<Button>(Resource.Id.buttonDelete);
			buttonDelete.Click += new EventHandler(buttonDelete_Click);

			// Needs buttonBuyDownload and buttonDelete to have been found first, since it sets
			// their text, widths and visibility.
			CheckDownloaded();



			buttonViewArchive.Click += buttonViewArchive_Click;
			buttonBuyDownload.Click += buttonBuyDownload_Click;
			buttonClose.Click += buttonClose_Click;
            imageButtonCancelDownload.Click += buttonCancelDownload_Click;

		}

		/// <summary>
		/// Reads the cover path of the current issue field, not anything from args, and sets it on
		/// the UI thread because views may only be touched there.
		/// </summary>
		public void cdn_DownloadIssueCoverFinished(
			object sender, 
			System.ComponentModel.AsyncCompletedEventArgs args
		)
		{
			RunOnUiThread(() => {
				imageViewTitle.SetImageURI(Android.Net.Uri.Parse(Factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Cover)));
			});
		}

		/// <summary>
		/// Locks the main button while progress is below 100 and unlocks it at 100; for example 40
		/// sets the bar to 40 with the button unclickable, and 100 fills it and makes the button
		/// clickable again.
		/// </summary>
		void cdn_DownloadIssueDocumentProgressChanged (object sender, ItemDownloadProgressChangedEventArgs e)
		{
			RunOnUiThread(() => {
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
			// Only a finished download of this issue opens the reader, not a cancelled or failed one.
			if (e.Cancelled || e.Error != null || ((Torritix.PrintStand.Mobile.Services.IssueCDNToken)e.UserState).Issue.Id != issue.Id)
				return;
			// Hides the progress layout, opens the reader on the downloaded file, then relabels
			// the button, which now reads "Open", and shows the delete button.
			RunOnUiThread(() => {
				
				layoutProgressBar.Visibility = Android.Views.ViewStates.Gone;
				showPdf(Factory.Storage.GetIssueItemPath(issue, IssueFileItemTypes.Document));
				CheckDownloaded();

				buttonBuyDownload.SetWidth( 100 );
				buttonDelete.Visibility = Android.Views.ViewStates.Visible;

			});
		}

		/// <summary>
		/// Converts density-independent units to pixels, rounding by adding 0.5 before truncation;
		/// 120 at density 1.5 gives 180.5 and so 180.
		/// </summary>
		public int ConvertInPixels(int value)
		{
			float scale = this.Resources.DisplayMetrics.Density;
			return (int)((value*(scale) + 0.5f));
		}


		/// <summary>
		/// The delete button is hidden and the main button widened here, because CheckDownloaded
		/// only widens it while the delete button is still visible; CheckDownloaded then relabels
		/// it "Download" or "Buy".
		/// </summary>
		void buttonDelete_Click(object sender, EventArgs e)
		{
			Factory.Storage.DeleteIssueDirectory(issue);
			buttonDelete.Visibility = Android.Views.ViewStates.Gone;
			SetDeleteButton();
			CheckDownloaded();
		}

		/// <summary>
		/// Gives the main button the room the delete button used: 260 units wide in landscape, the
		/// full parent width otherwise.
		/// </summary>
		public void SetDeleteButton()
		{
			if (this.Resources.Configuration.Orientation.Equals(Android.Content.Res.Orientation.Landscape))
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
		/// Chooses between three states: stored document gives "Open" with both buttons 120 units
		/// wide; no product id means a free issue labelled "Download"; otherwise "Buy" with the
		/// first payment model's price and currency, such as "Buy   2.99 EUR". OnActivityResult
		/// later compares this label with "Open".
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
		/// Cancelling makes the finished event arrive with Cancelled set, which that handler
		/// ignores, so the reader does not open.
		/// </summary>
		void buttonCancelDownload_Click (object sender, EventArgs e)
		{
			Factory.CDN.CancelIssueDocumentDownload(issue);
			layoutProgressBar.Visibility = Android.Views.ViewStates.Gone;
			buttonBuyDownload.Clickable = true;
		}
        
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
		}

		/// <summary>
		/// Opens a stored document; otherwise downloads a free or already bought issue, or starts
		/// the purchase screen, loaded by class name, with the product id in lower case.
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
				// && binds tighter than ||, so this reads: no product id, or a product id that is
				// already purchased.
				if (issue.ProductId == string.Empty || issue.ProductId != string.Empty && Factory.Purchases.IsIssuePurchased(issue).Equals(true))
					StartDownload();
				else
				{
					string productIdentifier = issue.ProductId.ToLower();
					Intent intent = new Intent (this,Java.Lang.Class.ForName("torritix.printstand.mobile.presentation.PurchaseHandler"));
					intent.PutExtra("ProductId", productIdentifier);
					StartActivityForResult(intent, requestPurchaseCode);
				}

			}
		}
        
		/// <summary>
		/// Shows the progress layout before the asynchronous download starts; its progress and end
		/// arrive through the CDN event handlers.
		/// </summary>
		private void StartDownload()
		{
			layoutProgressBar.Visibility = Android.Views.ViewStates.Visible;
			StartDownloading(issue);
		}

		void buttonClose_Click (object sender, EventArgs e)
		{
			Finish();
		}

		void buttonViewArchive_Click (object sender, EventArgs e)
		{
			Intent intent = new Intent (this, typeof (IssuesView));
			intent.PutExtra("PublicationId", publicationId);
			StartActivityForResult(intent, requestPublicationCode);
		}

		private void StartDownloading(Issue iss)
		{
			Factory.CDN.DownloadIssueDocumentAsync(iss);
			progressBarDownloadDocument.Visibility = Android.Views.ViewStates.Visible;
		}
		
		/// <summary>
		/// Passes the reader the file path, the configured blog URL and the publication id, and
		/// hands over the issue itself through State.issue before starting it.
		/// </summary>
		private void showPdf (string path)
		{
			System.GC.Collect();
			Intent myIntent = new Intent(this, typeof(PublicationDetail));
			myIntent.PutExtra("documentPath", path);
			myIntent.PutExtra("BlogUrl",config.BlogUrl);
			myIntent.PutExtra("PublicationId", publicationId);
			State.issue = issue;
			StartActivity(myIntent);

		}

		/// <summary>
		/// Only OK results are acted on. An archive result reloads the issue list and switches to
		/// the chosen issue; a purchase result starts the download.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			if (requestCode.Equals(requestPublicationCode) && resultCode.Equals(Result.Ok))
			{
				System.GC.Collect();
				issueList = Factory.Issues.GetIssuesForPublication(Intent.GetIntExtra("PublicationId", 0), false);
				// IssuesView fills its grid from the same call with the same arguments, so its
				// returned position indexes this list; a missing extra picks entry 0.
				issue = issueList[data.GetIntExtra("Issue_position",0)];
				CheckDownloaded();

				// CheckDownloaded shows the delete button for a stored issue but does not hide it
				// otherwise, so it is hidden here when the new issue is not stored.
				if (buttonBuyDownload.Text != "Open")
				{
					buttonDelete.Visibility = Android.Views.ViewStates.Gone;
				}
				SetCover();
			}

			else if (requestCode.Equals(requestPurchaseCode) && resultCode.Equals(Result.Ok))
			{
				string[] orderids = data.GetStringArrayExtra("OrderIds");

				StartDownload();
			}

		}

		/// <summary>
		/// Re-inflates the layout when the keyboard state changes, since such changes do not
		/// recreate this activity.
		/// </summary>
		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			SetContentView(Resource.Layout.IssueView);
		}

		/// <summary>
		/// Removes exactly the three handlers added in OnCreate, then disposes the views it kept
		/// before the base call.
		/// </summary>
		protected override void OnDestroy()
		{
			Factory.CDN.DownloadIssueDocumentFinished -= cdn_DownloadIssueDocumentFinished;
			Factory.CDN.DownloadIssueDocumentProgressChanged -= cdn_DownloadIssueDocumentProgressChanged;
			Factory.CDN.DownloadIssueCoverFinished -= cdn_DownloadIssueCoverFinished;
			imageViewTitle.Dispose();
			buttonBuyDownload.Dispose();
			layoutProgressBar.Dispose();
			System.GC.Collect();
			base.OnDestroy();
		}
	}
}
