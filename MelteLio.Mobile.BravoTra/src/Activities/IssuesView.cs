/*
 * Shows a publication's issues in a grid and returns the tapped position to the calling screen.
 * The adapter reads the list through a lambda, so replacing issueList in the repository handler is
 * what the adapter sees on its next refresh. Covers the adapter asks for are downloaded through
 * the CDN, and every finished cover redraws the grid. Handlers added in OnCreate are removed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Runtime;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;

using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities;
using MelteLio;

namespace MelteLio.Mobile.BravoTra.Activities
{
	/// <summary>
	/// Orientation and keyboard-hidden changes are listed, so Android does not recreate this
	/// activity for them.
	/// </summary>
	[Activity(ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden, Label="HomeScreen")]
	public class IssuesView : BaseActivity
	{
		IssuesListAdapter issuesAdapter;
		List<Issue> issueList;
		GridView gridViewIssues;

		public IssuesView()
		{

		}

		/// <summary>
		/// Any finished cover, for any issue, redraws the whole grid so newly stored images appear.
		/// </summary>
		void cdn_DownloadIssueCoverFinished(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			RunOnUiThread(() => {
				issuesAdapter.NotifyDataSetChanged();
			});
		}

		// The issues come from the cache first; the list refreshed from the server arrives here.
		void issues_OnRepositoryDataChanged(object sender, ValvoLin.Utilities.Services.RepositoryChangedEventArgs e)
		{
			// The field is reassigned inside the UI-thread callback so the adapter's getter lambda
			// returns the new list when RefreshData runs.
			RunOnUiThread(() => {
				issueList = Factory.Issues.GetIssuesForPublication(Intent.GetIntExtra("PublicationId", 0), false);
				issuesAdapter.RefreshData();
			});
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);
			Factory.CDN.DownloadIssueCoverFinished += new System.ComponentModel.AsyncCompletedEventHandler(cdn_DownloadIssueCoverFinished);
			Factory.Issues.OnRepositoryDataChanged += issues_OnRepositoryDataChanged;
			SetContentView(Resource.Layout.IssuesView);


			issueList = Factory.Issues.GetIssuesForPublication(Intent.GetIntExtra("PublicationId", 0), false);

			// The lambda reads the field on each call rather than capturing the current list
			// object.
			issuesAdapter = new IssuesListAdapter(this, ()=> {return issueList;});
			issuesAdapter.OnDownloadRequested += new RequestItemDownload<Issue>(issuesAdapter_OnDownloadRequested);
			gridViewIssues = FindViewById<GridView>(Resource.Id.GridViewIssues);

			// A failure to attach the adapter is logged and its stack trace is shown in a toast;
			// the activity stays open.
			try {
				gridViewIssues.Adapter = issuesAdapter;
			} catch (Exception ex) {
				Factory.Loger.LogException(LogerTags.InitializationError.ToString(), ex, true, null);
				Toast.MakeText(this, ex.StackTrace, ToastLength.Long).Show();

			}
			
            gridViewIssues.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(gridViewIssues_ItemClick);
		}

		void issuesAdapter_OnDownloadRequested (Issue item)
		{
			Factory.CDN.DownloadIssueCoverAsync(item);
		}
        
		/// <summary>
		/// Only the position is returned, under "Issue_position" with an OK result; the caller
		/// indexes its own reloaded issue list with it.
		/// </summary>
		void gridViewIssues_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			Intent intent = new Intent (this, typeof (IssueView));
			intent.PutExtra("Issue_position", e.Position);
			SetResult(Result.Ok, intent);
			Finish();
		}

		protected override void OnDestroy()
		{
			Factory.CDN.DownloadIssueCoverFinished -= cdn_DownloadIssueCoverFinished;
			Factory.Issues.OnRepositoryDataChanged -= issues_OnRepositoryDataChanged;
			gridViewIssues.Dispose();
			base.OnDestroy();
		}
	}
}
