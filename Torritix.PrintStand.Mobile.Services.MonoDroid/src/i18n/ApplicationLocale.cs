using System.Globalization;
using Android.App;
using Android.Content;
using Android.Preferences;

namespace Torritix.PrintStand.Mobile.Services.i18n
{
	/// <summary>
	/// The chosen locale is kept in the default shared preferences and applied to the resources'
	/// configuration (again when the app starts), so the app's strings come from values-LOCALE. A
	/// key with no string resource of that name is returned as it is.
	/// </summary>
	public class ApplicationLocale : ApplicationLocaleBase
	{
		const string LocaleKey = "currentLocale";

		public ApplicationLocale(IServiceFactory factory) : base(factory)
		{
			var locale = GetCurrentLocale();
			if (locale != null)
			{
				ApplyToResources(locale);
			}
		}

		private static ISharedPreferences Preferences
		{
			get { return PreferenceManager.GetDefaultSharedPreferences(Application.Context); }
		}

		protected override string GetCurrentLocale()
		{
			return Preferences.GetString(LocaleKey, null);
		}

		protected override void SetCurrentLocale(string locale)
		{
			Preferences.Edit().PutString(LocaleKey, locale).Commit();
			ApplyToResources(locale);
		}

		private static void ApplyToResources(string locale)
		{
			var resources = Application.Context.Resources;
			var configuration = resources.Configuration;
			configuration.Locale = new Java.Util.Locale(locale);
			resources.UpdateConfiguration(configuration, resources.DisplayMetrics);
		}

		protected override string StringInLocale(string key)
		{
			var resources = Application.Context.Resources;
			var id = resources.GetIdentifier(key, "string", Application.Context.PackageName);
			return id == 0 ? key : resources.GetString(id);
		}

		protected override string GetSystemLocale()
		{
			return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
		}
	}
}
