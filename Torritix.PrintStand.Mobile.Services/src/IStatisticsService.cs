/*
 * Reports issue downloads, issue openings together with the network state, and page swipes to a
 * page number, each returning an Issue.
 */
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public interface IStatisticsService : IService
	{
		Issue NotifyIssueDownload (Issue issue);
		Issue NotifyIssueOpened (Issue issue, bool networkState);
		Issue NotifyPageSwipe (Issue issue, int pageTo);
	}
}
