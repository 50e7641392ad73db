/*
 * Two user toggles, each with a read-only label, plus Commit for changes made through the setters.
 */
namespace Torritix.PrintStand.Mobile.Services
{
	public interface IAppSettings
	{

		bool DownloadIssueOnWifi { get; set; }
		string DownloadIssueOnWifiLabel { get; }

		bool OfflineMode { get; set; }
		string OfflineModeLabel { get; }

		void Commit();
	}
}
