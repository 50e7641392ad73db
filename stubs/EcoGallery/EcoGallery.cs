// Stand-in for the Java widget us.torrino.ecogallery.EcoGallery (a horizontally scrolling gallery)
// and its binding: a spinner-adapter view that keeps the spacing between its items and, as a
// gallery does, selects the item that is tapped. The rows built from the adapter, the selection and
// the item click on a tap come from EcoGalleryAdapterView.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace US.Torrino.Ecogallery
{
	[Register("us/torrino/ecogallery/EcoGallery", DoNotGenerateAcw = true)]
	public class EcoGallery : EcoGalleryAdapterView
	{
		int spacing;

		public EcoGallery(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			ItemClick += (sender, e) => SetSelection(e.P2);
		}

		public ISpinnerAdapter Adapter
		{
			get { return RawAdapter as ISpinnerAdapter; }
			set { RawAdapter = value as Java.Lang.Object; }
		}

		public void SetSpacing(int spacing)
		{
			this.spacing = spacing;
		}
	}
}
