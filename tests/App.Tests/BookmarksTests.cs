/*
 * Tests of the Bookmarks screen, run on one shared Phone fixture. ReaderTests.Screens runs a
 * command script on a named data folder, and the asserts index its results in the order of the
 * script's "screen" commands. ReaderTests.Server gives what the server holds, so some tests also
 * check that edits made on the phone reached it. FromAnotherDevice finds the newest guest and that
 * guest's session in the server's state.json, then posts bookmarks as that guest; the app then
 * meets bookmarks it never made. The class shares one server, so bookmarks made by one test are
 * still there for the next.
 */
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	/// <summary>The Bookmarks screen, from the reader's buttonBookmarks and as HomeScreen's button starts it.</summary>
	public sealed class BookmarksTests : IClassFixture<Phone>
	{
		readonly Phone phone;

		public BookmarksTests(Phone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void TheListsSearchEditDeleteAndOpenABookmark()
		{
			// Gallery positions 2 and 4 are bookmarked and then listed as Page #3 and Page #5. The
			// delete button of row 1 leads to the note typed here. Row 0's edit button then leaves
			// a single bookmark. The search for "interview" is tried with the title filter and
			// then with the note filter.
			var s = ReaderTests.Screens(phone, "bookmarks", ReaderTests.OpenWeek2.Concat(new[] { "item galery_thumbnails 2", "wait", "tap buttonBookmark", "wait",
				"item galery_thumbnails 4", "wait", "tap buttonBookmark", "wait", "tap buttonBookmarks", "wait", "screen",
				"tap listViewBookmarks[1]/bookmarklist_btnDelete", "wait", "type editTextNote Interview notes", "tap buttonOk", "wait", "tap buttonGrouped", "wait", "screen",
				"tap buttonDate", "wait", "tap buttonEdit", "wait", "tap listViewBookmarks[0]/bookmarklist_btnEdit", "wait", "screen",
				"tap buttonSearchToggle", "type editTextSearch interview", "tap buttonFilterTitle", "wait", "screen", "tap buttonFilterNote", "wait", "screen",
				"tap listViewBookmarks[0]/bookmarklist_item", "wait", "tap MultipageViewer", "wait", "screen" }).ToArray());
			// s[0] is the list right after the two bookmarks, in page order.
			Assert.Matches("(?s)\\(2 items\\).*\"Page #3\".*\"Page #5\"", s[0]);
			Assert.Matches("#issuesListTitleTextView \"Torritix Weekly\"(?s).*\"Interview notes\"\\s+TextView #bookmarklist_txtPg \"Page #5\"", s[1]);
			Assert.Matches("\\(1 items\\)(?s).*\"Page #5\"", s[2]);
			// "interview" is only in the note, so the title filter finds nothing and the note
			// filter finds the bookmark.
			Assert.Contains("#listViewBookmarks (0 items)", s[3]);
			Assert.Contains("#listViewBookmarks (1 items)", s[4]);
			// Opening the remaining bookmark puts the reader on its page: 5 of 10.
			Assert.Contains("ACTIVITY PublicationDetail", s[5]);
			Assert.Contains("\"Page5/10\"", s[5]);
			// The server's copy keeps exactly one page-5 bookmark, which holds the note, and no
			// page-3 bookmark.
			var marks = ReaderTests.Server(phone, "bookmarks");
			Assert.Equal(1, Regex.Matches(marks, "\"PageNumber\": 5").Count);
			Assert.Contains("\"BookmarkNote\": \"Interview notes\"", marks);
			Assert.DoesNotContain("\"PageNumber\": 3", marks);
		}

		[Fact]
		public void ABookmarkOfAnotherIssueSwitchesTheReaderAndItsContents()
		{
			// Gallery item 6 of Week 2 is bookmarked before the reader goes home and opens another
			// issue of eight pages. The date-sorted list then opens that bookmark from inside the
			// other issue.
			var s = ReaderTests.Screens(phone, "switch", ReaderTests.OpenWeek2.Concat(new[] { "item galery_thumbnails 6", "wait", "tap buttonBookmark", "wait", "tap buttonHome", "wait",
				"tap gridview[2]/issueListItemBuy", "wait", "wait", "wait", "wait", "wait", "tap gridview[2]/issueListItemBuy", "wait", "tap MultipageViewer", "wait", "screen",
				"tap buttonBookmarks", "wait", "tap buttonDate", "wait", "tap listViewBookmarks[0]/bookmarklist_item", "wait", "tap MultipageViewer", "wait", "tap tbToc", "wait", "screen" }).ToArray());
			Assert.Contains("\"Page1/8\"", s[0]);
			// The reader has switched to Week 2 at page 7. Its contents show "Weather" and no
			// longer "Sport".
			Assert.Contains("#textViewIssueDetails \"Week 2\"", s[1]);
			Assert.Contains("\"Page7/10\"", s[1]);
			Assert.Contains("#tvDescFirst \"Weather\"", s[1]);
			Assert.DoesNotContain("\"Sport\"", s[1]);
		}

		[Fact]
		public void ABookmarkMadeElsewhereOfAnIssueNotOnThePhoneSaysSo()
		{
			// This first run makes the guest on the server so that FromAnotherDevice has one to
			// find. The second run uses the same data name, "elsewhere".
			ReaderTests.Screens(phone, "elsewhere", "wait", "tap button_continueguest", "wait");
			FromAnotherDevice(phone, "{\"IssueId\": 101, \"PageNumber\": 2, \"BookmarkName\": \"Week 1\"}");
			// HomeScreen's button starts the screen with no issue open; the list then holds every bookmark.
			var s = ReaderTests.Screens(phone, "elsewhere", "wait", "tap button_continueguest", "wait", "start Bookmarks", "wait", "tap buttonFlat", "wait", "screen",
				"tap listViewBookmarks[0]/bookmarklist_item", "wait", "screen");
			// The bookmark of issue 101 is listed although the issue was never opened on this
			// phone.
			Assert.Matches("#bkmk_title_text \"Week 1\"(?s).*\"Page #2\"", s[0]);
			// Tapping it keeps the Bookmarks screen open and shows the message, with no reader
			// started.
			Assert.Contains("ACTIVITY Bookmarks", s[1]);
			Assert.Contains("The issue Week 1 is not on this device", s[1]);
		}

		[Fact]
		public void ByTitleEachTitleIsOneGroupAlsoAfterADeleteAndHelpShowsNoEmptyListImage()
		{
			// Issue ids follow the order issues come out, across titles: May of Melte Monthly comes after Spring.
			// The class shares its server, whose bookmarks the first case reads: pages 3 and 5 are left to it.
			phone.Publish(TitleSteps.FreeIssue(350, 2, "May", 4, "2014-05-01T00:00:00Z"));
			// FirstStart runs before the bookmarks are posted, so the guest they belong to exists.
			ReaderTests.Screens(phone, "grouped", TitleSteps.FirstStart);
			FromAnotherDevice(phone, "{\"IssueId\": 201, \"PageNumber\": 2, \"BookmarkName\": \"January\"}",
				"{\"IssueId\": 301, \"PageNumber\": 8, \"BookmarkName\": \"Spring\"}", "{\"IssueId\": 350, \"PageNumber\": 1, \"BookmarkName\": \"May\"}");
			var s = ReaderTests.Screens(phone, "grouped", "wait", "tap button_continueguest", "wait", "start Bookmarks", "wait", "tap buttonGrouped", "wait", "screen",
				"tap buttonShowSettings", "tap buttonHelp", "screen", "key back", "tap buttonEdit", "wait", "tap listViewBookmarks[0]/bookmarklist_btnEdit", "wait", "screen");
			// Groups follow the title. January and May share the "Melte Monthly" group, which the
			// next line checks appears once.
			Assert.Matches("(?s)\"Melte Monthly\".*\"January\".*\"May\".*\"ValvoLin Review\".*\"Spring\"", s[0]);
			Assert.Single(Regex.Matches(s[0], "\"Melte Monthly\""));
			// s[1] is the help view, where the empty-list image stays invisible.
			Assert.Contains("#image_no_content [invisible]", s[1]);
			// After row 0's bookmark (January) is edited away, two items remain, and May still
			// sits under a single "Melte Monthly" heading.
			Assert.Matches("(?s)\\(2 items\\).*\"Melte Monthly\".*\"May\".*\"ValvoLin Review\".*\"Spring\"", s[2]);
		}

		/// <summary>Bookmarks the guest this phone last became made on its other device.</summary>
		static void FromAnotherDevice(Phone phone, params string[] bookmarks)
		{
			// The last guest-prefixed _id in state.json is taken as the newest guest.
			var state = System.IO.File.ReadAllText(System.IO.Path.Combine(phone.Folder, "server/state.json"));
			var guest = Regex.Matches(state, "\"_id\": \"(guest-\\w+)\"").Cast<Match>().Last().Groups[1].Value;
			// The session is the 32-character key whose value is that guest's id. The key becomes
			// the mwr.sid cookie.
			var token = Regex.Match(state, "\"(\\w{32})\": \"" + guest + "\"").Groups[1].Value;
			using (var web = new WebClient())
			{
				foreach (var bookmark in bookmarks)
				{
					// Cookie and JSON content type are set again before every upload.
					web.Headers["Cookie"] = "mwr.sid=" + token;
					web.Headers["Content-Type"] = "application/json";
					web.UploadString(phone.ServerUrl + "/svc/bookmarks", bookmark);
				}
			}
		}
	}
}
