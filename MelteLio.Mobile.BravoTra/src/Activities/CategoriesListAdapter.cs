/*
 * Lists categories from the supplied provider, with a "My Library" row added at the front, and
 * keeps a per-row flag for whether that row's issues are expanded. Toggle and Hide change the flag
 * and ask the list to redraw, while Show changes it without a redraw.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace MelteLio.Mobile.BravoTra.Activities
{
    public class CategoriesListAdapter : TorritixBaseAdapter<Category>
    {
        private Context context;
		/// <summary>
		/// Indexed by row position with My Library at 0, so it is sized only after the insert.
		/// </summary>
		ViewStates[] mExpanded;

		public CategoriesListAdapter( Context context, Func<IEnumerable<Category>> categories )
			: base( ServiceFactory.Instance, categories )
		{
			this.context = context;

			// Insert the "My Library" category at the '0' position.
			Category myLibrary = new Category();
			myLibrary.Title = "My Library";
			data.Insert(0, myLibrary);

			// One state per row, My Library included; every row starts with its issues hidden.
			mExpanded = new ViewStates[data.Count];
			for (int i = 0; i < mExpanded.Length; i++)
				mExpanded[i] = ViewStates.Gone;
		}

        public override long GetItemId(int position)
        {
            // Position 0 returns the Id of the Category built in the constructor, which never sets
            // one.
            return data[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            LayoutInflater inflater;

            inflater = (LayoutInflater) context.GetSystemService(Context.LayoutInflaterService);
			// A fresh row is inflated on every call, so the My Library background set below never
			// shows up on a reused row.
			view = inflater.Inflate( Resource.Layout.categories_row, null );
			
			TextView title = view.FindViewById<TextView> (Resource.Id.itmlist_name);

			if (position == 0) // my library
			{
				LinearLayout titleBackground = (LinearLayout)view.FindViewById(Resource.Id.linearlayout);

				titleBackground.SetBackgroundResource(Resource.Drawable.sidebar_title);
			}

			title.Text = data [position].Title;

			return view;
        }

		 //method to expand and hide Issues
		 public void Toggle(int position)
		 {
			// Only Gone and Visible are ever stored, so one of these two branches always runs
			// before the redraw.
			if (mExpanded[position].Equals(ViewStates.Gone))
			{
				mExpanded[position] = ViewStates.Visible;
			}
			else if (mExpanded[position].Equals(ViewStates.Visible))
			{
				mExpanded[position] = ViewStates.Gone;
			}

			NotifyDataSetChanged();
		 }

		 //method to expand Issues
		 public void Show(int position)
		 {
			 mExpanded[position] = ViewStates.Visible;
		 }

		 //method to hide Issues
		 public void Hide( int position )
		 {
			 mExpanded[position] = ViewStates.Gone;
			 NotifyDataSetChanged();
		 }
    }
}
