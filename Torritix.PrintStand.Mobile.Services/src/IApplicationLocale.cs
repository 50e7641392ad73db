/*
 * Tracks the app language: the current, default and system locales, the languages offered, strings
 * looked up by key, and an event for language changes.
 */
using System;
using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services {

	public interface IApplicationLocale {

		event EventHandler<LanguageChangedEventArgs> OnLanguageChanged;

		string CurrentLocale { get; set; }

		string DefaultLocale  { get; }

		string SystemLocale { get; }

		List<LanguageSetting> AvailableLanguages { get; }

		string StringForKey(string key);
	}
}
