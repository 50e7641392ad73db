/*
 * Pager adapter for the Android support ViewPager. InstantiateItem passes the container and
 * position straight to the PagerAdapter base implementation, and the constructor keeps nothing
 * from its position argument, so no state is shared between calls.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using Torritix.PrintStand.Mobile.Domain;

namespace MelteLio.Mobile.BravoTra.Adapters
{
	class MultititlePagerAdapter : PagerAdapter
	{
		public MultititlePagerAdapter(int position)
		{

		}

		public override int Count
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
		{
			throw new NotImplementedException();
		}

		public override Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
		{
			return base.InstantiateItem(container, position);
		}		
	}
}
