/*
 * Tests sign-in, sign-up, sign-out and the old registration steps, plus start-up under changed
 * configurations. Each Phone subclass here passes the Phone base constructor a function that
 * rewrites the app's configuration text. Each test class gets one of these phones as its fixture.
 * Runs with the same data name reuse what an earlier run stored, so a second Run checks what
 * survives a restart. Screens splits run output into the text each screen command printed, and the
 * other test files use it too.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
	public sealed class SignInTests : IClassFixture<Phone>
	{
		/// <summary>
		/// These are the sign-in steps for the stored test account, shared with the one-title
		/// tests. They end after the submit and its wait, so the caller adds its own screen
		/// command.
		/// </summary>
		internal static readonly string[] SignIn = { "wait", "tap button_login", "wait", "type edittext_email reader@example.com", "type edittext_password reader123", "tap button_login", "wait" };
		readonly Phone phone;

		public SignInTests(Phone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void GuestContinuesToTheTitles()
		{
			Assert.Contains("ACTIVITY TitleList", phone.Run("guest", "wait", "tap button_continueguest", "wait", "screen"));
		}

		[Fact]
		public void SignInChecksTheFieldsAndLaterStartsSignInAgainOnlineAndOffline()
		{
			// The old sign-in screen, opened and closed first, shows nothing later; the sign-in screen is stopped and
			// started again (another screen over it) before its first refusal.
			var output = phone.Run("reader", "wait", "start LoginOld", "wait", "key back", "wait", "tap button_login", "wait", "start SettingsActivity", "wait", "key back", "wait",
				"tap button_login", "type edittext_email bad", "tap button_login",
				"type edittext_password x", "tap button_login", "type edittext_email reader@example.com", "tap button_login", "wait",
				"type edittext_email", "tap button_login", "type edittext_email reader@example.com",
				"type edittext_password reader123", "tap button_login", "wait", "screen");
			// An empty e-mail with a password is refused on the phone, not sent to the server.
			Assert.Equal(new[] { "Please enter your e-mail address and password.", "Please enter your password.", "Please enter a valid e-mail address.",
				"Wrong e-mail address or password", "Please enter a valid e-mail address." }, Regex.Matches(output.Substring(output.IndexOf("> tap button_login")), "TOAST: (.*)").Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToArray());
			// The five toasts above come from the five refused submits, in order. The last submit
			// has the right password, signs in and leaves the title list as the final screen.
			Assert.StartsWith("ACTIVITY TitleList", Screens(output).Last());

			// The stored account signs in again: online, then with the network off (from the local data).
			output = phone.Run("reader", "wait", "screen", "network off", "wait", "start SplashScreen", "wait", "screen");
			// Every printed screen must be the title list: the one on the online start, and the
			// one after the network goes off and the splash screen starts again. So the stored
			// account signs in without the server.
			Assert.All(Screens(output), s => Assert.StartsWith("ACTIVITY TitleList", s));
		}

		[Fact]
		public void SignUpPagesKeepTheFormAndCreateTheAccountAfterARefusal()
		{
			// These fields are shared by both sign-up attempts. Only the e-mail differs between
			// the refused attempt and the accepted one.
			var form = new[] { "type registrationItemFirstName Ann", "type registrationItemLastName Lee", "type registrationItemPassword secret123", "type registrationItemPasswordAgain secret123" };
			// Each registrationItemButton tap moves one page on, and the third tap submits. After
			// the refusal, two back keys return from page 2 to page 0. There the new e-mail is
			// typed and the three taps are repeated.
			var output = phone.Run("newcomer", new[] { "wait", "tap button_register", "wait", "screen" }.Concat(form)
				.Concat(new[] { "type registrationItemEmail reader@example.com", "tap registrationItemButton", "screen", "tap registrationItemButton", "screen", "tap registrationItemButton", "wait", "key back", "key back", "screen",
					"type registrationItemEmail ann@example.com", "tap registrationItemButton", "tap registrationItemButton", "tap registrationItemButton", "wait", "screen" }).ToArray());
			var screens = Screens(output);
			Assert.Contains("\"Register to keep your purchases", screens[0]);
			Assert.Contains("\"By registering you accept", screens[1]);
			Assert.Contains("\"Your data is kept private", screens[2]);
			Assert.Contains("TOAST: The e-mail address reader@example.com is already registered", output);
			// Page 0 was detached on page 2 and keeps what was typed.
			Assert.Contains("#registrationItemFirstName \"Ann\"", screens[3]);
			Assert.StartsWith("ACTIVITY TitleList", screens[4]);
			// The new account must appear in the server's saved state, not only on the phone.
			Assert.Contains("ann@example.com", File.ReadAllText(Path.Combine(phone.Folder, "server/state.json")));
		}

		[Fact]
		public void SignOutFallsBackToTheGuest()
		{
			// The signed-in settings panel shows Log out. Logging out lands on the sign-in screen,
			// and the guest path then shows the log-in label.
			var output = phone.Run("leaver", SignIn.Concat(new[] { "tap buttonShowSettings", "screen", "tap buttonLoginLogout", "wait", "screen",
				"tap button_continueguest", "wait", "tap buttonShowSettings", "screen" }).ToArray());
			var screens = Screens(output);
			Assert.Contains("#buttonLoginLogout \"Log out\"", screens[0]);
			Assert.StartsWith("ACTIVITY LoginReg", screens[1]);
			Assert.Contains("#buttonLoginLogout \"Log in / Sign up\"", screens[2]);
			// A later start with the same data opens on the sign-in screen, so the sign-out was
			// stored.
			Assert.Contains("ACTIVITY LoginReg", phone.Run("leaver", "wait", "screen"));
		}

		[Fact]
		public void OldRegistrationStepsCreateTheAccountAndClose()
		{
			// Builds the old registration for one e-mail. The first Continue tap on step two comes
			// before the female option is chosen, so it must give the gender toast. Step three's
			// button submits.
			Func<string, string[]> steps = email => new[] { "wait", "start RegistrationOld", "wait", "type RegistrationOne_EmailTextBox " + email, "type RegistrationOne_NameTextBox Bob",
				"type RegistrationOne_SurnameTextBox Stone", "type RegistrationOne_PasswordTextBox longpass1", "type RegistrationOne_RepeatPasswordTextBox longpass1",
				"tap RegistrationOne_ContinueButton", "wait", "tap RegistrationTwo_ContinueButton", "tap RegistrationTwo_FemaleRadioButton",
				"tap RegistrationTwo_ContinueButton", "wait", "tap RegistrationThree_RegisterButton", "wait", "screen" };
			var output = phone.Run("old", steps("bob@example.com"));
			Assert.Contains("TOAST: Please select your gender", output);
			Assert.StartsWith("ACTIVITY LoginReg", Screens(output).Last());
			// The server state must hold the name and gender f in the same object as the e-mail,
			// with no closing brace between them.
			Assert.Matches("\"bob@example.com\"[^}]*\"FirstName\": \"Bob\"[^}]*\"Gender\": \"f\"", File.ReadAllText(Path.Combine(phone.Folder, "server/state.json")));
			// An e-mail that exists is refused with the server's reason.
			Assert.Contains("TOAST: The e-mail address reader@example.com is already registered", phone.Run("old-taken", steps("reader@example.com")));
			// A long password shortened to match the repeat, with no focus change since, is still too short.
			output = phone.Run("old-short", steps("short@example.com").Take(8).Concat(new[] { "type RegistrationOne_RepeatPasswordTextBox short1",
				"type RegistrationOne_PasswordTextBox short1", "tap RegistrationOne_ContinueButton", "wait", "screen" }).ToArray());
			Assert.Contains("TOAST: Minimum 8 characters required", output);
			// After the length toast the app stays on the old registration screen.
			Assert.StartsWith("ACTIVITY RegistrationOld", Screens(output).Last());
		}

		/// <summary>Each printed screen, from its "ACTIVITY X" or "HOME" line up to the next command.</summary>
		internal static string[] Screens(string output)
		{
			// Carriage returns are removed so the newline anchors work with either line ending. A
			// match starts right after a '> screen' line. It stops lazily at the next line that
			// starts with '> ', or at the end of the text, so command echoes stay out. Example: '>
			// screen\nHOME\n> wait' gives 'HOME'.
			return Regex.Matches(output.Replace("\r", ""), @"(?<=> screen\n)(.*?)(?=\n> |\z)", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value).ToArray();
		}
	}

	public sealed class OldClientPhone : Phone
	{
		/// <summary>
		/// Replaces the configured client version with an older one. If the text does not match
		/// exactly, Replace changes nothing.
		/// </summary>
		public OldClientPhone() : base(c => c.Replace("\"ClientVersion\": \"01.00.00\"", "\"ClientVersion\": \"00.09.00\""))
		{
		}
	}

	public sealed class OldClientStartTests : IClassFixture<OldClientPhone>
	{
		readonly Phone phone;

		public OldClientStartTests(OldClientPhone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void AnUnsupportedVersionShowsTheDialogAndCloses()
		{
			// android:button1 confirms the update dialog. The app then closes, so the final screen
			// is the home screen.
			var output = phone.Run("old", "wait", "screen", "tap android:button1", "wait", "screen");
			Assert.Contains("\"Update required\"", output);
			Assert.StartsWith("HOME", SignInTests.Screens(output).Last());
		}
	}

	public sealed class NoServicePhone : Phone
	{
		/// <summary>
		/// Points the services address at a local port, so start-up cannot reach the services, as
		/// the test below shows.
		/// </summary>
		public NoServicePhone() : base(c => Regex.Replace(c, "\"ServicesUrl\": \"[^\"]*\"", "\"ServicesUrl\": \"http://127.0.0.1:9\""))
		{
		}
	}

	public sealed class NoServiceStartTests : IClassFixture<NoServicePhone>
	{
		readonly Phone phone;

		public NoServiceStartTests(NoServicePhone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void AFailedStartShowsTheErrorAndAFailedGuestSignInItsMessage()
		{
			// The start-up error is dismissed and LoginReg is started directly. The guest button
			// then fails with its own message.
			var output = phone.Run("lost", "wait", "screen", "tap android:button1", "wait", "start LoginReg", "wait", "tap button_continueguest", "wait", "screen");
			Assert.Contains("\"Start-up error\"", output);
			Assert.Contains("#android:message \"Could not sign in as a guest. Please try again later.\"", output);
		}
	}

	public sealed class OneTitlePhone : Phone
	{
		/// <summary>
		/// Cuts the configured title list down to title 1. It relies on the exact list text in the
		/// base configuration.
		/// </summary>
		public OneTitlePhone() : base(c => c.Replace("\"Titles\": [1, 2, 3]", "\"Titles\": [1]"))
		{
		}
	}

	public sealed class OneTitleSignInTests : IClassFixture<OneTitlePhone>
	{
		readonly Phone phone;

		public OneTitleSignInTests(OneTitlePhone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void OneTitleOpensItsDetailAfterSignInAndOnALaterStart()
		{
			Assert.Contains("ACTIVITY TitleDetail", phone.Run("reader", SignInTests.SignIn.Concat(new[] { "screen" }).ToArray()));
			// A later start with the stored account skips the list and opens the single title's
			// detail again.
			Assert.Contains("ACTIVITY TitleDetail", phone.Run("reader", "wait", "screen"));
		}
	}
}
