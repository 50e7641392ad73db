/*
 * Checks how the app handles push messages and network changes. It drives a shared Phone fixture
 * with device commands and searches the printed output and the test server's state.json. PushIds
 * lists registration ids in Production mode. A test takes that list before a run and subtracts it
 * afterwards, which leaves only the ids its own run added.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	public sealed class PushTests : IClassFixture<Phone>
	{
		readonly Phone phone;

		public PushTests(Phone phone)
		{
			this.phone = phone;
		}

		/// <summary>
		/// The file is read again on each call, so the result includes registrations from earlier
		/// runs. A match needs the id key followed by an object with no closing brace before a
		/// UserMode of Production. Entries in another mode are not counted.
		/// </summary>
		string[] PushIds()
		{
			var state = File.ReadAllText(Path.Combine(phone.Folder, "server/state.json"));
			return Regex.Matches(state, "\"(APA91b\\w+)\": \\{[^}]*\"UserMode\": \"Production\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		[Fact]
		public void StartRegistersForPushAndALaterStartSendsTheSameId()
		{
			// These ids may come from other tests sharing the fixture. Subtracting them lets
			// Single check that this start added exactly one id.
			var others = PushIds();
			phone.Run("registered", "wait");
			var ids = PushIds().Except(others).ToArray();
			Assert.Single(ids);
			// The server forgets it; the next start registers the same id again.
			new WebClient().UploadString(phone.ServerUrl + "/mcm/unregister/" + ids[0], "");
			phone.Run("registered", "wait");
			// The difference must again be that one id, so the id is back after the unregister
			// call and the second start added no other id.
			Assert.Equal(ids, PushIds().Except(others));
		}

		[Fact]
		public void PushesInFrontShowTheDialog()
		{
			var output = phone.Run("front", "wait", "tap button_continueguest", "wait", "push MessageType=IssuePublished Value=103", "wait", "screen",
				"tap okButton", "push MessageType=PublisherMessage MessageText=Sale", "wait", "screen");
			Assert.Contains("#textViewMessageText \"Torritix Weekly\\nhas a new issue.\\n\\nEdition Week 3 is available.\"", output);
			Assert.Contains("#textViewMessageText \"Sale\"", output);
			// On a fragment screen other than a title's detail, e.g. the sign-up pages.
			output = phone.Run("front-signup", "wait", "tap button_register", "wait", "push MessageType=IssuePublished Value=103", "wait", "screen");
			Assert.Contains("#dialog_message_text \"Torritix Weekly\\nA new issue is available.\\n\\nIssue Week 3 is now available.\"", output);
		}

		[Fact]
		public void PushesInTheBackgroundNotifyAndOpeningTheAppShowsThem()
		{
			// The back key puts the app in the background before both pushes, so they become
			// notifications. Notification 1 is the Sale message, and opening it brings TitleList
			// back with that message shown.
			var output = phone.Run("back", "wait", "tap button_continueguest", "wait", "key back", "push MessageType=IssuePublished Value=103",
				"push MessageType=PublisherMessage MessageText=Sale", "wait", "notification 1", "wait", "screen");
			Assert.Contains("NOTIFICATION 100: New Issue | A new issue is available.", output);
			Assert.Contains("NOTIFICATION 1: Sale", output);
			var screen = SignInTests.Screens(output).Last();
			Assert.StartsWith("ACTIVITY TitleList", screen);
			Assert.Contains("#textViewMessageText \"Sale\"", screen);
		}

		[Fact]
		public void NetworkChangesShowTheNotice()
		{
			// The first notice is dismissed with android:button1 before the network returns, so
			// the second screen shows only the new notice.
			var output = phone.Run("network", "wait", "tap button_continueguest", "wait", "network off", "wait", "screen", "tap android:button1", "network on", "wait", "screen");
			Assert.Contains("\"Application is now in NOT_REACHABLE mode\"", output);
			Assert.Contains("\"Application is now in Wifi mode\"", output);
		}
	}
}
