/*
 * Shows an issue's table of contents in a full-screen dialog. The model comes from the
 * constructor, or in OnCreate from the IssueId argument when the dialog is restored. OnCreateView
 * adds a child TocFragment that shares the model, then listens to the model so that a change to
 * TocList refreshes that fragment. OnDestroy unhooks that listener and disposes the model.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Graphics.Drawables;
using Android.Graphics;
  
using Torritix.PrintStand.Mobile.ViewModels;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra
{
	public class TocFragmentDialog : DialogFragment
	{
		/// <summary>
		/// Created in OnCreateView before the model subscription, so RepositoryDataChange always
		/// has a fragment to refresh.
		/// </summary>
		private TocFragment fragment;

		public TableOfContentsViewModel Model { get; set; }
		
		public TocFragmentDialog() : base()
		{
		}

		public TocFragmentDialog(Issue issue) : base()
		{
			// The issue's id also goes into the arguments, which a dialog the system restores gets
			// back.
			Arguments = new Bundle();
			Arguments.PutInt("IssueId", issue.Id);
			Model = new TableOfContentsViewModel(FactoryFacade.Factory, issue);
			Model.ShowAsDialog = true;
			SetStyle (DialogFragment.StyleNormal, Android.Resource.Style.Theme);
		}
		
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// A dialog the system restores is made with the parameterless constructor; its model
			// then comes from the arguments.
			if (Model == null)
			{
				Model = new TableOfContentsViewModel(FactoryFacade.Factory, FactoryFacade.Factory.Issues.ById(Arguments.GetInt("IssueId")));
				Model.ShowAsDialog = true;
				SetStyle (DialogFragment.StyleNormal, Android.Resource.Style.Theme);
			}
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Runs before inflation, because the window feature must be requested before the
			// dialog gets its content.
			SetDialogStyle (); 
			View v = inflater.Inflate (Resource.Layout.fragment_toc_dialog,container, false);
			Button btnClose = v.FindViewById<Button> (Resource.Id.btntoc_dialog_close);
			btnClose.Click += delegate {Dialog.Dismiss ();};
			FragmentTransaction fragTransaction = ChildFragmentManager.BeginTransaction();
			fragment = new TocFragment(Model);
			fragTransaction.Add (Resource.Id.content_frame, fragment ,"TocFragmentInDialog");
			fragTransaction.Show (fragment);
			fragTransaction.Commit ();

			// Removing the handler first keeps exactly one subscription when the view is created
			// again for the same model.
			Model.PropertyChanged -= RepositoryDataChange;
			Model.PropertyChanged += RepositoryDataChange;

			return v;
		}

		public void RepositoryDataChange(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only a change to TocList reloads the list; other property changes are ignored.
			if (e.PropertyName == "TocList") {
				fragment.RefreshData();
			}
		}
		
		public override void OnDestroy ()
		{
			// Unhooking the handler before disposing means no late change reaches the child
			// fragment.
			Model.PropertyChanged -= RepositoryDataChange;
			Model.Dispose();
			Model = null;
			base.OnDestroy ();
		}
		
		private void DismissEventHandler(object Sender, EventArgs args)
		{
			this.Dialog.Dismiss ();
		}
		
		private void SetDialogStyle ()
		{
			Dialog.Window.RequestFeature (WindowFeatures.NoTitle);
			// The colour is in ARGB form, so alpha BF (191 of 255) gives white at about 75%
			// opacity.
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.ParseColor("#BFFFFFFF")));
		}
	}
}
