using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace MelteLio.Mobile.BravoTra.Activities
{
	/// <summary>
	/// The app settings: issue downloads on Wi-Fi only and offline mode, each box with the label the
	/// settings give it. A change is stored at once.
	/// </summary>
	[Activity(Label = "Settings", Theme = "@style/Theme.NoTitle")]
	public class SettingsActivity : BaseActivity
	{
		CheckBox checkBoxDownloadOnWifi;
		CheckBox checkBoxOfflineMode;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Settings);

			var settings = Factory.Configuration.ApplicationSettings;

			checkBoxDownloadOnWifi = FindViewById<CheckBox>(Resource.Id.checkBoxDownloadOnWifi);
			checkBoxDownloadOnWifi.Text = settings.DownloadIssueOnWifiLabel;
			checkBoxDownloadOnWifi.Checked = settings.DownloadIssueOnWifi;
			checkBoxDownloadOnWifi.Click += SettingChanged;

			checkBoxOfflineMode = FindViewById<CheckBox>(Resource.Id.checkBoxOfflineMode);
			checkBoxOfflineMode.Text = settings.OfflineModeLabel;
			checkBoxOfflineMode.Checked = settings.OfflineMode;
			checkBoxOfflineMode.Click += SettingChanged;
		}

		void SettingChanged(object sender, EventArgs e)
		{
			var settings = Factory.Configuration.ApplicationSettings;
			settings.DownloadIssueOnWifi = checkBoxDownloadOnWifi.Checked;
			settings.OfflineMode = checkBoxOfflineMode.Checked;
			settings.Commit();
		}
	}
}
