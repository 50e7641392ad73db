/*
 * Provides locale selection and string lookup on top of four abstract hooks that subclasses
 * implement to read, store and translate the locale. The constructor reads the configuration once
 * and creates the LocalizedItem table if needed, so that debug logging can later insert into it.
 * CurrentLocale falls back to the configured default and then to the system locale. A real change
 * to the locale raises OnLanguageChanged with the matching LanguageSetting entries. StringForKey
 * is the lookup behind the Localized string extension.
 */
namespace Torritix.PrintStand.Mobile.Services
{
    using System;
    using System.Collections.Generic;
    using Torritix.PrintStand.Mobile.Domain;
    using ValvoLin.Utilities.SQLite;

    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageSetting Previous { get; private set; }
        public LanguageSetting Current { get; private set; }
        public LanguageChangedEventArgs(LanguageSetting previous, LanguageSetting current)
        {
            this.Previous = previous;
            this.Current = current;
        }
    }

    public abstract class ApplicationLocaleBase : IApplicationLocale
    {

        public event EventHandler<LanguageChangedEventArgs> OnLanguageChanged;
        protected IServiceFactory factory;
        protected TorritixConfiguration config;

        public ApplicationLocaleBase(IServiceFactory parent)
        {
            this.factory = parent;
            this.config = factory.Configuration.GetConfig();
            // create the table if needed
            using (SQLiteConnection conn = new SQLiteConnection(factory.DatabasePath))
            {
                // This must exist before StringForKey records keys in debug mode, because that
                // path inserts LocalizedItem rows.
                conn.CreateTable<LocalizedItem>();
            }
        }

        protected abstract String GetCurrentLocale();
        protected abstract void SetCurrentLocale(String locale);
        protected abstract String StringInLocale(String key);
        protected abstract String GetSystemLocale();

        public string DefaultLocale
        {
            get
            {
                // Only a null configured default falls back to the system locale.
                if (this.config.Localization.DefaultLocale != null)
                    return this.config.Localization.DefaultLocale;
                return this.SystemLocale;
            }
        }

        public string CurrentLocale
        {
            get
            {
                var locale = this.GetCurrentLocale();
                if (locale == null)
                    locale = DefaultLocale;
                return locale;
            }
            set
            {
                // only if different language
                if (this.GetCurrentLocale() != value)
                {
                    // Both lookups run before SetCurrentLocale, so previous reflects the old
                    // locale resolved through the getter's fallback. Either Find returns null when
                    // the code is not listed in AvailableLocales.
                    var previous = this.config.Localization.AvailableLocales.Find((p) => p.Code == this.CurrentLocale);
                    var current = this.config.Localization.AvailableLocales.Find((p) => p.Code == value);

                    SetCurrentLocale(value);
                    if (OnLanguageChanged != null)
                        OnLanguageChanged(this, new LanguageChangedEventArgs(previous, current));
                }
            }
        }

        public List<LanguageSetting> AvailableLanguages
        {
            get
            {
                return this.config.Localization.AvailableLocales;
            }
        }

        public string SystemLocale
        {
            get { return this.GetSystemLocale(); }
        }

        public string StringForKey(String key)
        {
            // The debug branch treats a result equal to the key as not translated.
            var result = this.StringInLocale(key);
            if (this.config.Debug)
            {
                if (key == result)
                    Console.WriteLine("Not Translated {0}", key);

                // Each key is recorded once per locale. The count query and the insert run
                // asynchronously and are not awaited, so the result is returned without waiting
                // for the database.
                SQLiteAsyncConnection conn = new SQLiteAsyncConnection(factory.DatabasePath);
                conn.ExecuteScalarAsync<int>("select count(*) from Localizeditem where Language=? and Original=?", CurrentLocale, key)
                .ContinueWith((p) =>
                {
                    if (p.Result == 0)
                    {
                        var t = conn.InsertAsync(new LocalizedItem { Language = CurrentLocale, Original = key, Translation = result, Translated = result != key });
                        t.ContinueWith((res) =>
                        {
                            // Insert failures are only printed to the console.
                            if (res.IsFaulted)
                                Console.WriteLine(res.Exception.Message);
                        });
                    }
                }
                );
            }

            return result;
        }
    }

    // extenson for faster localizationd
    public static class LocalizationExtensions
    {
        /// <summary>
        /// For example, "Title".Localized() looks the key up through the global factory facade,
        /// which must already hold a factory with an ApplicationLocale.
        /// </summary>
        public static String Localized(this String key)
        {
            return Torritix.PrintStand.Mobile.Services.Utils.FactoryFacade.Factory.ApplicationLocale.StringForKey(key);
        }
    }
}
