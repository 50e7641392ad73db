using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	/// <summary>Reading a downloaded issue in PublicationDetail: Week 2 of title 1 (free, 10 pages, text-view
	/// pages 2 and 3, contents "Interview" on page 2 and "Weather" on page 6).</summary>
	public sealed class ReaderTests : IClassFixture<Phone>
	{
		/// <summary>Downloads Week 2 on TitleDetail, opens it with Read, and taps the page to show the toolbars.
		/// The download scheduler starts queued items on its own 100 ms round, which the idle check cannot
		/// see, so several waits span it.</summary>
		internal static readonly string[] OpenWeek2 = { "wait", "tap button_continueguest", "wait", "tap lvTitleList[0]/titleDescriptionImage", "wait",
			"tap gridview[1]/issueListItemBuy", "wait", "wait", "wait", "wait", "wait", "tap gridview[1]/issueListItemBuy", "wait", "tap MultipageViewer", "wait" };

		readonly Phone phone;

		public ReaderTests(Phone phone)
		{
			this.phone = phone;
		}

		internal static string[] Screens(Phone phone, string data, params string[] commands)
		{
			var output = phone.Run(data, commands);
			Assert.DoesNotContain("W/AndroidRuntime", output);
			return output.Split(new[] { "> screen" }, System.StringSplitOptions.None).Skip(1).ToArray();
		}

		/// <summary>A part of the server's state.json (indented JSON): the "bookmarks" list or the "stats".</summary>
		internal static string Server(Phone phone, string part)
		{
			return Regex.Match(File.ReadAllText(Path.Combine(phone.Folder, "server/state.json")), "\n  \"" + part + "\": [\\[{](.*?)\\n  [\\]}]", RegexOptions.Singleline).Groups[1].Value;
		}

		/// <summary>Week 2's opens on the server (the class's tests share the server and run one by one).</summary>
		static int Opens(Phone phone)
		{
			var count = Regex.Match(Server(phone, "stats"), "\"opens\": \\{[^}]*?\"102\": (\\d+)").Groups[1].Value;
			return count == "" ? 0 : int.Parse(count);
		}

		[Fact]
		public void OpeningADownloadedIssueShowsItsFirstPageAndCountsTheOpen()
		{
			int opens = Opens(phone);
			var s = Screens(phone, "open", OpenWeek2.Concat(new[] { "screen" }).ToArray());
			Assert.Contains("ACTIVITY PublicationDetail", s[0]);
			Assert.Contains("#textViewIssueDetails \"Week 2\"", s[0]);
			Assert.Contains("#textViewPageNumber \"Page1/10\"", s[0]);
			Assert.Equal(opens + 1, Opens(phone));
		}

		[Fact]
		public void PagesTurnFromTheThumbnailsAndASwipeAndTheSeekBarMovesTheStripOnly()
		{
			var s = Screens(phone, "pages", OpenWeek2.Concat(new[] { "item galery_thumbnails 2", "wait", "screen", "item galery_thumbnails 4", "wait", "screen",
				"type seekBar1 7", "wait", "screen", "tap MultipageViewer", "wait", "screen", "swipe MultipageViewer 2", "wait", "tap MultipageViewer", "wait", "screen" }).ToArray());
			Assert.Contains("\"Page3/10\"", s[0]);
			Assert.Contains("#buttonTextView", s[0]);
			Assert.Contains("\"Page5/10\"", s[1]);
			Assert.DoesNotContain("#buttonTextView", s[1]);
			// The seek bar scrolls the strip and its label; the viewer stays on page 5.
			Assert.Contains("\"Page8/10\"", s[2]);
			Assert.DoesNotContain("#buttonTextView", s[2]);
			Assert.DoesNotContain("#toolbarTop", s[3]);
			Assert.Contains("\"Page2/10\"", s[4]);
			Assert.Contains("#buttonTextView", s[4]);
		}

		[Fact]
		public void ABookmarkedPageIsSavedOnTheServerAndRemovedAgain()
		{
			var s = Screens(phone, "bookmark", OpenWeek2.Concat(new[] { "item galery_thumbnails 2", "wait", "tap buttonBookmark", "wait",
				"item galery_thumbnails 4", "wait", "tap buttonBookmark", "wait", "tap buttonBookmark", "wait", "tap buttonBookmarks", "wait", "screen" }).ToArray());
			Assert.Equal(new[] { "3" }, Regex.Matches(Server(phone, "bookmarks"), "\"PageNumber\": (\\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
			Assert.Contains("\"Page #3\"", s[0]);
			Assert.DoesNotContain("\"Page #5\"", s[0]);
		}

		[Fact]
		public void TheTableOfContentsMovesTheViewerToTheChosenEntry()
		{
			var s = Screens(phone, "toc", OpenWeek2.Concat(new[] { "tap tbToc", "wait", "screen", "item lvTocList 1", "wait", "tap MultipageViewer", "wait", "screen" }).ToArray());
			Assert.Matches("#tvPageNumber \"2\"\\s+ImageView #ivHero\\s+TextView #tvDescFirst \"Interview\"", s[0]);
			Assert.Contains("#tvDescFirst \"Weather\"", s[0]);
			Assert.Contains("\"Page6/10\"", s[1]);
			Assert.DoesNotContain("#lvTocList", s[1]);
		}

		[Fact]
		public void AnOfflineOpenIsSentWithTheNextOnlineOneAndTheTextViewFails()
		{
			int opens = Opens(phone);
			var s = Screens(phone, "offline", OpenWeek2.Take(11).Concat(new[] { "network off", "wait", "tap gridview[1]/issueListItemBuy", "wait", "tap MultipageViewer", "wait", "screen",
				"item galery_thumbnails 1", "wait", "tap buttonTextView", "wait", "screen" }).ToArray());
			Assert.Contains("\"Page1/10\"", s[0]);
			Assert.Matches("ACTIVITY TextViewFragment[\\s\\S]+DIALOG\\s+LinearLayout\\s+TextView #AMLalertTitle \"Page not available\"", s[1]);
			Assert.Equal(opens, Opens(phone));
			Screens(phone, "offline", OpenWeek2.Take(5).Concat(new[] { "tap gridview[1]/issueListItemBuy", "wait" }).ToArray());
			Assert.Equal(opens + 2, Opens(phone));
		}

		[Fact]
		public void AGuestStaysSignedInWhenTheNetworkComesBack()
		{
			var s = Screens(phone, "back", OpenWeek2.Take(11).Concat(new[] { "network off", "wait", "tap gridview[1]/issueListItemBuy", "wait", "key back", "wait",
				"network on", "wait", "tap gridview[1]/issueListItemBuy", "wait", "screen" }).ToArray());
			Assert.Contains("ACTIVITY PublicationDetail", s[0]);
		}
	}
}
