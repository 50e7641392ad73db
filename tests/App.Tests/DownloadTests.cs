/*
 * Download tests on a phone whose server carries two extra issues. Each test first runs
 * TitleSteps.FirstStart on its own data name, then a script on that same name, which is a later
 * start of the same phone. The asserts read the printed screens, the issue's folder under
 * sdcard/.issuesRoot and the server's download counts.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace App.Tests
{
	/// <summary>A server that also has a 3000-page issue of the first title (slow to download) and an issue of
	/// the second whose document the CDN lacks.</summary>
	public class DownloadPhone : Phone
	{
		public DownloadPhone()
		{
			// Issue 104 has 3000 pages, so its download is still running when the cancel test taps
			// Cancel.
			this.Publish(TitleSteps.FreeIssue(104, 1, "Big", 3000, "2014-02-01T00:00:00Z"));
			// The settings fragment points April's document at /missing.pdf, a path the CDN lacks.
			this.Publish(TitleSteps.FreeIssue(204, 2, "April", 2, "2014-04-01T00:00:00Z", "\"Settings\":{\"PDFDocFormat\":\"/missing.pdf\"},"));
		}
	}

	public sealed class DownloadTests : IClassFixture<DownloadPhone>
	{
		readonly Phone phone;

		public DownloadTests(DownloadPhone phone)
		{
			this.phone = phone;
		}

		string IssueFolder(string data, int id)
		{
			// Single throws when no folder, or more than one, carries the issue id anywhere under
			// .issuesRoot.
			return Directory.GetDirectories(Path.Combine(phone.Folder, data, "sdcard/.issuesRoot"), id.ToString(), SearchOption.AllDirectories).Single();
		}

		[Fact]
		public void AFreeIssueDownloadsIsCountedAndOpensInTheReader()
		{
			phone.Run("free", TitleSteps.FirstStart);
			// Week 3 is grid row 1. The first tap downloads it and the second opens it.
			var screens = TitleSteps.Screens(phone.Run("free", TitleSteps.Title(0, new[] { "tap gridview[1]/issueListItemBuy" }.Concat(TitleSteps.Settle)
				.Concat(new[] { "screen", "tap gridview[1]/issueListItemBuy", "wait", "screen" }).ToArray())));
			Assert.Equal("Read", TitleSteps.Label(screens[0], "Week 3"));
			var files = Directory.GetFiles(IssueFolder("free", 103)).Select(Path.GetFileName).ToList();
			Assert.Contains("doc.pdf", files);
			// The folder holds the document and 12 thumbnail files.
			Assert.Equal(12, files.Count(f => f.StartsWith("thumb")));
			// The server counted issue 103 as downloaded once.
			Assert.Matches("\"downloads\": \\{[^}]*\"103\": 1[,\\s]", phone.ServerState());
			Assert.Contains("ACTIVITY PublicationDetail", screens[1]);
		}

		[Fact]
		public void ACancelledDownloadStopsAndANewOneCanStart()
		{
			phone.Run("cancel", TitleSteps.FirstStart);
			// "wait 2" gives the 3000-page download time to show progress before Cancel is tapped.
			// The issue is then bought again.
			var screens = TitleSteps.Screens(phone.Run("cancel", TitleSteps.Title(0, "tap gridview[0]/issueListItemBuy", "wait 2", "screen",
				"tap gridview[0]/issueListItemCancel", "wait", "wait", "screen", "tap gridview[0]/issueListItemBuy", "wait 2", "screen")));
			foreach (var screen in new[] { screens[0], screens[2] })
				Assert.Matches("\"Big\"\\s+ProgressBar #issueDownloadProgress \\[\\d+/100\\]\\s+Button #issueListItemCancel", screen);
			// After the cancel, the progress bar is hidden and the buy button shows "$0" again.
			Assert.Matches("\"Big\"\\s+ProgressBar #issueDownloadProgress \\[\\d+/100\\] \\[invisible\\]\\s+Button #issueListItemBuy \"\\$0\"", screens[1]);
			// The folder exists, but a cancelled download leaves no doc.pdf in it.
			Assert.False(File.Exists(Path.Combine(IssueFolder("cancel", 104), "doc.pdf")));
		}

		[Fact]
		public void ADownloadWhoseDocumentIsMissingEndsAndTheGridStaysUsable()
		{
			phone.Run("missing", TitleSteps.FirstStart);
			// April (row 0) fails on its missing document. January (row 3) is then downloaded from
			// the same grid.
			var screens = TitleSteps.Screens(phone.Run("missing", TitleSteps.Title(1, new[] { "tap gridview[0]/issueListItemBuy" }.Concat(TitleSteps.Settle)
				.Concat(new[] { "screen", "tap gridview[3]/issueListItemBuy" }).Concat(TitleSteps.Settle).Concat(new[] { "screen" }).ToArray())));
			// A failed download puts April's label back to its price, "$0".
			Assert.Equal("$0", TitleSteps.Label(screens[0], "April"));
			Assert.False(File.Exists(Path.Combine(IssueFolder("missing", 204), "doc.pdf")));
			Assert.Equal("Read", TitleSteps.Label(screens[1], "January"));
		}

		[Fact]
		public void WithoutNetworkTheGridComesFromTheDeviceAndNothingDownloads()
		{
			// Start-up alone preloads every title's issues.
			phone.Run("offline", "wait", "wait");
			// The same data name is started again with the network off. The grid, April included,
			// comes from what the first run stored.
			var screens = TitleSteps.Screens(phone.RunWith(new[] { "--network", "off" }, "offline", TitleSteps.Title(0, "swipe pager 1", "wait", "tap gridview[0]/issueListItemBuy", "wait", "screen")));
			Assert.Contains("GridView #gridview (4 items)", screens[0]);
			Assert.Contains("\"April\"", screens[0]);
			Assert.Contains("\"This issue is not on the device and there is no internet connection.\"", screens[0]);
		}
	}
}
