using Android.App;

namespace MelteLio.Mobile.BravoTra.Activities
{
	/// <summary>
	/// The settings screen the home screen and the title pager open: the same app settings.
	/// </summary>
	[Activity(Label = "Settings", Theme = "@style/Theme.NoTitle")]
	public class SettingsMain : SettingsActivity
	{
	}
}
