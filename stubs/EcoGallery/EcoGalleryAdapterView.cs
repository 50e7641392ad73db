// Stand-in for the Java class us.torrino.ecogallery.EcoGalleryAdapterView and its binding: an
// adapter view (on the Android stand-in's AdapterView, which holds the adapter, lays out the rows,
// keeps the selection and turns a tap on a row into an item click) whose own listeners report
// the parent, the view, the position (P2) and the id as P0..P3.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace US.Torrino.Ecogallery
{
	[Register("us/torrino/ecogallery/EcoGalleryAdapterView", DoNotGenerateAcw = true)]
	public abstract class EcoGalleryAdapterView : AdapterView
	{
		internal static IntPtr java_class_handle;

		internal static IntPtr class_ref
		{
			get { return JNIEnv.FindClass("us/torrino/ecogallery/EcoGalleryAdapterView", ref java_class_handle); }
		}

		protected EcoGalleryAdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Relay();
		}

		protected EcoGalleryAdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Relay();
		}

		public new event EventHandler<ItemClickEventArgs> ItemClick;

		public new event EventHandler<ItemSelectedEventArgs> ItemSelected;

		/// <summary>The platform view's item events, passed on as this view's listeners see them.</summary>
		void Relay()
		{
			base.ItemClick += (sender, e) =>
			{
				var h = ItemClick;
				if (h != null)
				{
					h(this, new ItemClickEventArgs(this, e.View, e.Position, e.Id));
				}
			};
			base.ItemSelected += (sender, e) =>
			{
				var h = ItemSelected;
				if (h != null)
				{
					h(this, new ItemSelectedEventArgs(this, e.View, e.Position, e.Id));
				}
			};
		}

		public new class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(EcoGalleryAdapterView p0, View p1, int p2, long p3)
			{
				P0 = p0;
				P1 = p1;
				P2 = p2;
				P3 = p3;
			}

			public EcoGalleryAdapterView P0 { get; private set; }

			public View P1 { get; private set; }

			/// <summary>The item's position.</summary>
			public int P2 { get; private set; }

			public long P3 { get; private set; }
		}

		public new class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(EcoGalleryAdapterView p0, View p1, int p2, long p3)
			{
				P0 = p0;
				P1 = p1;
				P2 = p2;
				P3 = p3;
			}

			public EcoGalleryAdapterView P0 { get; private set; }

			public View P1 { get; private set; }

			/// <summary>The item's position.</summary>
			public int P2 { get; private set; }

			public long P3 { get; private set; }
		}
	}
}
