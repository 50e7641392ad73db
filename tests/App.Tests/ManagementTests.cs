using System.IO;
using System.Linq;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// The app on the configuration it ships for ApplicationType Management. SplashScreen routes by
	/// ApplicationType after the MW auto-login, so the configuration also names that provider.
	/// </summary>
	public class ManagementPhone : Phone
	{
		public ManagementPhone() : base("config.management.json")
		{
		}
	}

	public sealed class ManagementTests : IClassFixture<ManagementPhone>
	{
		readonly ManagementPhone phone;

		public ManagementTests(ManagementPhone phone)
		{
			this.phone = phone;
		}

		/// <summary>Runs the commands (strings or lists of them) and returns what each "screen" printed; the
		/// app may not have met an exception.</summary>
		string[] Screens(string data, params object[] commands)
		{
			var output = phone.Run(data, commands.SelectMany(c => c as string[] ?? new[] { (string)c }).ToArray());
			Assert.DoesNotContain("W/AndroidRuntime", output);
			return output.Split(new[] { "> screen" }, System.StringSplitOptions.None).Skip(1).ToArray();
		}

		string[] Files(string data, string name)
		{
			return Directory.GetFiles(Path.Combine(phone.Folder, data), name, SearchOption.AllDirectories);
		}

		static readonly string[] OpenNewsTitle = { "wait", "item listview_home_categories 1", "wait", "item gallery_publications 0", "wait" };

		/// <summary>The download scheduler is a thread of its own that starts a queued item on its next
		/// 100 ms round, which the device's idle check cannot see; several waits span that round.</summary>
		static readonly string[] Download = { "tap buttonDownloadView", "wait", "wait", "wait", "wait", "wait" };

		[Fact]
		public void HomeListsCategoriesExpandsOneGalleryAndFilters()
		{
			var s = Screens("home", "wait", "screen", "item listview_home_categories 1", "wait", "screen", "tap paidButton", "wait", "screen",
				"item listview_home_categories 2", "wait", "screen", "tap bookmarksButton", "wait", "screen", "key back", "wait",
				"tap buttonSettingsMain", "wait", "screen");
			Assert.Contains("ACTIVITY HomeScreen", s[0]);
			Assert.Matches("My Library\"[^\"]+\"News\"[^\"]+\"Lifestyle\"[^\"]+\"Technology", s[0]);
			// Free lists only the title without a paid model; the "All" tab lists both titles of News.
			Assert.Matches("\"News\"\\s+Gallery #gallery_publications \\(1 items\\)", s[1]);
			Assert.Matches("\"News\"\\s+Gallery #gallery_publications \\(2 items\\)", s[2]);
			Assert.Matches("\"Lifestyle\"\\s+Gallery #gallery_publications", s[3]);
			Assert.DoesNotMatch("\"News\"\\s+Gallery", s[3]);
			Assert.Single(Files("home", "103-cover.jpg"));
			Assert.Contains("ACTIVITY Bookmarks", s[4]);
			Assert.Contains("ACTIVITY SettingsMain", s[5]);
		}

		[Fact]
		public void MyLibraryOpensWithTheTabsAndASecondTapClosesIt()
		{
			var s = Screens("library", "wait", "tap itmlist_name", "wait", "tap paidButton", "wait", "screen", "tap itmlist_name", "wait", "screen");
			Assert.Contains("#buttonEditDone \"Edit\"", s[0]);
			Assert.DoesNotContain("UNHANDLED_EXCEPTION", File.ReadAllText(Files("library", "logging.log").Single()));
			Assert.DoesNotContain("#buttonEditDone", s[1]);
			Assert.DoesNotContain("#gallery_publications", s[1]);
		}

		[Fact]
		public void IssueDownloadsOpensInTheReaderAndDeletes()
		{
			var s = Screens("issue", OpenNewsTitle, "screen", Download, "screen");
			Assert.Matches("\"Torritix Weekly\"[\\s\\S]+#buttonDownloadView \"Download\"", s[0]);
			Assert.Contains("ACTIVITY PublicationDetail", s[1]);
			Assert.Single(Files("issue", "doc.pdf").Where(f => f.Contains("/103/")));

			s = Screens("issue", OpenNewsTitle, "screen", "tap buttonDelete", "wait", "screen");
			Assert.Contains("#buttonDownloadView \"Open\"", s[0]);
			Assert.Contains("#buttonDownloadView \"Download\"", s[1]);
			Assert.DoesNotContain("#buttonDelete", s[1]);
			Assert.Empty(Files("issue", "doc.pdf"));
		}

		[Fact]
		public void BuyingAPaidIssueGoesToTheStoreWhichLeavesItUnpaid()
		{
			var s = Screens("buy", "wait", "item listview_home_categories 1", "wait", "tap paidButton", "wait", "item gallery_publications 1", "wait",
				"screen", "tap buttonDownloadView", "wait", "screen");
			Assert.Contains("\"ValvoLin Review\"", s[0]);
			Assert.Contains("TOAST: Purchase failure", s[0]);
			Assert.Contains("ACTIVITY IssueView", s[1]);
			Assert.Contains("#buttonDownloadView \"Buy   2.99 USD\"", s[1]);
		}

		[Fact]
		public void ArchiveListsTheIssuesAndTheChosenOneIsDownloaded()
		{
			var s = Screens("archive", OpenNewsTitle, "tap ButtonViewArchive", "wait", "screen", "item GridViewIssues 0", "wait", "screen", Download);
			Assert.Contains("GridView #GridViewIssues (3 items)", s[0]);
			Assert.Contains("ACTIVITY IssueView", s[1]);
			// The oldest issue, Week 1.
			Assert.Single(Files("archive", "doc.pdf").Where(f => f.Contains("/101/")));
		}

		[Fact]
		public void PagerShowsOnePagePerTitleAndOpensOnlyItsOwnIssue()
		{
			var s = Screens("pager", "wait", "start MultititleFragmentPager", "wait", "screen", "tap go_last", "wait", "screen",
				"tap go_first", "wait", Download, "screen");
			Assert.Matches("\"Torritix Weekly\"[\\s\\S]+\"Download\"", s[0]);
			Assert.Matches("\"ValvoLin Review\"[\\s\\S]+\"Buy   2.99 USD\"", s[1]);
			Assert.Contains("ACTIVITY PublicationDetail", s[2]);
			Assert.Single(Files("pager", "doc.pdf"));
		}
	}
}
