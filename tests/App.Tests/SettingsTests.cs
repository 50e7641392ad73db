/*
 * Checks the settings screens by running device commands on shared phones. The tests cover
 * language, theme and the help overlay. Offline mode is checked on a phone whose configuration
 * lists one title.
 */
using Xunit;

namespace App.Tests
{
	public sealed class SettingsTests : IClassFixture<Phone>
	{
		readonly Phone phone;

		public SettingsTests(Phone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void GermanIsChosenForTheScreenAndTheNextStart()
		{
			// Row 1 of the language list is picked. The asserts show that this row is Deutsch, and
			// that the settings panel reopened afterwards is in German.
			var output = phone.Run("german", "wait", "tap button_continueguest", "wait", "tap buttonShowSettings", "tap ChangeLanguageButton", "wait", "screen",
				"item ListViewLanguages 1", "wait", "tap buttonShowSettings", "screen");
			Assert.Contains("TextView #android:text1 \"Deutsch\"", output);
			Assert.Contains("#buttonSettings \"Einstellungen\"", output);
			// A second run with the same data name starts the app again on the stored data. Its
			// German guest button therefore shows the choice outlived the restart.
			Assert.Contains("#button_continueguest \"Als Gast fortfahren\"", phone.Run("german", "wait", "screen"));
		}

		[Fact]
		public void ThemeSwitchesBetweenDarkAndLightAndIsKeptOnTheNextScreen()
		{
			// The theme is switched on the list and then kept on the title detail opened next. It
			// is switched back from the detail with that screen's own button, buttonChangeTheme.
			var screens = SignInTests.Screens(phone.Run("themed", "wait", "tap button_continueguest", "wait", "tap buttonShowSettings", "tap buttonThemeChange", "wait", "screen",
				"tap lvTitleList[0]/titleDescriptionImage", "wait", "screen", "tap buttonShowSettings", "tap buttonChangeTheme", "wait", "screen"));
			Assert.StartsWith("ACTIVITY TitleList (theme DarkTheme)", screens[0]);
			Assert.StartsWith("ACTIVITY TitleDetail (theme DarkTheme)", screens[1]);
			Assert.StartsWith("ACTIVITY TitleDetail (theme LightTheme)", screens[2]);
		}

		[Fact]
		public void HelpShowsTheOverlayUntilHelpOrBack()
		{
			// Help is pressed three times. The first shows the overlay and the second hides it.
			// The third shows it again before the back key, which must close the overlay while
			// TitleList stays in front.
			var screens = SignInTests.Screens(phone.Run("helped", "wait", "tap button_continueguest", "wait", "tap buttonShowSettings", "tap buttonHelp", "screen",
				"tap buttonShowSettings", "tap buttonHelp", "screen", "tap buttonShowSettings", "tap buttonHelp", "key back", "screen"));
			Assert.Contains("#rlHelp", screens[0]);
			Assert.DoesNotContain("#rlHelp", screens[1]);
			Assert.DoesNotContain("#rlHelp", screens[2]);
			Assert.StartsWith("ACTIVITY TitleList", screens[2]);
		}
	}

	/// <summary>
	/// Uses the phone whose configuration keeps only title 1, declared with the sign-in tests.
	/// </summary>
	public sealed class OneTitleSettingsTests : IClassFixture<OneTitlePhone>
	{
		readonly Phone phone;

		public OneTitleSettingsTests(OneTitlePhone phone)
		{
			this.phone = phone;
		}

		[Fact]
		public void OfflineModeIsKeptAndStopsDownloads()
		{
			// Offline mode is checked and the settings are left with back. A buy tap is then
			// refused with a dialog, closed by android:button1. Reopening the settings must show
			// the box still checked.
			var output = phone.Run("offline", "wait", "tap button_continueguest", "wait", "tap buttonShowSettings", "tap buttonSettings", "wait",
				"tap checkBoxOfflineMode", "key back", "wait", "tap gridview[1]/issueListItemBuy", "wait", "screen", "tap android:button1",
				"tap buttonShowSettings", "tap buttonSettings", "wait", "screen");
			Assert.Contains("#android:message \"Downloads are disabled in offline mode.\"", output);
			// Carriage returns are removed so that the two checkbox lines match with a plain
			// newline. Both lines must be adjacent and checked.
			Assert.Contains("CheckBox #checkBoxDownloadOnWifi \"Download issues on Wi-Fi only\" [checked]\n  CheckBox #checkBoxOfflineMode \"Offline mode\" [checked]", output.Replace("\r", ""));
		}
	}
}
