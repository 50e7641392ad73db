/*
 * Tests the title list, the title detail, issue deletion, the preview and the contents screens.
 * TitleSteps holds shared command lists and helpers. Title builds a guest start that opens one
 * title, Screens splits output at each screen command, and Label reads a grid cell's button. Its
 * Phone extensions read the server state or publish an issue through the server's admin call, and
 * FreeIssue builds that call's JSON. The Phone subclasses rewrite the configured title list for
 * the many-title and single-title tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	/// <summary>What a person does to reach the titles, as device commands.</summary>
	static class TitleSteps
	{
		/// <summary>A first start as a guest that opens every title once, so the phone holds each title's issues.</summary>
		public static readonly string[] FirstStart = { "wait", "tap button_continueguest", "wait", "tap lvTitleList[0]/titleDescriptionImage", "wait", "swipe pager 1", "wait", "swipe pager 2", "wait", "wait" };

		/// <summary>Enough waits for a download or a store round trip, which leave the app idle for moments.</summary>
		public static readonly string[] Settle = { "wait", "wait", "wait", "wait", "wait" };

		/// <summary>A start as a guest that opens title n, then the commands.</summary>
		public static string[] Title(int n, params string[] then)
		{
			// n is a zero-based list index, so Title(1) taps the second row. The two waits let the
			// detail load before the caller's commands.
			return new[] { "wait", "tap button_continueguest", "wait", "tap lvTitleList[" + n + "]/titleDescriptionImage", "wait", "wait" }.Concat(then).ToArray();
		}

		/// <summary>What each "screen" command printed, in order.</summary>
		public static string[] Screens(string output)
		{
			// Unlike SignInTests.Screens, each piece runs on to the next screen command, so it
			// also holds later command echoes. Skip(1) drops the text before the first screen.
			return output.Split(new[] { "> screen" }, StringSplitOptions.None).Skip(1).ToArray();
		}

		/// <summary>The label of the buy or cancel button in the grid cell of the issue with this title.</summary>
		public static string Label(string screen, string issue)
		{
			// Finds the quoted issue title, then lazily the first buy or cancel button after it.
			// With no match, Groups[1].Value is empty.
			return Regex.Match(screen, "\"" + issue + "\"[\\s\\S]*?#issueListItem(?:Buy|Cancel) \"([^\"]+)\"").Groups[1].Value;
		}

		public static string ServerState(this Phone phone)
		{
			return File.ReadAllText(Path.Combine(phone.Folder, "server/state.json"));
		}

		public static void Publish(this Phone phone, string issue)
		{
			using (var web = new WebClient())
			{
				// The issue JSON is posted as the body. WebClient throws on an error status, which
				// fails the test.
				web.UploadString(phone.ServerUrl + "/admin/issues", issue);
			}
		}

		/// <summary>A free issue of a catalog title, as the server's admin call takes it.</summary>
		public static string FreeIssue(int id, int title, string name, int pages, string date, string extra = "")
		{
			// extra is inserted directly before PaymentModels. It must be empty or JSON members
			// that each end with a comma, and name and date go in unescaped. Example: id 303 gives
			// content folder x-303 and payment model pm-303.
			return "{\"_id\":" + id + ",\"PublicationId\":" + title + ",\"Title\":\"" + name + "\",\"Order\":9,\"PageCount\":" + pages + ",\"ContentFolderName\":\"x-" + id + "\",\"DatePublished\":\"" + date + "\",\"DateAdded\":\"" + date + "\"," + extra
				+ "\"PaymentModels\":[{\"_id\":\"pm-" + id + "\",\"Name\":\"Free\",\"PaymentStrategy\":\"Free\",\"Price\":0,\"CurrencyCode\":\"USD\",\"Code\":\"free\"}]}";
		}
	}

	public sealed class TitlesTests : IClassFixture<Phone>
	{
		readonly Phone phone;

		public TitlesTests(Phone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void TheTitleListShowsEachTitleAndABannerOpensItsIssues()
		{
			// Toggling the third row's description twice leaves it as it was. Back from the list
			// goes home. Starting TitleList with a PublisherMessage extra shows the message box,
			// and okButton closes it before the second row is opened.
			var screens = TitleSteps.Screens(phone.Run("list", "wait", "tap button_continueguest", "wait",
				"tap lvTitleList[2]/toggleDescription", "tap lvTitleList[2]/toggleDescription", "screen", "key back", "screen",
				"start TitleList PublisherMessage=Hello", "wait", "screen", "tap okButton", "tap lvTitleList[1]/titleDescriptionImage", "wait", "screen"));
			Assert.Contains("ListView #lvTitleList (3 items)", screens[0]);
			foreach (var description in new[] { "News of the week, free to read.", "Living well, month by month.", "Technology reviewed." })
				Assert.Contains(description, screens[0]);
			Assert.StartsWith("HOME", screens[1].Trim());
			Assert.Contains("#textViewMessageText \"Hello\"", screens[2]);
			Assert.Contains("ACTIVITY TitleDetail", screens[3]);
			Assert.Contains("Living well, month by month.", screens[3]);
		}

		[Fact]
		public void TheDetailPagesThroughTheTitlesWithTheirIssuesNewestFirst()
		{
			// The first run opens every title so the phone holds their issues. An issue for title
			// 3 is then published before the second run, which uses the same data.
			phone.Run("detail", TitleSteps.FirstStart);
			phone.Publish(TitleSteps.FreeIssue(303, 3, "Autumn", 4, "2014-07-15T00:00:00Z"));
			var screens = TitleSteps.Screens(phone.Run("detail", TitleSteps.Title(1, "screen", "swipe pager 2", "wait",
				"push MessageType=IssuePublished Value=303 MessageText=New", "wait", "wait", "tap dialog_ok", "screen", "tap buttonHome", "wait", "screen")));
			// Each text's position must be above zero and the positions must rise in list order.
			// So the months run newest first, each followed by its price. A missing text gives -1
			// and fails.
			var months = new[] { "\"March\"", "\"$2.49\"", "\"February\"", "\"$1.99\"", "\"January\"", "\"$0\"" }.Select(t => screens[0].IndexOf(t)).ToList();
			Assert.True(months.All(i => i > 0) && months.SequenceEqual(months.OrderBy(i => i)), screens[0]);
			// The first run must have stored cover images for issues 201 to 203 under this data's
			// card folder.
			foreach (var id in new[] { 201, 202, 203 })
				Assert.True(File.Exists(Path.Combine(phone.Folder, "detail/sdcard/.issuesRoot/" + id + "-cover.jpg")));
			Assert.Contains("Technology reviewed.", screens[1]);
			Assert.Contains("GridView #gridview (3 items)", screens[1]);
			// The pushed issue is in the third title's grid without a restart, listed before
			// Summer.
			Assert.True(screens[1].IndexOf("\"Autumn\"") < screens[1].IndexOf("\"Summer\""), screens[1]);
			Assert.Contains("ACTIVITY TitleList", screens[2]);
		}

		[Fact]
		public void ADeletedIssueLosesItsFilesAndShowsAsNotDownloaded()
		{
			// Settle waits out the first issue's download before the screen. Delete then asks for
			// confirmation, which android:button1 gives.
			var screens = TitleSteps.Screens(phone.Run("delete", TitleSteps.Title(0, new[] { "tap gridview[0]/issueListItemBuy" }.Concat(TitleSteps.Settle)
				.Concat(new[] { "screen", "tap gridview[0]/issueListItemDelete", "wait", "screen", "tap android:button1", "wait", "screen" }).ToArray())));
			Assert.Contains("#issueListItemDelete \"Delete\"", screens[0]);
			Assert.Contains("\"Do you want to delete this issue from the device?\"", screens[1]);
			Assert.DoesNotContain("#issueListItemDelete", screens[2]);
			Assert.DoesNotContain("\"Read\"", screens[2]);
			// Single requires exactly one folder named 103 under the issues root. That folder must
			// remain, with no files directly inside it.
			var issue = Directory.GetDirectories(Path.Combine(phone.Folder, "delete/sdcard/.issuesRoot"), "103", SearchOption.AllDirectories).Single();
			Assert.Empty(Directory.GetFiles(issue));
		}

		[Fact]
		public void ThePreviewPagesThroughImagesFetchedOnFirstView()
		{
			// Settle gives the image fetches time after the preview opens and after the swipe.
			// PIbtnStepOut then leaves the preview.
			var screens = TitleSteps.Screens(phone.Run("preview", TitleSteps.Title(1, new[] { "tap gridview[0]/issueListItemPreview" }.Concat(TitleSteps.Settle)
				.Concat(new[] { "screen", "swipe PIViewPager 2" }).Concat(TitleSteps.Settle).Concat(new[] { "screen", "tap PIbtnStepOut", "wait", "screen" }).ToArray())));
			foreach (var screen in screens.Take(2))
			{
				Assert.Contains("ImageView #PPFrontPageImageView", screen);
				Assert.DoesNotContain("PPFrontPageProgressBar", screen);
			}
			// Three preview images must have been saved, counted over all subfolders of the card.
			Assert.Equal(3, Directory.GetFiles(Path.Combine(phone.Folder, "preview/sdcard"), "preview*.jpg", SearchOption.AllDirectories).Length);
			Assert.DoesNotContain("DIALOG", screens[2]);
		}

		[Fact]
		public void TheContentsListTheIssuesEntriesAlsoWithoutNetwork()
		{
			phone.Run("contents", TitleSteps.FirstStart);
			// FirstStart stored the contents beforehand, so the third check, made with the network
			// off, must still list the same three entries.
			var screens = TitleSteps.Screens(phone.Run("contents", TitleSteps.Title(0, "tap gridview[2]/issueListItemToc", "wait", "screen", "tap btntoc_dialog_close", "wait", "screen",
				"network off", "tap gridview[2]/issueListItemToc", "wait", "screen")));
			foreach (var screen in new[] { screens[0], screens[2] })
				Assert.Contains("ListView #lvTocList (3 items)", screen);
			// The page number must be followed only by whitespace and then the entry's
			// description.
			Assert.Matches("#tvPageNumber \"5\"\\s+TextView #tvDescFirst \"Sport\"", screens[0]);
			Assert.DoesNotContain("lvTocList", screens[1]);
		}
	}

	/// <summary>An app configured with more titles than the list shows at once.</summary>
	public class ManyTitlesPhone : Phone
	{
		/// <summary>
		/// Repeats the three titles three times, which gives nine rows.
		/// </summary>
		public ManyTitlesPhone() : base(config => config.Replace("\"Titles\": [1, 2, 3]", "\"Titles\": [1, 2, 3, 1, 2, 3, 1, 2, 3]"))
		{
		}
	}

	public sealed class ManyTitlesTests : IClassFixture<ManyTitlesPhone>
	{
		readonly Phone phone;

		public ManyTitlesTests(ManyTitlesPhone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void ARowScrolledIntoViewShowsAndOpensItsOwnTitle()
		{
			// item lvTitleList 8 brings the last row into view. The pattern needs [8] followed by
			// the third title's description before any later bracket, so row 8 shows title 3.
			var screens = TitleSteps.Screens(phone.Run("many", "wait", "tap button_continueguest", "wait", "item lvTitleList 8", "screen",
				"tap lvTitleList[8]/titleDescriptionImage", "wait", "screen"));
			Assert.Matches("ListView #lvTitleList \\(9 items\\)\\s+\\[8\\][^\\[]+\"Technology reviewed.\"", screens[0]);
			Assert.Contains("ACTIVITY TitleDetail", screens[1]);
			Assert.Contains("Technology reviewed.", screens[1]);
		}
	}

	/// <summary>An app configured with one title.</summary>
	public class SingleTitlePhone : Phone
	{
		/// <summary>
		/// Keeps only title 2 in the configuration.
		/// </summary>
		public SingleTitlePhone() : base(config => config.Replace("\"Titles\": [1, 2, 3]", "\"Titles\": [2]"))
		{
		}
	}

	public sealed class SingleTitleTests : IClassFixture<SingleTitlePhone>
	{
		readonly Phone phone;

		public SingleTitleTests(SingleTitlePhone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void WithOneTitleTheDetailHasNoWayHomeAndBackLeavesTheApp()
		{
			// With one title, the guest start goes straight to its detail, which lacks the home
			// button and the page indicator. Back then leaves to the home screen.
			var screens = TitleSteps.Screens(phone.Run("one", "wait", "tap button_continueguest", "wait", "screen", "key back", "wait", "screen"));
			Assert.Contains("Living well, month by month.", screens[0]);
			Assert.DoesNotContain("#buttonHome", screens[0]);
			Assert.DoesNotContain("#indicatorContainer", screens[0]);
			Assert.StartsWith("HOME", screens[1].Trim());
		}
	}
}
