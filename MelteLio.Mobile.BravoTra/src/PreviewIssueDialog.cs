/*
 * Shows an issue's preview pages in a full-screen dialog. NewInstance loads the issue and builds
 * its view model, and OnCreateView pages through the preview pages with a ViewPager whose adapter
 * creates one PreviewPageFragment per page. As each page is instantiated, the adapter points the
 * shared model's CurrentPage at that page and then hands the model to the fragment, which keeps a
 * clone. A PageIndicator in the page bar follows the pager's selected position, and the close
 * button dismisses the dialog.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Java.Interop;
using MelteLio.Mobile.BravoTra;
using Torritix.PrintStand.Mobile.ViewModels;
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain.Themes;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Torritix.PrintStand.Mobile.Domain;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace MelteLio.Mobile.BravoTra
{
	[Activity(Label = "PreviewFragment")]
	public class PreviewIssueDialog : Android.Support.V4.App.DialogFragment
	{
        private PageIndicator pageIndicator;
		/// <summary>
		/// Set by NewInstance, and read by OnCreateView and the adapter.
		/// </summary>
		public PreviewIssueViewModel Model {  get; set; }

		public PreviewIssueDialog() : base() {

		}

		public static PreviewIssueDialog NewInstance(int issueId)
		{
			PreviewIssueDialog pIssueDialog = new PreviewIssueDialog ();
			Issue issue = FactoryFacade.Factory.Issues.ById(issueId);
			pIssueDialog.Model = new PreviewIssueViewModel (issue, FactoryFacade.Factory);
			// The normal style with the plain platform theme makes the dialog cover the screen.
			pIssueDialog.SetStyle (StyleNormal, Android.Resource.Style.Theme);

            return pIssueDialog;
        }		

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            // RequestFeature only takes effect before the window's content is set, so styling runs
            // first in OnCreateView.
            SetDialogStyle();

            var view = inflater.Inflate(Resource.Layout.PreviewIssue, container, false);
            ViewPager vPager = view.FindViewById<ViewPager>(Resource.Id.PIViewPager);
            
            LinearLayout llPB = view.FindViewById<LinearLayout>(Resource.Id.PIpageBar);
            RelativeLayout rlToolbar = view.FindViewById<RelativeLayout>(Resource.Id.PIToolbar);
            // Raised above the pager so that the close button stays on top of the page images.
            rlToolbar.BringToFront();
            
            Button btnClose = view.FindViewById<Button>(Resource.Id.PIbtnStepOut);
            btnClose.Click += (object sender, System.EventArgs e) =>
                {
                    Dialog.Dismiss();
                };

            // The adapter uses this dialog's child fragment manager, so the page fragments belong
            // to the dialog.
            PreviewIssueAdapter adapter = new PreviewIssueAdapter(this, Model);
            vPager.Adapter = adapter;
            vPager.SetCurrentItem(0, true);

            this.pageIndicator = new PageIndicator(llPB);
            // The indicator gets one item per preview page, matching the adapter's Count, and the
            // selected position then moves it.
            this.pageIndicator.TotalItems = Model.Issue.PreviewPages.Count;
            vPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) =>
                {
                    pageIndicator.SelectedItem = e.Position;
                }; 

            return view;
        }

        private void DismissEventHandler(object Sender, System.EventArgs args)
        {
            Dialog.Dismiss();
        }

        private void SetDialogStyle()
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            // The window gets a semi-transparent white background behind the pages.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.ParseColor("#BFffffff")));
        }

	}

	/// <summary>
	/// Supplies one PreviewPageFragment per entry in the issue's PreviewPages.
	/// </summary>
	public class PreviewIssueAdapter : FragmentStatePagerAdapter
	{
		public PreviewIssueViewModel model;

		public PreviewIssueAdapter(Android.Support.V4.App.DialogFragment context, PreviewIssueViewModel model) : 
			base(context.ChildFragmentManager)
		{
			this.model = model;
		}

		public override int Count
		{
			get { return model.Issue.PreviewPages.Count; }
		}

		/// <summary>
		/// Returns a fragment with no model yet; InstantiateItem supplies the model before the
		/// fragment is used.
		/// </summary>
		public override global::Android.Support.V4.App.Fragment GetItem(int position)
		{
			return new PreviewPageFragment (FactoryFacade.Factory);
		}

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // The base call may return a fragment restored from saved state instead of one from
            // GetItem, so the model is set here in both cases.
            var fragment = base.InstantiateItem(container, position);

            if (fragment is PreviewPageFragment)
            {
                PreviewPageFragment pageFragment = fragment as PreviewPageFragment;
                // CurrentPage is set on the shared model just before SetModel clones it, so each
                // fragment's model is taken while CurrentPage points at that fragment's page.
                model.CurrentPage = model.Issue.PreviewPages[position];
                pageFragment.SetModel(model);
            }

            return fragment;
        }
	}
}
