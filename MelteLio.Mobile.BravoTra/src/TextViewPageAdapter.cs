/*
 * A pager adapter that creates one TextViewPageFragment per entry in Issue.TextViewIncludedPages.
 * It forwards each fragment's load errors and taps as its own WebPageError and OnTapEvent events.
 * Before each fragment clones the shared model, it sets that model's Url to the page's HTML
 * address from the CDN service.
 */
using System;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Webkit;
using Android.OS;
using Android.Util;
using MelteLio.Mobile.BravoTra;
using Torritix.PrintStand.Mobile.ViewModels;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace MelteLio.Mobile.BravoTra
{
	public class TextViewPageAdapter : FragmentStatePagerAdapter
	{
		public event EventHandler<WepPageErrorArgs> WebPageError;
		public event EventHandler<EventArgs> OnTapEvent;
		
		public TextViewPageModel model;
		
		public TextViewPageAdapter(BaseFragmentActivity context, TextViewPageModel model) : base(context.SupportFragmentManager)
		{
			this.model = model;
		}

        public override int Count
        {
            // A null page list counts as zero pages.
            get { return model.Issue.TextViewIncludedPages == null? 0 : model.Issue.TextViewIncludedPages.Count; }
        }
		
		public override Android.Support.V4.App.Fragment GetItem(int position)
		{
			// The new fragment gets its callbacks here, but its model only arrives in
			// InstantiateItem.
			return (TextViewPageFragment) CreateItem(position);
		}

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
			int pageNumber;

            // The base call may return a fragment restored from saved state instead of one from
            // GetItem, so the model and callbacks are set again here.
            var fragment = base.InstantiateItem(container, position);
            if (fragment is TextViewPageFragment)
            {
                TextViewPageFragment tvFragment = fragment as TextViewPageFragment;
				pageNumber = model.Issue.TextViewIncludedPages[position];
				// Url is set on the shared model just before SetModel clones it, so each
				// fragment's model is taken while Url points at its own page.
				model.Url = FactoryFacade.Factory.CDN.GetPageHtmlUrl(model.Issue, pageNumber);
                tvFragment.SetModel(model);
                tvFragment
                    .OnError(p =>
                {
                    // Both events are raised without a check, so they need subscribers before any
                    // page reports.
                    WebPageError(this, p);
                })
                .OnTapEvent(p => { OnTapEvent(this, p); });
            }

            return fragment;
        }

		private Java.Lang.Object CreateItem(int position)
		{
			return new TextViewPageFragment()
				.OnError(p => { WebPageError(this, p); })
				.OnTapEvent(p => { OnTapEvent(this, p); });
		}
	}
}
