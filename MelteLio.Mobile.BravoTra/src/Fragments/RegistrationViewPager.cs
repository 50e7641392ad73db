using Android.Content;
using Android.Support.V4.View;

namespace MelteLio.Mobile.BravoTra.Fragments
{
	/// <summary>
	/// The sign-up pager; its pages move on with their own buttons.
	/// </summary>
	public class RegistrationViewPager : ViewPager
	{
		public RegistrationViewPager(Context context) : base(context)
		{
		}
	}
}
